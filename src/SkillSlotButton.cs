/*
 * Drives one skill slot button in battle, or, when set as reserved, a copy that sits in the
 * reserved-casting queue. Each frame a normal slot shows its cooldown as icon fill and seconds
 * left, queues an auto-cast skill once per cooldown, and marks a manual skill Ready. A tap on a
 * ready manual skill queues it. The ready-skill event plays a short pulse and allows auto queuing
 * again, and a long touch over the button toggles auto-cast. A reserved copy destroys itself half
 * a second after its skill goes on cooldown.
 */
using UnityEngine;
using System.Collections;

public class SkillSlotButton : MonoBehaviour {

	public UISprite iconBG;
	public UISprite icon;
	public UISprite iconReady;
	public UILabel autoTitle;
	public UILabel remainCooltime;

	public SkillDataInfo skillData;

	bool isReserved = false;

	/// <summary>
	/// Makes sure a ready auto-cast skill is queued once; OnReadySkillEvent clears the flag for the
	/// next cooldown.
	/// </summary>
	bool isAddReserved = false;
	void Start () {
		Util.AddClickEventToUIManager (gameObject, "OnClickSkillSlot");
	}
	
	/// <summary>
	/// Stops a reserved copy from scheduling DestroyThis more than once while its skill stays on
	/// cooldown.
	/// </summary>
	bool runDestroy = false;

	// Update is called once per frame
	void Update () {
		if(skillData == null) {
			return;
		}

		if(isReserved) {
			if(skillData.CanUseSkill() == false) {
				if(runDestroy == false) {
					runDestroy = true;
					Invoke("DestroyThis", 0.5f);
				}
			}
		} else {
			if (skillData.CanUseSkill () == false) {
				icon.fillAmount = skillData.GetRemainCoolTimeRatio();
				// Seconds left are rounded up, so 0.2 seconds shows as 1.
				remainCooltime.text = Mathf.CeilToInt(skillData.GetRemainCoolTime()).ToString();
			} else {
				if (skillData.autoCast == true) {
					if (isAddReserved == false) {
						isAddReserved = true;
						UIManager.Instance.AddReservedCastingSkill (skillData);
					}
				} else {
					if (skillData.isReservedCasting == true) {
						icon.fillAmount = 0.0f;
					} else {
						icon.fillAmount = 1.0f;
						autoTitle.text = "Ready";
					}
				}
				remainCooltime.text = string.Empty;
			}

			// A manual skill that is ready and not reserved keeps its "Ready".
			if (skillData.autoCast || !skillData.CanUseSkill() || skillData.isReservedCasting) autoTitle.text = string.Empty;
			if (skillData.autoCast== true) {
				autoTitle.text = "Auto";
			}
		}
	}

	void DestroyThis()
	{
		GameObject.DestroyObject (this.gameObject);
		UIManager.Instance.UpdateReservedCastingSkill ();
	}

	void OnDestroy()
	{
		// longTouchEvent is static, so without this it would keep calling the handler of a
		// destroyed button.
		if (skillData != null) {
			skillData.readySkillEvent -= new ReadySkillEventHandler (OnReadySkillEvent);
		}
		DeviceManager.longTouchEvent -= new LongTouchEventHandler(OnLongTouchEvent);
	}

	public void SetSkillData(SkillDataInfo data, bool isReserved = false)
	{
		this.isReserved = isReserved;
		if (skillData != null) {
			// The data held before is unhooked before it is replaced, so the same data set again
			// keeps a single handler and other data keeps none.
			skillData.readySkillEvent -= new ReadySkillEventHandler (OnReadySkillEvent);
		}
		skillData = data;

		if (isReserved) {
			icon.fillAmount = 1.0f;
			autoTitle.text = string.Empty;
			remainCooltime.text = string.Empty;

			// Reserved copies lose drag-scroll and button behaviour and get no event
			// subscriptions.
			Destroy (this.gameObject.GetComponent<UIDragScrollView> ());
			Destroy (this.gameObject.GetComponent<UIButton> ());

		} else {
			DeviceManager.longTouchEvent -= new LongTouchEventHandler(OnLongTouchEvent); // one handler however often set
			DeviceManager.longTouchEvent += new LongTouchEventHandler(OnLongTouchEvent);
			skillData.readySkillEvent += new ReadySkillEventHandler (OnReadySkillEvent);			
		}
		UpdateItem ();
	}

	void OnLongTouchEvent(Vector2 touchPos)
	{	
		if (isReserved) {
			return;
		}
		if (this.gameObject == null) {
			return;
		}
		Camera uiCamera = UIManager.Instance.uiCamera.GetComponent<Camera>();
		BoxCollider boundCollider = this.gameObject.GetComponent<BoxCollider>();
		// Every normal slot receives the long touch. The touch is turned into a world point on the
		// UI camera and tested against this collider's bounds at z 0, so only the button under the
		// finger toggles auto-cast.
		Vector2 pos = uiCamera.ScreenToWorldPoint(touchPos);
		if(boundCollider.bounds.Contains(new Vector3(pos.x, pos.y, 0)) == true) {
			skillData.SetInverseAutoCast();
		}
	}

	IEnumerator ieReadySkill;
	void OnReadySkillEvent()
	{
		isAddReserved = false;
		if (skillData.autoCast == false) {
			// A running pulse is stopped before a new one starts, so only one animates the ready
			// icon.
			if (ieReadySkill != null) {
				StopCoroutine (ieReadySkill);
			}
			ieReadySkill = coReadySkill ();
			StartCoroutine (ieReadySkill);
		}
	}

	/// <summary>
	/// For 0.4 seconds the ready icon grows from scale 1 toward 1.4 and fades its alpha in from 0
	/// to 1, then goes back to scale 1 and hides. At 0.2 seconds, for example, it is at scale 1.2
	/// and alpha 0.5.
	/// </summary>
	IEnumerator coReadySkill()
	{
		float sumTime = 0.0f;
		Color c = iconReady.color;
		iconReady.gameObject.SetActive (true);

		float duringTime = 0.4f;
		while (true) {
			yield return null;
			if (sumTime < duringTime) {
				sumTime += Time.deltaTime;
				iconReady.transform.localScale = new Vector3 (1.0f + sumTime, 1.0f + sumTime, 1);
				iconReady.color = new Color (c.r, c.g, c.b, sumTime / duringTime);
			} else {
				iconReady.transform.localScale = new Vector3 (1, 1, 1);
				iconReady.color = iconReady.color;
				iconReady.gameObject.SetActive (false);
				yield break;
			}
		}
	}

	public void UpdateItem ()
	{
		iconBG.spriteName = skillData.detailInfo.icon;
		icon.spriteName = skillData.detailInfo.icon;
		iconReady.spriteName = skillData.detailInfo.icon;
	}

	public void OnClick()
	{	
		if (isReserved) {
			return;
		}
		if (skillData.autoCast == false) {
			// Only a ready manual skill that is not yet queued is added. Marking it reserved makes
			// Update show an empty icon fill until it is cast.
			if (skillData.CanUseSkill () == true && skillData.isReservedCasting == false) {
				isAddReserved = true;
				UIManager.Instance.AddReservedCastingSkill (skillData);
				skillData.SetReservedCasting (true);
			}
		}
	}
}

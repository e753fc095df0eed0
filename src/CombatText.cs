/*
 * Floats a damage, heal or miss number upward from a fixed local offset while fading it out.
 * ShowCombatText sets the colors, text and scale, registers the object with CombatTextManager and
 * starts the animation. Update then moves and fades it each frame using game delta time, and once
 * the duration has passed it unregisters and destroys the object.
 */
using UnityEngine;

public class CombatText : MonoBehaviour {
	
	public tk2dTextMesh text;
	private float duration = 0.7f;
	private Vector2 pos = new Vector2(0f, 0.3f);

	private Color color1;
	private Color color2;

	private bool start;
	private CombatTextType ctt;
	public int index;
	private float sumTime = 0f;
	private bool isCri = false;
	/// <summary>
	/// Progress value reached on the previous frame. Each frame moves the text only by the
	/// difference, so the position is read fresh each time and changes made to it elsewhere are
	/// kept.
	/// </summary>
	private float prevValue = 0f;
	
	void Start() {
	}

	private void SetColor() {
		if(ctt == CombatTextType.Normal) {
			if(isCri) {
				color1 = new Color(1f, 0, 0);
				color2 = new Color(1f, 0, 0);
			}
			else {
				color1 = new Color(254f / 255f, 0, 0);
				color2 = new Color(255f / 255f, 221f / 255f, 221f / 255f);
			}
		}
		else if(ctt == CombatTextType.Evade) {
			color1 = new Color(1f, 1f, 1f);
			color2 = new Color(1f, 1f, 1f);
		}
		else {
			color1 = new Color(0f / 255f, 249f / 255f, 84f / 255f);
			color2 = new Color(0f / 255f, 1f, 65f / 255f);
		}
	}
	
	void Update () {
		if(!start) {
			return;
		}

		if(sumTime < duration) {
			float interp = Interpolate.Linear(0f, duration, sumTime / duration);
			// Alpha is computed from the previous frame's progress, so the fade runs one frame
			// behind the movement.
			float alpha = Interpolate.Linear(1f, 0f, prevValue / duration);
			sumTime += GameManager.GetDeltaTime();

			Vector2 pos = GetCurLocalPos();
			pos.y += interp - prevValue;
			this.transform.localPosition = new Vector3(pos.x, pos.y, 0);
			prevValue = interp;
			
			color1.a = alpha;
			color2.a = alpha;
			this.text.color = color1;
			this.text.color2 = color2;
		}
		else {
			SingletonMono<CombatTextManager>.Instance.RemoveCombatText(this);
			DestroyObject(gameObject);
			
		}

	}

	public void ShowCombatText(int damage, bool isCritical, CombatTextType ctt) {
		this.ctt = ctt;
		this.isCri = isCritical;
		SingletonMono<CombatTextManager>.Instance.AddCombatText(this);
		SetColor();

		transform.localPosition = new Vector3(pos.x, pos.y, 0);

		string strDamage = damage.ToString();

		// Large values are cut down by integer division: 2,500,000 shows "2m" and 1,999 shows
		// "1k". Exactly 1000 is not above the threshold and stays "1000".
		if(damage > 1000000) {
			strDamage = string.Format("{0}m", damage / 1000000);
		}
		else if(damage > 1000) {
			strDamage = string.Format("{0}k", damage / 1000);
		}

		gameObject.SetActive(true);

		if(ctt == CombatTextType.Evade) {
			this.text.text = "miss";
		}
		else if(ctt == CombatTextType.Heal) {
			this.text.text = "+" + strDamage;
		}
		else {
			this.text.text = strDamage;
		}

		// Non-critical text keeps whatever scale it already has.
		if(isCritical) {
			this.text.scale = new Vector3(1.3f, 1.3f);
		}

		start = true;
	}

	public Vector2 GetCurPos() {
		return transform.position;
	}

	public Vector2 GetCurLocalPos() {
		return transform.localPosition;
	}

	public void SetCurPos(Vector2 pos) {
		transform.localPosition = pos;
	}
}

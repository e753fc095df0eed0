/*
 * Runs the jewel spin wheel popup. DoSpin pauses battle and starts one spin, and coDoSpin picks a
 * prize and turns the wheel over a duration tied to the prize's slot. GetReward grants the jewels,
 * then Close resets the buttons and resumes battle shortly after. While the object is active,
 * Update pauses battle again every frame.
 */
using UnityEngine;
using System.Collections;

public class SpinGame : SingletonMono<SpinGame> {

	public AnimationCurve spinCurve;
	public GameObject spin;

	bool startSpin;
	public UIButton btnSpin;
	public GameObject btnReward;
	public UILabel amount;
	public UILabel rewardTitle;
	public UILabel spinTitle;

	public int jewel = 5;

	// Use this for initialization
	void Start () {
		spinTitle.text = Locale.Text ("Spin!");
		rewardTitle.text = Locale.Text ("Get Jewel:");
	}
	
	// Update is called once per frame
	void Update () {
		if (this.gameObject.activeSelf) {
			GameManager.Instance.SetPausePlayBattle (true);
		}
	}

	public void DoSpin()
	{
		if (startSpin == false) {
			GameManager.Instance.SetPausePlayBattle (true);
			DataManager.Instance.userData.SetNeedToSave ();
			btnSpin.isEnabled = false;
			startSpin = true;
			StartCoroutine (coDoSpin ());
		}
	}

	IEnumerator coDoSpin()
	{
		float sumTime = 0.0f;

		// Prize odds are 10% each for 40, 35, 30, 25 and 20, 20% each for 15 and 10, and 10% for
		// 5. For example, seed 0.55 gives index 9 and 15 jewels.
		float seed = Random.Range(0.0f, 1.0f);
		int index = 0;
		int jewel = 5;
		if (seed < 0.1f) {
			index = 1;
			jewel = 40;
		} else if (seed < 0.2f) {
			index = 7;
			jewel = 35;
		} else if (seed < 0.3f) {
			index = 11;
			jewel = 30;
		} else if (seed < 0.4f) {
			index = 5;
			jewel = 25;
		} else if (seed < 0.5f) {
			index = 14;
			jewel = 20;
		} else if (seed < 0.7f) {
			index = 9;
			jewel = 15;
		} else if (seed < 0.9f) {
			index = 3;
			jewel = 10;
		} else {
			index = 0;
			jewel = 5;
		}

		// Each index adds 0.04 seconds, so index 9 runs 5.36 seconds. Index 0 instead gets a
		// random 4.93 to 4.98 seconds.
		float duration = 5.0f + 0.04f * index;

		if (index == 0) {
			duration = Random.Range (4.93f, 4.98f);
		}
		
		while (true) {
			sumTime += Time.deltaTime;
			float progress = sumTime / duration;
			float val = spinCurve.Evaluate(progress);

			// With curve value 0.5 and duration 5, this gives 360*0.5/5*40 = 1440, which the step
			// below lowers to 1080.
			float angle = 360 * val / duration * 40;

			if(angle > 180) {
				angle = angle - 360;
			}

			if (sumTime < duration) {
				Quaternion rotation = Quaternion.identity;
				rotation.eulerAngles = new Vector3(0, 0, angle);
				spin.transform.rotation = rotation;
			} else {
				// The shown and granted reward is five times the drawn value, so 40 becomes 200.
				// The local jewel hides the field of the same name, hence this.jewel.
				this.jewel = jewel * 5;
				btnReward.SetActive (true);
				btnSpin.gameObject.SetActive (false);
				amount.text = this.jewel.ToString();
				yield break;
			}
			yield return null;
		}
	}

	public void GetReward()
	{
		DataManager.Instance.IncreaseAsset (AssetType.Jewel, jewel, AssetGainReason.DailyReward);
		Close ();
	}

	public void Close ()
	{	
		GameObject popup = GameObject.Find ("/UI Root/Popup/PopupSpin/Popup");
		UIManager.Instance.PopupAnimation (popup, PopupAnimationType.Close, 0.0f);
		btnReward.SetActive (false);
		btnSpin.gameObject.SetActive (true);
		btnSpin.isEnabled = true;
		startSpin = false;
		// Resume runs 0.3 seconds after closing, so battle stays paused until then.
		Invoke ("Resume", 0.3f);
		UIManager.Instance.FinishedInitUI ();
	}

	void Resume()
	{
		GameManager.Instance.SetPausePlayBattle (false);
	}
}

/*
 * Tracks a repeating kill quest whose target grows each time its jewel reward is claimed, and
 * saves the step and count in PlayerPrefs. Start restores the saved step through SetNextStep.
 * IncreaseKillCount counts kills up to the target. A click either pays out and moves to the next
 * target or shows the quest popup. Update redraws the progress label every tenth frame.
 */
using UnityEngine;

public class DailyQuest : SingletonMono<DailyQuest> {
	public UILabel title;
	public UILabel content;

	public UISprite titleFrame;
	public UISprite frame;
	public UISprite jewel;
	
	/// <summary>
	/// The next step to load. After SetNextStep runs, it is one past the saved step.
	/// </summary>
	private int step;
	private int curCount;
	private int maxCount = 10;


	private int orgFrameX = 67;
	private int orgContentWidth = 78;

	void Start () {
		title.text = Locale.Text("Daily Quest");

		// A missing key reads as 0, so a fresh install starts at step 0 with a target of 10.
		step = PlayerPrefs.GetInt("DailyQuestStep");
		SetNextStep();

		if(DataManager.language == SystemLanguage.Japanese) {
			titleFrame.transform.localPosition = new Vector3(15.14f, 0f);
		}

		// 데일리 퀘스트


		// A done but unclaimed quest stays done (count == target).
		if(PlayerPrefs.GetInt("DailyQuestCurCount") <= maxCount) {
			curCount = PlayerPrefs.GetInt("DailyQuestCurCount");
		}
	}
	
	void Update () {
		if(Time.frameCount % 10 != 0) {
			return;
		}

		content.text = string.Format("{0}({1}/{2})", Locale.Text("Kill"), curCount, maxCount);

		// The frame slides left by however much the label has grown past its original width. For
		// example, a width of 90 puts the frame at 67 - 12 = 55.
		float interCurPosX = content.localSize.x - orgContentWidth;

		Vector3 framePos = frame.transform.localPosition;
		framePos.x = orgFrameX - interCurPosX;
		frame.transform.localPosition = framePos;
	}

	public void SetNextStep() {
		content.color = new Color(0.93333334f, 0.93333334f, 0.93333334f);
		jewel.gameObject.SetActive(false);

		// Steps 0 to 7 map to 10, 50, 100, 300, 700, 1200, 2400 and 4800. Any other step,
		// including negative ones, uses 10000.
		if(step == 0) {
			maxCount = 10;
		}
		else if(step == 1) {
			maxCount = 50;
		}
		else if(step == 2) {
			maxCount = 100;
		} 
		else if(step == 3) {
			maxCount = 300;
		} 
		else if(step == 4) {
			maxCount = 700;
		} 
		else if(step == 5) {
			maxCount = 1200;
		} 
		else if(step == 6) {
			maxCount = 2400;
		} 
		else if(step == 7) {
			maxCount = 4800;
		} 
		else {
			maxCount = 10000;
		} 

		curCount = 0;

		// The step is saved before it is incremented, so a restart reloads this same target. For
		// example, claiming the first reward saves step 1, and the target becomes 50.
		PlayerPrefs.SetInt("DailyQuestStep", step);
		step++;
	}

	public void IncreaseKillCount() {
		// The count stops at the target, so IsDone's exact comparison stays true once the target
		// is reached.
		if(curCount < maxCount) {
			curCount++;
		}
		
		if(curCount >= maxCount) {
			jewel.gameObject.SetActive(true);
			content.color = new Color(0, 1f, 0);
		}

		PlayerPrefs.SetInt("DailyQuestCurCount", curCount);
	}

	public bool IsDone() {
		if(curCount != maxCount) {
			return false;
		}

		return true;
	}

	public int GetRewardCount() {
		// Uses integer division, so any target smaller than the divisor pays nothing.
		return maxCount / DataManager.dailyQuestRewardDiv;
	}


	public void GetReward() {
		// The completed target's reward (the one the quest popup promised), read before
		// SetNextStep moves on to the next target.
		int reward = GetRewardCount();
		SetNextStep();
		// The new target starts from zero after a restart too, not from the old target's count.
		PlayerPrefs.SetInt("DailyQuestCurCount", curCount);
		Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, reward, AssetGainReason.DailyQuest);
	}

	public void OnClickQuest() {
		if(SingletonMono<PopupCharacter>.Instance.IsOpen()) {
			return;
		}

		if(IsDone()) {
			GetReward();
		}
		else {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.DailyQuest);
		}
	}
}

/*
 * Drives one PvP search button, its reward label and, for the ladder, a season countdown.
 * OnClickMatch checks hearts, battle delay, team power and slot unit count, showing a confirm
 * popup and re-enabling the PvP buttons on any failure. On success it spends the hearts and starts
 * coWaitForBattle. That coroutine animates the label until UnitManager allows PvP, then records
 * the mode in GameManager and requests an opponent. The reply arrives in OnOpponentFoundEvent,
 * which either opens the PvP container or resets the button.
 */
using UnityEngine;
using System.Collections;

public class PvPItemButton : MonoBehaviour {
	
	public UIButton button;
	public UILabel buttonLabel;
	public PvPType pvpType = PvPType.PVP3;
	public int needHeart = 1;
	
	public UILabel rewardLabel;
	public UIButton rewardButton;

	void Start()
	{
		SingletonMono<UIManager>.Instance.pvpItems.Add(this);
		rewardLabel.text = Locale.Text("Reward") + ":";
		buttonLabel.text = Locale.Text("Search");

		// Non-ladder modes show the jewel reward for a win in the Amount child label; the ladder's
		// reward label is instead rewritten by Update with the season countdown.
		if(pvpType != PvPType.Ladder)
		{
			transform.Find("Amount").GetComponent<UILabel>().text = DataManager.GetJewelForPvPWin(pvpType).ToString();
		}
	}

	void Update()
	{
		if(pvpType != PvPType.Ladder)
		{
			return;
		}
		
		// The countdown text is rebuilt only on every 60th frame, about once a second at 60 fps,
		// and only while a season end date is set.
		if(Time.frameCount % 60 != 0)
		{
			return;
		}
		
		if(Singleton<DataManager>.Instance.ladderSeasonEndDate != string.Empty)
		{
			rewardLabel.text = string.Format("{0}: {1}", Locale.Text("Remain"), Util.GetRemainServerDate(Singleton<DataManager>.Instance.ladderSeasonEndDate));
		}
	}

	public void OnClickMatch()
	{	
		if(Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Heart, needHeart))
		{
			bool checkIsReady = Singleton<DataManager>.Instance.userData.CanPvP();
			// The ladder skips the battle-delay check, so only the other modes are limited by
			// CanPvP.
			if(pvpType == PvPType.Ladder)
			{
				checkIsReady = true;
			}

			if(!checkIsReady)
			{
				SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughBattleDelay);
				SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
				return;
			}

			// Total battle power below 20 blocks every mode, including the ladder.
			if(Singleton<DataManager>.Instance.userData.GetTotalBattlePower() < 20)
			{
				SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughBattlePower);
				SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
				return;
			}

			// Compared against the unit count the chosen mode needs; 5vs5 gets its own message,
			// and every other mode shares NotEnoughUnitCount2.
			if(Singleton<DataManager>.Instance.GetSlotUnitCount() < Singleton<DataManager>.Instance.GetNeedPvPUnitCount(pvpType))
			{
				if(pvpType == PvPType.PVP5)
				{
					SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughUnitCount1);					
				}
				else
				{
					SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughUnitCount2);
				}
				
				SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
				return;
			}
			
			// The heart is consumed only once every readiness check has passed.
			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Heart, needHeart);
			StartCoroutine(coWaitForBattle());

		}
		else
		{
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughHeart);
			ResetButton();
		}
	}

	private void ResumeBattle()
	{
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
	}

	/// <summary>
	/// Label animation: count rises once sumTime has passed 0.3 seconds, and count % 3 picks zero,
	/// one or two dots. The label therefore cycles Searching, Searching., Searching.. roughly every
	/// 0.3 seconds while waiting.
	/// </summary>
	private IEnumerator coWaitForBattle()
	{
		float sumTime = 0;
		string str = Locale.Text("Searching");
		int count = 0;
		while(!SingletonMono<UnitManager>.Instance.CanPvPNow())
		{
			if(sumTime < 0.3f)
			{
				sumTime += Time.deltaTime;
			}
			else
			{
				++count;
				sumTime = 0f;
			}
			
			if(count % 3 == 0)
			{
				buttonLabel.text = str;
			}
			else
			{
				if(count % 3 == 1)
				{
					buttonLabel.text = str + ".";
				}
				else
				{
					buttonLabel.text = str + "..";
				}				
			}

			yield return null;
		}

		SingletonMono<GameManager>.Instance.pvpType = pvpType;
		SoundManager.instance.playSound("button", 1f);	

		SingletonMono<GameManager>.Instance.SearchingOpponent();
		// Subscribed before the request so the reply is not missed; unsubscribed when the reply
		// arrives, found or not, so a later search attaches it once.
		WWWManager.opponentFoundEvent += OnOpponentFoundEvent;
		SingletonMono<WWWManager>.Instance.GetOpponent(pvpType);
	}

	/// <summary>
	/// Only a true answer ends the PvP, passing the enemy team to PvPOver, and resets this button.
	/// </summary>
	private void OnConfirmPopupEvent(bool confirm)
	{
		if(confirm)
		{
			SingletonMono<GameManager>.Instance.PvPOver(UnitTeam.Enemy);
			ResetButton();
		}
	}

	/// <summary>
	/// A null opponent means none was found: the button is reset and GameManager's
	/// searchingOpponent flag is cleared.
	/// </summary>
	private void OnOpponentFoundEvent(UserData opponent)
	{
		if(opponent != null)
		{
            Singleton<DataManager>.Instance.userData.SetLastPvPDateNow();
            Singleton<DataManager>.Instance.opponentUserData = opponent;          
            SingletonMono<UIManager>.Instance.ShowPvPContainer(this);
			WWWManager.opponentFoundEvent -= OnOpponentFoundEvent;
			Debug.Log("My power3:" + Singleton<DataManager>.Instance.userData.PvP3Power +
				",power5:" + Singleton<DataManager>.Instance.userData.PvP5Power
				+ ",power8:" + Singleton<DataManager>.Instance.userData.PvP8Power);
			Debug.Log("Opponent:" + opponent.userName);
			Debug.Log("Opponent power3:" + opponent.PvP3Power + 
					",power5:" + opponent.PvP5Power
					+ ",power8:" + opponent.PvP8Power);
		}
		else
		{
			WWWManager.opponentFoundEvent -= OnOpponentFoundEvent;
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotFoundOpponent);
			ResetButton();
			
			SingletonMono<GameManager>.Instance.searchingOpponent = false;
		}
	}

	public void SetBattleButton()
	{
	}

	/// <summary>
	/// Re-enables the PvP buttons through UIManager and restores the idle label text that the
	/// search animation replaced.
	/// </summary>
	public void ResetButton()
	{
        SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();			
		buttonLabel.text = Locale.Text("Search");
	}

	public void SetEnable()
	{
        button.isEnabled = true;
		if(pvpType == PvPType.Ladder)
		{
			rewardButton.isEnabled = true;
		}
	}
	
    public void SetDisable()
    {
        button.isEnabled = false;
		if(pvpType == PvPType.Ladder)
		{
			rewardButton.isEnabled = false;
		}
    }	
	
	public void OnClickReward()
	{
		SingletonMono<PopupSeasonLadderReward>.Instance.Show();
	}
}

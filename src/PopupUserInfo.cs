/*
 * Fills and clears a user-profile popup with a name, battle stats, rune and character lists, and
 * four ranked-mode rows. Show opens the popup and disables the three action buttons. It then
 * either fills the popup at once from the local user's data or asks WWWManager for a remote user.
 * The public SetUserData overload takes a fetched UserData, requests its portrait and runs the
 * same fill routine. That routine builds the list items immediately, then starts coSetData to
 * write the ranking rows and badges in timed steps. Close stops pending work and empties every
 * field, so the next Show starts blank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupUserInfo : SingletonMono<PopupUserInfo>
{
	public UITexture portrait;
	public UILabel userName;
	public UILabel battleScore;
	public UILabel battlePower;
	public UISprite lastSeasonBadge;

	public UILabel[] rating;
	public UILabel[] ranking;
	public UILabel[] grade;
	public UISprite[] badge;
	public UISprite[] frame1;
	public UISprite[] frame2;
	public UILabel[] title;
	public UIGrid grid;
	public UIButton inviteGuild;
	public UIButton requestFriend;
	public UIButton report;
	public UILabel inviteGuildLabel;
	public UILabel requestFriendLabel;
	public UILabel reportLabel;
	public UILabel maxClear;
	public UILabel dropRate;
	public UIGrid runeGrid;
	public UILabel emptyRuneSlot;
	private UserData userData;
	public bool isShow = false;

    public static event CloseEventHandler closePopupEvent;
	
	public void Show(string userID = "")
	{
        isShow = true;

		inviteGuild.isEnabled = false;
		requestFriend.isEnabled = false;
		report.isEnabled = false;

		inviteGuildLabel.text = Locale.Text("Invite Guild");
		requestFriendLabel.text = Locale.Text("Request Friend");
		reportLabel.text = Locale.Text("Report");
		emptyRuneSlot.gameObject.SetActive(true);

		GameObject go = GameObject.Find("/UI Root/Popup/PopupUserInfo/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open, 0);
		// SetFocus runs after 0.4 seconds, once the open animation is under way. It moves input to
		// the popup layer and pauses the battle; Close cancels it if the popup shuts first.
		Invoke("SetFocus", 0.4f);

		// An empty userID, the default, means the local player: no request is made, and the
		// portrait is copied from UIManager's ally portrait.
		if(userID == string.Empty)
		{
			userData = Singleton<DataManager>.Instance.userData;	
			portrait.mainTexture = SingletonMono<UIManager>.Instance.portraitAlly.mainTexture;
			SetUserData();
		}
		else
		{
			// In this branch no field is filled here; the popup stays blank apart from the reset
			// labels until the public SetUserData overload receives a UserData.
			SingletonMono<WWWManager>.Instance.GetUserData(userID);
		}
	}

	public void Close()
	{
		isShow = false;
		CancelInvoke("SetFocus");
		StopAllCoroutines(); // coSetData would fill the closed popup

		GameObject go = GameObject.Find("/UI Root/Popup/PopupUserInfo/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);
		
        if (closePopupEvent != null)
        {
            closePopupEvent();
        }

		SingletonMono<PopupUserCharacter>.Instance.Close();
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		ClearCharacterList();
		portrait.mainTexture = null;
		userName.text = string.Empty;
		battleScore.text = string.Empty;
		battlePower.text = string.Empty;

		// Restores each of the four ranking labels to a fixed position and font size. The arrays
		// indexed in these loops must hold at least four entries, or indexing throws.
		for(int i = 0; i < 4; ++i)
		{
			ranking[i].transform.localPosition = new Vector3(96.98f, 0.19f, 0);
			ranking[i].fontSize = 35;
		}

		for(int i = 0; i < 4; ++i)
		{
			badge[i].gameObject.SetActive(false);
			rating[i].text = string.Empty;
			ranking[i].text = string.Empty;
			grade[i].text = string.Empty;
		}
	}

	/// <summary>
	/// First moves the whole UI Root to the UI layer, then lifts only this popup back to the Popup
	/// layer. The order matters: reversed, the first call would overwrite the popup's layer.
	/// </summary>
	private void SetFocus()
	{
		SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
		Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
 		Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupUserInfo/Popup").transform, LayerType.Popup);
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
	}
	
	public void SetUserData(UserData userData)
	{
        this.userData = userData;
        SingletonMono<WWWManager>.Instance.GetImage(userData.userPortrait, this);
        SetUserData();
	}

    private void SetUserData()
    {
        maxClear.text = string.Format(Locale.Text("Max Clear Stage: {0}"), string.Format("{0:n0}", userData.GetRealMaxClearStage()));
        dropRate.text = string.Format(Locale.Text("Drop Rate: [00FF00]Rare({0}%)[-] [FF00FF]Epic({1}%)[-] [FF0000]Legend({2}%)[-]"),
                                      userData.GetDropRateString(ItemQuality.Rare), userData.GetDropRateString(ItemQuality.Epic),
                                      userData.GetDropRateString(ItemQuality.Legend));

        // isEmpty flips on the first rune. With an empty rune list, the placeholder label
        // activated in Show stays visible and no closing slot is added.
        bool isEmpty = true;
        for (int i = 0; i < userData.gameRuneInventoryDataList.Count; i++)
        {
            isEmpty = false;
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "RuneSlot");
            go.transform.parent = runeGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "RuneItem" + i;
            go.layer = (int)LayerType.UI;

            RuneItemSlot runeItem = go.GetComponent<RuneItemSlot>();
            runeItem.SetItem(userData.gameRuneInventoryDataList[i], true);

            runeGrid.Reposition();
        }

        // A trailing RuneSlotLast item is appended after the runes only when at least one rune
        // exists. The grid is repositioned once more afterwards to place it.
        if (!isEmpty)
        {
            emptyRuneSlot.gameObject.SetActive(false);

            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "RuneSlotLast");
            go.transform.parent = runeGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "RuneSlotLast";
            go.layer = (int)LayerType.UI;
        }

        runeGrid.Reposition();

        // Creates one UserCharacterItem per character, named Item0, Item1 and so on in list order,
        // repositioning the grid after each one.
        for (int i = 0; i < userData.characterDataList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "UserCharacterItem");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;
            go.layer = (int)LayerType.UI;

            UserCharacterItem characterItem = go.GetComponent<UserCharacterItem>();
            characterItem.SetData(userData.characterDataList[i]);

            grid.Reposition();
        }

        userName.text = userData.userName;
        battleScore.text = string.Format(Locale.Text("Total Record: {0}/{1}  Win Rate: {2}%"), userData.GetTotalWin(), userData.GetTotalLoose(), userData.GetTotalWinRate());
        battlePower.text = string.Format(Locale.Text("Team Battle Power: {0:n0}"), userData.GetTotalBattlePower());

        StartCoroutine(coSetData());
    }

	/// <summary>
	/// Writes the four ranked rows in stages with short waits between them: rankings, ratings and
	/// suffixes first, then frame sprites, then titles, then badges. Index 0 is the season ladder,
	/// and 1 to 3 are PvP 8vs8, 5vs5 and 3vs3.
	/// </summary>
	private IEnumerator coSetData()
	{
		yield return new WaitForSeconds(.3f);

		ranking[0].text = userData.SeasonLadderRanking.ToString();
		ranking[1].text = userData.PvP8Ranking.ToString();
		ranking[2].text = userData.PvP5Ranking.ToString();
		ranking[3].text = userData.PvP3Ranking.ToString();

		rating[0].text = userData.SeasonLadderRating.ToString();
		rating[1].text = userData.PvP8Rating.ToString();
		rating[2].text = userData.PvP5Rating.ToString();
		rating[3].text = userData.PvP3Rating.ToString();
		
		SetGrade(userData.SeasonLadderRanking, grade[0]);
		SetGrade(userData.PvP8Ranking, grade[1]);
		SetGrade(userData.PvP5Ranking, grade[2]);
		SetGrade(userData.PvP3Ranking, grade[3]);

		yield return new WaitForSeconds(0.01f);

		for(int i = 0; i < 4; ++i)
		{
			frame1[i].spriteName = "rank1";
			frame2[i].spriteName = "rank2";
			yield return new WaitForSeconds(0.01f);
		}
		
		
		title[0].text = "Sesson";
		title[1].text = "PvP 8vs8";
		title[2].text = "PvP 5vs5";
		title[3].text = "PvP 3vs3";

		yield return new WaitForSeconds(0.3f);


		SetBadge(userData.LastSeasonLadderRanking, lastSeasonBadge);
		yield return new WaitForSeconds(0.01f);
		SetBadge(userData.SeasonLadderRanking, badge[0]);
		yield return new WaitForSeconds(0.01f);
		SetBadge(userData.PvP8Ranking, badge[1]);
		yield return new WaitForSeconds(0.01f);
		SetBadge(userData.PvP5Ranking, badge[2]);
		yield return new WaitForSeconds(0.01f);
		SetBadge(userData.PvP3Ranking, badge[3]);
		yield return new WaitForSeconds(0.1f);

		// After all badges are set, the popup panel and each badge's parent panel are refreshed,
		// and each parent object is switched off and on again after its sprite change.
		UIPanel panel = GameObject.Find("/UI Root/Popup/PopupUserInfo").GetComponent<UIPanel>();
		panel.Refresh();
		for(int i = 0; i < 4; ++i)
		{
			panel = badge[i].transform.parent.GetComponent<UIPanel>();
			panel.Refresh();
			badge[i].transform.parent.gameObject.SetActive(false);
			badge[i].transform.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only the exact values 1, 2 and 3 get st, nd and rd; every other value, including 0, 11 or
	/// 22, gets th.
	/// </summary>
	private void SetGrade(int ranking, UILabel label)
	{
		if(ranking == 1)
		{
			label.text = "st";
		}
		else if(ranking == 2)
		{
			label.text = "nd";
		}
		else if(ranking == 3)
		{
			label.text = "rd";
		}
		else
		{
			label.text = "th";
		}
	}

	/// <summary>
	/// Activates the sprite first, because Close hides the four row badges; MakePixelPerfect then
	/// sizes the sprite to the newly chosen sprite.
	/// </summary>
	private void SetBadge(int ranking, UISprite sprite)
	{
		sprite.gameObject.SetActive(true);
		sprite.spriteName = GetBadge(ranking);
		sprite.MakePixelPerfect();
	}

	/// <summary>
	/// Maps a ranking to a badge by upper bounds checked in order. Rankings up to 3 give _01, up to
	/// 10 give _02, up to 20 give _03, up to 30 give _04, up to 40 give _05, up to 50 give _06, and
	/// anything above 50 gives _10. For example, 25 fails the first three checks and returns _04.
	/// Zero or negative rankings land in the first tier.
	/// </summary>
	private string GetBadge(int ranking)
	{
		if(ranking <= 3)
		{
			return "HUD_FameMark_01";
		}

		if(ranking <= 10)
		{
			return "HUD_FameMark_02";
		}

		if(ranking <= 20)
		{
			return "HUD_FameMark_03";
		}

		if(ranking <= 30)
		{
			return "HUD_FameMark_04";
		}

		if(ranking <= 40)
		{
			return "HUD_FameMark_05";
		}

		if(ranking <= 50)
		{
			return "HUD_FameMark_06";
		}

		return "HUD_FameMark_10";
	}


	public void SetPortrait(Texture2D texture)
	{
		portrait.mainTexture = texture;
	}

	/// <summary>
	/// Destroys every child of both the character grid and the rune grid, including the
	/// RuneSlotLast item and the rune slots.
	/// </summary>
	public void ClearCharacterList()
	{
		Util.DestroyChild(grid.transform);
		Util.DestroyChild(runeGrid.transform);
	}
}

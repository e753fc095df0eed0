/*
 * Drives the game's main screen user interface from one scene-wide singleton: it fills labels,
 * builds the skill, unit and character widgets from DataManager data, and routes menu, popup,
 * store, advertisement and PvP clicks to other managers. Update polls game state each frame and on
 * frame-count intervals, which refreshes heart recharge, weather, buff badges, game speed, popup
 * input routing and fonts. Popups are opened and closed through PopupAnimation, which pauses the
 * battle and moves popups onto the popup layer so the UI camera sends input only to them.
 * SetInteraction and coClosePopup later hand that input back. Init must run once before the rest:
 * it opens the first-run popup chain, and FinishedInitUI sets isInited.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class UIManager : SingletonMono<UIManager> {

	/// <summary>
	/// Becomes true only in FinishedInitUI; until then SetInteraction returns at once, so popup
	/// input routing is not managed during the first-run popup chain.
	/// </summary>
	public static bool isInited = false;

	/// <summary>
	/// mainMenus, mainMenuButtons and the GameMenu enum share indexes: button i opens menu i, and
	/// (int)GameMenu.X indexes both lists.
	/// </summary>
	public List<GameObject> mainMenus = new List<GameObject>();
	public List<CharacterButton> characterButtons = new List<CharacterButton>();
	/// <summary>
	/// The code reaches slots 0 to 5, so the list needs at least six entries; slots 0 and 2 change
	/// their stat type by unit class.
	/// </summary>
	public List<UpgradeButton> statUpgradeButtons = new List<UpgradeButton>();
	public List<GameObject> mainMenuButtons = new List<GameObject>();
	public List<GameObject> consumeItemButtons = new List<GameObject>();
	public List<UnitItem> unitItems = new List<UnitItem>();
	public List<PvPItemButton> pvpItems = new List<PvPItemButton>();

	public tk2dTextMesh goldText;
	public tk2dTextMesh jewelText;
	public tk2dTextMesh stageText;
	public tk2dTextMesh stageTitleText;
	public UILabel heartRechargeTime;
	/// <summary>
	/// Seconds gathered toward the next heart; it is reset only when a heart is added, and it keeps
	/// its value while hearts are full.
	/// </summary>
	float sumTimeForHeartRecharge;

	public UISprite heart;
	public tk2dTextMesh heartText;
	
	public GameObject fog;
	public GameObject snow;
	public GameObject flyingEmber;
	public GameObject fallingLeaves;

	public GameObject purchasePopup1;
	public GameObject purchasePopup2;
	public GameObject purchasePopup3;
	public GameObject gameOverPopup;
	public GameObject confirmPopup;
	public GameObject unitPopup;
	public GameObject menuPopup;
	public GameObject menuPopup2;

	public GameObject unitContainer;
	public GameObject skillReservedSlotContainer;
	public GameObject skillControlSlotContainer;
	public GameObject skillView;

	public AnimationCurve updateAssetCurve;
	public AnimationCurve animationOpenCurve;
	public AnimationCurve animationCloseCurve;
	public UICamera uiCamera;

	/// <summary>
	/// Unpaused seconds since the last weather roll; ChangeWeather rolls again when this reaches
	/// 30.
	/// </summary>
	float randomWeatherSumTime;

	/// <summary>
	/// Handles to running coroutines, so that a new request can stop the earlier run before
	/// starting again.
	/// </summary>
	IEnumerator ieUpdateSkillSlot;
	IEnumerator ieUpdateSkillView;
	IEnumerator ieUpdateAssetText;
	IEnumerator ieClosePopup;
	/// <summary>
	/// Parent of every popup container, looked up once in Awake; the popup scans below iterate its
	/// direct children.
	/// </summary>
	GameObject popupRoot;

	public GameObject clearBonus1;
	public GameObject clearBonus2;
	public UILabel bonusAttackPower;
	public UILabel bonusMount1;
	public UISprite bonusIcon1;
	public UILabel bonusMount2;
	public UISprite bonusIcon2;
	public UISprite bonusSprite;

	public GameObject inventoryMenu;
	public GameObject pvpContainer;
	public GameObject pvpInfo;
	public UILabel pvpLabel;

	public UITexture portraitAlly;
	public UITexture portraitOpponent;
	public UILabel allyName;
	public UILabel opponentName;
	public UILabel teamButtonName;
	public UILabel[] menuName;

	public UILabel[] storeItemTitle;
	public UILabel[] storeItemBonus;
	public UILabel[] storeItemPrice;
	public UILabel[] clearBonusTitle;
	public UILabel clearBonusContent;
	public UILabel rewardContent;
	public UILabel rewardButtonTitle;
	public UILabel[] showADTitle;
	public UILabel[] showADContent;
	public UILabel[] showADButtonTitle;
	public UIButton[] adButtons;

	public UIFont korFont;
	public UIFont engFont;
	public UIFont jpnFont;
	public Font chnFont;

	public GameObject dailyQuest;
	public UILabel reviewContent;
	public UILabel reviewButtonTitle;

	public GameObject autoRestart;
	public GameObject gameSpeed;
	public UILabel autoRestartRemain;
	public UILabel gameSpeedRemain;

	public GameObject UIMenuFrame;
	public GameObject UIMainMenu;

	/// <summary>
	/// Stops repeat clicks on the ranking, info, gift box and PvP log buttons: a click sets it, and
	/// Update clears it on the next frame count divisible by 60, so at most one of those popups
	/// opens per such window.
	/// </summary>
	bool clicked;
	/// <summary>
	/// Grows on every reserved-skill button created and is not reset by ResetReservedCastingSkill,
	/// so button names stay distinct across calls.
	/// </summary>
	int itemIndex;

	public ProductItem[] productItems;
	public RandomBoxItem[] randomBoxItem;
	public UIButton randomItemBoxButton;
	public PvPItemButton lastItem;

	public UILabel seasonLadderTitle;

	/// <summary>
	/// Any uiCamera assigned in the inspector is overwritten here by the UICamera on the object
	/// named "Camera".
	/// </summary>
	void Awake () {
		uiCamera = GameObject.Find("Camera").GetComponent<UICamera>();
		popupRoot = GameObject.Find("UI Root/Popup");
	}

	/// <summary>
	/// Heart recharge and weather run every frame; ADButtonState itself acts only on every fifth
	/// frame.
	/// </summary>
	void Update () {
		RechargeHeart();
		ChangeWeather();
		ADButtonState();

		// Every 60 frames the click guard is cleared and the two buff badges and the game speed
		// are refreshed from remaining buff seconds.
		if( Time.frameCount % 60 == 0 ) {
			if( clicked == true ) clicked = false;

			bool show = false;
			int remainTime = Singleton<DataManager>.Instance.userData.GetRemainBuffTime(StoreBuffType.MagicItemFindChance);
			if( remainTime > 0 ) {
				show = true;
				autoRestart.gameObject.SetActive(true);
				// Example: 150 remaining seconds give minute 2 and second 30, and the badge shows
				// only "2" plus the minute suffix; with 45 seconds, minute is 0 and it shows "45"
				// plus the seconds suffix.
				int minute = remainTime / 60;
				int second = remainTime - minute*60;

				if( minute > 0 )
					autoRestartRemain.text = string.Format("{0}{1}", minute, Locale.Text("m"));
				else
					autoRestartRemain.text = string.Format("{0}{1}", second, Locale.Text("s"));
			} else {
				autoRestart.gameObject.SetActive(false);
			}

			remainTime = Singleton<DataManager>.Instance.userData.GetRemainBuffTime(StoreBuffType.GameSpeedUp);

			if( remainTime > 0 ) {
				// When the item-find badge is also visible, the speed badge moves to the lower of
				// two positions (y 211.2); otherwise it takes the upper one (y 254.5).
				if( show == true ) 
					gameSpeed.transform.localPosition = new Vector3(189.31f, 211.2f, 0f);
				else
					gameSpeed.transform.localPosition = new Vector3(189.31f, 254.5f, 0f);

				gameSpeed.gameObject.SetActive(true);
				int minute = remainTime / 60;
				int second = remainTime - minute*60;

				if( minute > 0 )
					gameSpeedRemain.text = string.Format("{0}{1}", minute, Locale.Text("m"));
				else
					gameSpeedRemain.text = string.Format("{0}{1}", second, Locale.Text("s"));

				// The buff raises the game speed from the base 1.5 to 3; this is reapplied every
				// 60 frames, so it reverts within 60 frames of the buff ending.
				SingletonMono<GameManager>.Instance.gameSpeed = 3f;
			} else {
				SingletonMono<GameManager>.Instance.gameSpeed = 1.5f;
				gameSpeed.gameObject.SetActive(false);
			}
		}

		// Input routing between the UI and popup layers is rechecked every 20 frames rather than
		// every frame.
		if( Time.frameCount % 20 == 0 ) {
			SetInteraction();
		}
	
		if( SingletonMono<GameManager>.Instance.isPvPMode == true ) {
			stageTitleText.text = "arena";
			stageText.gameObject.SetActive(false);
		} else {
			stageTitleText.text = "stage";
			stageText.gameObject.SetActive(true);
		}
		
		// The PvP record label is only rebuilt while the PvP info panel is visible.
		if( pvpInfo.activeSelf == true ) {
			pvpLabel.text = string.Format(Locale.Text("Total Record: {0}/{1}  Win Rate: {2}%"), Singleton<DataManager>.Instance.userData.GetTotalWin(), Singleton<DataManager>.Instance.userData.GetTotalLoose(), Singleton<DataManager>.Instance.userData.GetTotalWinRate());
		}

		// The font pass repeats every 30 frames, so widgets created since the last pass also get
		// the font.
		if( Time.frameCount%30 == 0 )
			UpdateUIFont();
	}

	/// <summary>
	/// Korean and English keep their default fonts; every other language applies Util.SetFont over
	/// the whole "UI Root" hierarchy.
	/// </summary>
	public void UpdateUIFont() {
		if( DataManager.language != SystemLanguage.Korean && DataManager.language != SystemLanguage.English ) Util.SetFont(GameObject.Find("UI Root").transform);		

	}

	/// <summary>
	/// Order matters: the inventories and ad manager are initialised before buttons, labels and
	/// popups are built. The skill and asset refreshes start coroutines that finish over later
	/// frames. ShowInitPopup runs last among the UI steps and starts the first-run popup chain.
	/// </summary>
	public void Init() {
		SingletonMono<ADMobManager>.Instance.Init();
		SingletonMono<Inventory>.Instance.Init();
		SingletonMono<RuneInventory>.Instance.Init();
		InitCharacterSlotButton();
		InitStatUpgradeButton();
		InitUnitItem();
		InitUILabel();
		SingletonMono<PopupCharacter>.Instance.Init();
		InitUI();

		// The refreshes are started here and continue over later frames, not within Init.
		UpdateSkillSlot();
		UpdateSkillView();
		UpdateAssetText();

		for( int i = 0 ; i < productItems.Length ; i++ ) {
			productItems[i].Init();
		}

		if( DataManager.language == SystemLanguage.Japanese ) {
			Util.SetFont(GameObject.Find("UI Root").transform);
		} 

		UpdateUIFont();
		Singleton<DataManager>.Instance.userData.LoadPortrait();

		// This begins the chain set name, then join event, then reward, which pauses the battle
		// until it ends.
		ShowInitPopup();
		for( int i = 0 ; i < randomBoxItem.Length ; i++ ) {
			randomBoxItem[i].Init();
		}
		// The random box button starts disabled after its items are initialised.
		randomItemBoxButton.isEnabled = false;
		SingletonMono<PopupUserInfo>.Instance.ClearCharacterList();
	}

	/// <summary>
	/// Applies only to the free build: it moves the main menu, shortens the frame to a height of
	/// 309 and sets new clip regions for six menu panels; other builds keep the scene layout.
	/// </summary>
	void InitUI() {
		if( Global.FREE_VERSION == false ) return;

		GameObject go = GameObject.Find("/UI Root/MainMenu");
		Vector3 pos = go.transform.position;

		pos.x = 0f;
		pos.y = 68.99f;
		go.transform.localPosition = pos;

		go = GameObject.Find("/UI Root/UI/MenuFrame");
		UIWidget frameWidget = go.GetComponent<UIWidget>();
		frameWidget.height = 309;

		go = mainMenus[(int)GameMenu.Inventory];
		UIPanel panel = go.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(0f, -66.9f);
		panel.baseClipRegion = new Vector4(0f, 0f, 401.4f, 181.4f);

		go = mainMenus[(int)GameMenu.Stat];
		panel = go.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(0f, -88.80002f);
		panel.baseClipRegion = new Vector4(0f, 0f, 410f, 286.2f);

		go = mainMenus[(int)GameMenu.Skill];
		panel = go.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(0f, -88.80002f);
		panel.baseClipRegion = new Vector4(0f, 0f, 410f, 286.2f);

		go = mainMenus[(int)GameMenu.PvP];
		panel = go.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(0f, -108.965f);
		panel.baseClipRegion = new Vector4(0f, 0f, 410f, 224f);

		go = mainMenus[(int)GameMenu.Camp];
		panel = go.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(0f, -105.6f);
		panel.baseClipRegion = new Vector4(0f, 0f, 410f, 286.2f);


		go = mainMenus[(int)GameMenu.Store];
		panel = go.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(0f, -105.6f);
		panel.baseClipRegion = new Vector4(0f, 0f, 410f, 286.2f);

	}

	/// <summary>
	/// Ends the start-up sequence: it enables SetInteraction through isInited, resumes the battle
	/// and shows the skill tooltip.
	/// </summary>
	public void FinishedInitUI() {
		isInited = true;
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Skill, string.Empty);
	}

	/// <summary>
	/// A player without a set name gets the name popup with the battle paused. Otherwise that popup
	/// is deactivated and the chain jumps straight to the reward step.
	/// </summary>
	void ShowInitPopup() {
		if( Singleton<DataManager>.Instance.userData.setName == false ) {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
			// The handler unsubscribes itself in OnCloseSetNamePopup, so one close fires one step
			// even though the event is static.
			PopupSetName.closePopupEvent += OnCloseSetNamePopup;
			SingletonMono<PopupSetName>.Instance.Show();
		} else {
			SingletonMono<PopupSetName>.Instance.Deactive();
			ShowRewardPopup();
		}
	}

	/// <summary>
	/// Second step of the chain; the join event popup is shown with its own one-shot close handler.
	/// </summary>
	void OnCloseSetNamePopup() {
		PopupSetName.closePopupEvent -= OnCloseSetNamePopup;
		SingletonMono<PopupSetName>.Instance.Deactive();
		ShowJoinEvent();
	}

	public void ShowJoinEvent() {
		PopupJoinEvent.closePopupEvent += OnCloseJoinEventPopup;
		SingletonMono<PopupJoinEvent>.Instance.Show();
		
	}

	void OnCloseJoinEventPopup() {
		PopupJoinEvent.closePopupEvent -= OnCloseJoinEventPopup;
		ShowRewardPopup();
	}

	/// <summary>
	/// When no reward is due, start-up ends here with FinishedInitUI. Otherwise the reward popup
	/// opens paused, and OnClickReward continues from it.
	/// </summary>
	public void ShowRewardPopup() {
		if( Singleton<DataManager>.Instance.userData.IsNeedToReward() == true ) {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
			GameObject frame = GameObject.Find("/UI Root/Popup/PopupReward/Popup");
			SingletonMono<UIManager>.Instance.PopupAnimation(frame, PopupAnimationType.Open, 0f);
		} else {
			FinishedInitUI();
		}
	}

	/// <summary>
	/// The array indexes are fixed: storeItemTitle needs at least 16 entries, storeItemBonus 13 and
	/// storeItemPrice 14, or an IndexOutOfRangeException stops the rest of the labels.
	/// </summary>
	void InitUILabel() {
		teamButtonName.text = Locale.Text("Team");
		menuName[0].text = Locale.Text("Stat");
		// Gray (154/255, about 0.6 per channel) is the same colour OnClickMenuButton uses to mark
		// the chosen menu, so button 0 starts out marked.
		mainMenuButtons[0].GetComponent<UIButton>().defaultColor = new Color(154/255f, 154/255f, 154/255f);

		menuName[1].text = Locale.Text("Skill");
		menuName[2].text = Locale.Text("Inventory");
		menuName[3].text = Locale.Text("PvP");
		menuName[4].text = Locale.Text("Camp");
		menuName[5].text = Locale.Text("Store");

		storeItemTitle[0].text = Locale.Text("Jewel 100");
		storeItemTitle[1].text = Locale.Text("Jewel 10,000");
		storeItemTitle[2].text = Locale.Text("Jewel 30,000");
		storeItemTitle[3].text = Locale.Text("Jewel 50,000");
		storeItemTitle[4].text = Locale.Text("Jewel 100,000");
		storeItemTitle[5].text = Locale.Text("Jewel 150,000");
		storeItemTitle[6].text = Locale.Text("Jewel 200,000");
		storeItemTitle[7].text = Locale.Text("1,000 Gold");
		storeItemTitle[8].text = Locale.Text("10,000 Gold");
		storeItemTitle[9].text = Locale.Text("Heart 1");
		storeItemTitle[10].text = Locale.Text("VIP Package 1");
		storeItemTitle[11].text = Locale.Text("VIP Package 2");
		storeItemTitle[12].text = Locale.Text("Game Speed x2 30M");
		storeItemTitle[13].text = Locale.Text("Game Speed x2 2H");
		storeItemTitle[14].text = Locale.Text("Game Speed x2 6H");
		storeItemTitle[15].text = Locale.Text("Game Speed x2 12H");

		storeItemBonus[0].text = Locale.Text("Bonus: +100");
		storeItemBonus[1].text = Locale.Text("Bonus: +5,000") + ", " + Locale.Text("Game Speed x2 2H");
		storeItemBonus[2].text = Locale.Text("Bonus: +15,000") + ", " + Locale.Text("Game Speed x2 4H");
		storeItemBonus[3].text = Locale.Text("Bonus: +25,000") + ", " + Locale.Text("Game Speed x2 6H");
		storeItemBonus[4].text = Locale.Text("Bonus: +50,000") + ", " + Locale.Text("Game Speed x2 12H");
		storeItemBonus[5].text = Locale.Text("Bonus: +75,000") + ", " + Locale.Text("Game Speed x2 24H");
		storeItemBonus[6].text = Locale.Text("Bonus: +100,000") + ", " + Locale.Text("Game Speed x2 48H");

		storeItemBonus[7].text = Locale.Text("Daily: Game Speed 2X(2 Hour), Magic Item Find Change +30%(2 Hour)");
		storeItemBonus[8].text = Locale.Text("Daily: Game Speed 2X(12 Hour), Magic Item Find Change +30%(12 Hour)");
		storeItemBonus[9].text = Locale.Text("Applied for 30 mins(Once a day)");
		storeItemBonus[10].text = Locale.Text("Applied for 2 hours");
		storeItemBonus[11].text = Locale.Text("Applied for 6 hours");
		storeItemBonus[12].text = Locale.Text("Applied for 12 hours");

		storeItemPrice[0].text = Locale.Text("0.99$");
		storeItemPrice[1].text = Locale.Text("3.99$");
		storeItemPrice[2].text = Locale.Text("11.99$");
		storeItemPrice[3].text = Locale.Text("20.99$");
		storeItemPrice[4].text = Locale.Text("40.99$");
		storeItemPrice[5].text = Locale.Text("59.99$");
		storeItemPrice[6].text = Locale.Text("79.99$");
		storeItemPrice[7].text = Locale.Text("2.57$");
		storeItemPrice[8].text = Locale.Text("3.49$");
		storeItemPrice[10].text = Locale.Text("0.99$");
		storeItemPrice[11].text = Locale.Text("1.49$");
		storeItemPrice[12].text = Locale.Text("2.49$");
		storeItemPrice[9].text = Locale.Text("Free");
		// Price slot 13 shows the heartPerJewel value as a plain number instead of a localized
		// price text.
		storeItemPrice[13].text = DataManager.heartPerJewel.ToString();

		clearBonusTitle[0].text = Locale.Text("Stage Clear Reward");
		clearBonusTitle[1].text = Locale.Text("Stage Clear Reward");
		clearBonusContent.text = Locale.Text("Unit Stat");

		rewardContent.text = Locale.Text("You can get the daily reward.");
		rewardButtonTitle.text = Locale.Text("Show Roulette");

		showADTitle[0].text = Locale.Text("Get Jewel");
		showADTitle[1].text = Locale.Text("Get Gold");

		showADContent[0].text = string.Format(Locale.Text("You will get the {0} jewels when see the advertisement."), DataManager.GetAmountForAD(AssetType.Jewel));
		showADContent[1].text = string.Format(Locale.Text("You will get the {0} golds when see the advertisement."), DataManager.GetAmountForAD(AssetType.Gold));

		showADButtonTitle[0].text = Locale.Text("Show AD");
		showADButtonTitle[1].text = Locale.Text("Show AD");

		reviewContent.text = string.Format(Locale.Text("If you write a review, you can receive {0} jewels."), DataManager.GetJewelForReview(), DataManager.GetJewelForReview());
		reviewButtonTitle.text = Locale.Text("Write Review");

		seasonLadderTitle.text = Locale.Text("Season Ladder");
	}

	/// <summary>
	/// Each character button receives its own slot index.
	/// </summary>
	public void InitCharacterSlotButton() {
		for( int i = 0 ; i < characterButtons.Count ; i++ ) {
			characterButtons[i].InitButton(i);
		}
	}

	void InitStatUpgradeButton() {
		for( int i = 0 ; i < statUpgradeButtons.Count ; i++ ) {
			statUpgradeButtons[i].UpdateLabel(false);
		}
	}

	/// <summary>
	/// The container is emptied and rebuilt with one "Item"+index entry per owned character.
	/// Reposition runs after each child is added.
	/// </summary>
	void InitUnitItem() {
		Util.DestroyChild(unitContainer.transform, false);

		List<CharacterData> myCharacters = Singleton<DataManager>.Instance.GetCharacterDataList();

		UIGrid grid = unitContainer.GetComponent<UIGrid>();
		for( int i = 0 ; i < myCharacters.Count ; i++ ) {
			GameObject g = Util.CreateGameObject(GamePrefabType.UI, "UnitItem");
			g.transform.parent = unitContainer.transform;
			g.transform.localScale = new Vector3(1f, 1f, 1f);
			g.transform.localPosition = Vector3.zero;
			g.name = "Item" + i;

			UnitItem item = g.GetComponent<UnitItem>();
			item.SetItem(myCharacters[i]);
			grid.Reposition();
		}
	}

	/// <summary>
	/// Counts any active child of the popup root, whatever its layer, including the character
	/// popup.
	/// </summary>
	bool IsAnyPopupOpenNow() {
		GameObject popup = GameObject.Find("UI Root/Popup");
		foreach( Transform child in popup.transform ) {
			if( child.gameObject.activeSelf ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Invoke finds the method by its string name after one second, so renaming
	/// InitCharacterSlotButton silently stops this call.
	/// </summary>
	public void SetUpdateSelectCharacterButton() {
		Invoke("InitCharacterSlotButton", 1f);
	}
	
	public void UpdateReservedCastingSkill() {
		StartCoroutine(coUpdateReservedCastingSkill());
	}
	
	/// <summary>
	/// Repositioning waits one frame after the call before it runs.
	/// </summary>
	IEnumerator coUpdateReservedCastingSkill() {
		yield return null;
		UIGrid grid = skillReservedSlotContainer.GetComponent<UIGrid>();
		grid.Reposition();
	}
	
	/// <summary>
	/// A button is added for every list entry that is the same SkillDataInfo as the argument. No
	/// match adds nothing, and a null list returns at once.
	/// </summary>
	public void AddReservedCastingSkill(SkillDataInfo skill) {
		List<SkillDataInfo> list = Singleton<DataManager>.Instance.GetSelectedCharacterSkillList();
		if( list == null ) return;
		UIGrid grid = skillReservedSlotContainer.GetComponent<UIGrid>();
		for( int i = 0 ; i < list.Count ; i++ ) {
			if( list[i] != skill ) continue;
			GameObject g = Util.CreateGameObject(GamePrefabType.UI, "BtnUseSkill");
			g.transform.parent = skillReservedSlotContainer.transform;
			g.transform.localScale = new Vector3(1f, 1f, 1f);
			g.name = "Item" + itemIndex;
			++itemIndex;
			
			SkillSlotButton item = g.GetComponent<SkillSlotButton>();
			item.SetSkillData(list[i], true);
			grid.Reposition();
		}
	}
	
	public void ResetReservedCastingSkill() {
		Util.DestroyChild(skillReservedSlotContainer.transform, false);
	}

	/// <summary>
	/// Stopping the earlier run first means two quick calls cannot interleave and build duplicate
	/// slot buttons.
	/// </summary>
	public void UpdateSkillSlot() {
		if( ieUpdateSkillSlot != null ) StopCoroutine(ieUpdateSkillSlot);
		ieUpdateSkillSlot = coUpdateSkillSlot();

		StartCoroutine(ieUpdateSkillSlot);
	}
	
	/// <summary>
	/// Builds one use button per learned skill, one per frame. The container is cleared before the
	/// null check, so with no skill list the slot bar is left empty.
	/// </summary>
	IEnumerator coUpdateSkillSlot() {
		Util.DestroyChild(skillControlSlotContainer.transform, false);
		List<SkillDataInfo> list = Singleton<DataManager>.Instance.GetSelectedCharacterSkillList();
		UIGrid grid = skillControlSlotContainer.GetComponent<UIGrid>();
		if( list == null ) yield break;

		int hasSkillCount = 0;
		for( int i = 0 ; i < list.Count ; i++ ) {
			// Level-0 skills are skipped but names keep the list index: levels [2, 0, 1] give
			// "Item0" at x 0 and "Item2" at x one cellWidth.
			if( list[i].level == 0 ) continue;
			GameObject go = Util.CreateGameObject(GamePrefabType.UI, "BtnUseSkill");
			go.transform.parent = skillControlSlotContainer.transform;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = new Vector3(hasSkillCount * grid.cellWidth, 0f, 0f);
			go.name = "Item" + i;
			
			SkillSlotButton skillSlot = go.GetComponent<SkillSlotButton>();
			skillSlot.SetSkillData(list[i], false);
			
			grid.Reposition();

			hasSkillCount++;
			yield return null;
		}
		grid.Reposition();
		yield return null;
	}

	void UpdateSkillView() {
		if( ieUpdateSkillView != null ) StopCoroutine(ieUpdateSkillView);
		ieUpdateSkillView = coUpdateSkillView();

		StartCoroutine(ieUpdateSkillView);
	}
	
	/// <summary>
	/// Replaces the whole grid on each run: a fresh vertical grid is made with 400 by 85 cells and
	/// alphabetic sorting, and one SkillItem is added per skill, learned or not.
	/// </summary>
	IEnumerator coUpdateSkillView() {
		Util.DestroyChild(skillView.transform, false);

		GameObject gridObject = new GameObject();
		UIGrid grid = gridObject.AddComponent<UIGrid>();
		gridObject.transform.parent = skillView.transform;
		gridObject.name = "Grid";
		grid.transform.localPosition = new Vector3(0f, 12.3f, 0f);
		grid.transform.localScale = new Vector3(1f, 1f, 1f);
		grid.cellWidth = 400f;
		grid.cellHeight = 85f;
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.sorting = UIGrid.Sorting.Alphabetic;
		grid.animateSmoothly = false;
		grid.hideInactive = false;
		
		// Skill items are added only after one frame has passed.
		yield return null;
		List<SkillDataInfo> list = Singleton<DataManager>.Instance.GetSelectedCharacterSkillList();
		if( list == null ) yield break;
		for( int i = 0 ; i < list.Count ; i++ ) {
			GameObject go = Util.CreateGameObject(GamePrefabType.UI, "SkillItem");
			go.transform.parent = gridObject.transform;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = new Vector3(0f, i * grid.cellHeight, 0f);
			go.name = "Item" + i;
			// Each SkillItem prefab must have a "PurchaseButton" child carrying a SkillItemButton.
			SkillItemButton skillItem = go.transform.Find("PurchaseButton").GetComponent<SkillItemButton>();	
			skillItem.SetSkillData(list[i]);
			
			grid.Reposition();
		}
		grid.Reposition();
		yield return null;
	}

	/// <summary>
	/// Nothing runs while the battle is paused, including the bird sounds. Otherwise unpaused
	/// deltaTime builds up until 30 seconds, when all four effects are turned off and the weather
	/// is rolled again.
	/// </summary>
	void ChangeWeather() {
		if( SingletonMono<GameManager>.Instance.IsPauseBattle() ) return;

		if( randomWeatherSumTime < 30f ) {
			randomWeatherSumTime += Time.deltaTime;
		} else {
			randomWeatherSumTime = 0;
			fog.gameObject.SetActive(false);
			snow.gameObject.SetActive(false);
			flyingEmber.gameObject.SetActive(false);
			fallingLeaves.gameObject.SetActive(false);
			
			// The integer overload returns 0 to 9. Rolls of 1, 2 and 3 turn on embers, leaves or
			// snow; any other roll leaves all four effects off until the next roll.
			int randomWeatherType = UnityEngine.Random.Range(0, 10);
			if( randomWeatherType == 99 ) {
				fog.gameObject.SetActive(true);
			}
			else if( randomWeatherType == 1 ) {
				flyingEmber.gameObject.SetActive(true);
			}
			else if( randomWeatherType == 2 ) {
				fallingLeaves.gameObject.SetActive(true);
			}
			else if( randomWeatherType == 3 ) {
				snow.gameObject.SetActive(true);
			}
		}
		
		// Every 1500th frame one of "birds1" to "birds3" plays, since the integer Range(1, 4)
		// excludes 4.
		if( Time.frameCount % 1500 == 0 ) {
			int birdsRandom = UnityEngine.Random.Range(1, 4);
			SoundManager.instance.playSound("birds" + birdsRandom, 1f);
		}
	}

	/// <summary>
	/// Only the one chosen layer receives UI camera events; for example, a LayerType worth 8 gives
	/// the mask 1 &lt;&lt; 8 = 256.
	/// </summary>
	public void SetUICameraEventMask(LayerType layerType) {
		uiCamera.eventReceiverMask = 1 << (int)layerType;
	}

	/// <summary>
	/// Restores the default six stat types and redraws every button;
	/// UpdateStatUpgradeButton(UnitID) then overrides slots 0 and 2 by unit class.
	/// </summary>
	public void UpdateStatUpgradeButtons() {
		statUpgradeButtons[0].upgradeType = StatType.Attack;
		statUpgradeButtons[1].upgradeType = StatType.Vitility;
		statUpgradeButtons[2].upgradeType = StatType.Defence;
		statUpgradeButtons[3].upgradeType = StatType.Evade;
		statUpgradeButtons[4].upgradeType = StatType.Critical;
		statUpgradeButtons[5].upgradeType = StatType.Regen;

		for( int i = 0 ; i < statUpgradeButtons.Count ; i++ ) {
			statUpgradeButtons[i].UpdateIcon();
			statUpgradeButtons[i].UpdateLabel(true);
		}
	}

	/// <summary>
	/// Below the maximum, seconds build up and the heart icon fills as elapsed / needRechargeTime.
	/// Above 60 seconds remaining the label shows rounded minutes, and at or below 60 it shows
	/// seconds rounded up.
	/// </summary>
	void RechargeHeart() {
		if( Singleton<DataManager>.Instance.GetAsset(AssetType.Heart) < Singleton<DataManager>.Instance.GetMaxHeartCount() ) {
			heartRechargeTime.gameObject.SetActive(true);
			if( sumTimeForHeartRecharge < DataManager.needRechargeTime ) {
				sumTimeForHeartRecharge += Time.deltaTime;
				heart.fillAmount = sumTimeForHeartRecharge / DataManager.needRechargeTime;
				// Example: with 130 seconds left, 130 / 60 = 2.17 shows "2m"; with 12.3 seconds
				// left, CeilToInt shows "13s".
				if( DataManager.needRechargeTime-sumTimeForHeartRecharge > 60f ) {
					int tempTime = Mathf.RoundToInt((DataManager.needRechargeTime-sumTimeForHeartRecharge)/60f);
					heartRechargeTime.text = tempTime.ToString() + "m";
				} else {
					int tempTime = Mathf.CeilToInt(DataManager.needRechargeTime-sumTimeForHeartRecharge);
					heartRechargeTime.text = tempTime.ToString() + "s";
				}
			} else {
				// On the frame the time is reached, one heart is added with reason HeartRecharge,
				// the timer restarts from zero and the count label updates.
				Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Heart, 1, AssetGainReason.HeartRecharge);
				sumTimeForHeartRecharge = 0;
				UpdateHeartText();
			}
		} else {
			heart.fillAmount = 1f;
			heartRechargeTime.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Any running count-up is stopped, so the new one starts from whatever number the labels show
	/// now.
	/// </summary>
	public void UpdateAssetText() {
		if( ieUpdateAssetText != null ) {
			StopCoroutine(ieUpdateAssetText);
			ieUpdateAssetText = null;
		}
		ieUpdateAssetText = coUpdateAssetText();
		StartCoroutine(ieUpdateAssetText);

		UpdateHeartText();
	}
	
	/// <summary>
	/// Counts the gold and jewel labels from their shown values to the current assets over 0.5
	/// seconds along updateAssetCurve, then writes the exact values.
	/// </summary>
	IEnumerator coUpdateAssetText() {
		float sumTime = 0f;
		float playTime = 0.5f;
		// Requires both labels to hold plain integer text; int.Parse throws on anything else, such
		// as text with separators.
		int prevGold = int.Parse(goldText.text);
		int curGold = Singleton<DataManager>.Instance.GetAsset(AssetType.Gold);
		int prevJewel = int.Parse(jewelText.text);
		int curJewel = Singleton<DataManager>.Instance.GetAsset(AssetType.Jewel);

		while(true) {
			if( sumTime < playTime ) {
				// The ratio is capped at 1 but not floored. Example: shown 100, actual 300, curve
				// value 0.5 gives 100 + floor(200 * 0.5) = 200.
				float curRatio = updateAssetCurve.Evaluate(sumTime/playTime);
				if( curRatio > 1f ) curRatio = 1f;

				goldText.text = (prevGold + Mathf.FloorToInt((curGold-prevGold) * curRatio)).ToString();
				jewelText.text = (prevJewel + Mathf.FloorToInt((curJewel-prevJewel) * curRatio)).ToString();
				sumTime += Time.deltaTime;
			} else {
				// The final values are read again from DataManager, so a change during the
				// animation still ends on the right number.
				goldText.text = Singleton<DataManager>.Instance.GetAsset(AssetType.Gold).ToString();
				jewelText.text = Singleton<DataManager>.Instance.GetAsset(AssetType.Jewel).ToString();				
				break;
			}
			yield return null;
		}
		ieUpdateAssetText = null;
	}

	public void UpdateHeartText() {
		heartText.text = Singleton<DataManager>.Instance.GetAsset(AssetType.Heart).ToString() + "/" + Singleton<DataManager>.Instance.GetMaxHeartCount().ToString();
	}

	/// <summary>
	/// Returns 0 when no button is selected, so callers then act on slot 0.
	/// </summary>
	public int GetSelectedCharacterButtonIndex() {
		for( int i = 0 ; i < characterButtons.Count ; i++ ) {
			if( characterButtons[i].isSelected == true ) {
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// Goes over Global.MAX_CHARACTER_SLOT entries, not the list count, so characterButtons needs
	/// at least that many; passing null unselects every button.
	/// </summary>
	public void UnselectedCharacterButtons(CharacterButton caller) {
		for( int i = 0 ; i < Global.MAX_CHARACTER_SLOT ; i++ ) {
			if( characterButtons[i] == caller ) continue;
			characterButtons[i].UpdateUnselected();
		}
	}

	/// <summary>
	/// Both overloads clear every selection before selecting one, so at most one button ends up
	/// selected.
	/// </summary>
	public void SetSelectCharacterButton(CharacterButton caller) {
		UnselectedCharacterButtons(null);
		caller.SetSelect(true);
	}

	public void SetSelectCharacterButton(int index) {
		UnselectedCharacterButtons(null);
		characterButtons[index].SetSelect(true);
	}

	/// <summary>
	/// Selects the lowest slot whose allocated unit is alive; if none is alive, every button stays
	/// unselected.
	/// </summary>
	public void SelectNextCharacterButton() {
		UnselectedCharacterButtons(null);
		for( int i = 0 ; i < Global.MAX_CHARACTER_SLOT ; i++ ) {
			CharacterData cd = Singleton<DataManager>.Instance.GetCharacterData(i);
			if( cd == null ) continue;
			if( cd.allocatedUnit != null && cd.allocatedUnit.IsAlive() == true ) {
				characterButtons[i].SetSelect(true);
				return;
			}
		}
	}

	/// <summary>
	/// Only Purchase2 receives the caller; any popup type without a branch here, including None,
	/// does nothing.
	/// </summary>
	public void ShowPopup(PopupType pt, UnityEngine.Object caller = null) {
		if( pt == PopupType.None ) {

		} else if( pt == PopupType.Purchase2 ) {
			purchasePopup2.GetComponent<PurchasePopup2>().ShowPopup(caller);
		} else if( pt == PopupType.Purchase3 ) {
			purchasePopup3.GetComponent<PurchasePopup3>().ShowPopup();
		} else if( pt == PopupType.GameOver ) {
			gameOverPopup.GetComponent<GameOverPopup>().ShowPopup();
		} else if( pt == PopupType.Menu ) {
			menuPopup.GetComponent<MenuPopup>().ShowPopup();
		} 
	}	

	public void ShowConfirmPopup(ConfirmPopupType cpt) {
		confirmPopup.GetComponent<ConfirmPopup>().ShowPopup(cpt);
	}	

	public void ShowConfirmPopup(ConfirmPopupType cpt, string add) {
		confirmPopup.GetComponent<ConfirmPopup>().ShowPopup(cpt, add);
	}	

	/// <summary>
	/// The six slots are reset first, so a button without character data leaves the defaults in
	/// place.
	/// </summary>
	public void UpdateStatUpgradeButton(CharacterButton cb) {
		UpdateStatUpgradeButtons();

		if( cb.GetCharacterData() == null ) return;
		UpdateStatUpgradeButton(cb.GetCharacterData().unitID);
	}

	/// <summary>
	/// Uses the selected slot, or slot 0 when none is selected, and reads its allocated unit ID.
	/// </summary>
	public void UpdateStatUpgradeButton() {
		int index = GetSelectedCharacterButtonIndex();
		UpdateStatUpgradeButton(Singleton<DataManager>.Instance.GetCharacterSlotData(index, true).allocatedUnitID);
	}

	public void UpdateStatUpgradeButton(UnitID unitID) {
		int selectedIndex = 0;
		for( int i = 0 ; i < characterButtons.Count ; i++ ) {
			if( Singleton<DataManager>.Instance.GetCharacterSlotData(i, true).allocatedUnitID == unitID ) {
				selectedIndex = i;
				break;
			}
		}	

		UnitClass unitClass = SingletonMono<UnitManager>.Instance.GetUnitClass(unitID, UnitTeam.Ally);

		// Slot 0: Melee and Range units upgrade Attack, and every other class upgrades SpellPower.
		if( unitClass == UnitClass.Melee || unitClass == UnitClass.Range ) {
			statUpgradeButtons[0].upgradeType = StatType.Attack;
		} else {
			statUpgradeButtons[0].upgradeType = StatType.SpellPower;
		}
		statUpgradeButtons[0].UpdateLabel(true);
		statUpgradeButtons[0].UpdateIcon();

		// Slot 2: Melee gets Defence, Range gets Haste, and any other class gets Cooltime.
		if( unitClass == UnitClass.Melee ) {
			statUpgradeButtons[2].upgradeType = StatType.Defence;
		} else if( unitClass == UnitClass.Range ) {
			statUpgradeButtons[2].upgradeType = StatType.Haste;
		} else {
			statUpgradeButtons[2].upgradeType = StatType.Cooltime;
		}
		statUpgradeButtons[2].UpdateLabel(true);
		statUpgradeButtons[2].UpdateIcon();
	}

	/// <summary>
	/// Goes through the same path as a real button click, so its PvP and search guards still apply.
	/// </summary>
	public void ShowMenu(GameMenu menu) {
		if( SingletonMono<GameManager>.Instance.isPvPMode == true ) return;
		
		GameObject go = mainMenuButtons[(int)menu];
		OnClickMenuButton(go);
	}

	/// <summary>
	/// Returns the first active menu by index, or Stat when none is active.
	/// </summary>
	public GameMenu GetCurGameMenu() {
		for( int i = 0 ; i < mainMenus.Count ; i++ ) {
			if( mainMenus[i].activeSelf == true ) {
				return (GameMenu)i;
			}
		}

		return GameMenu.Stat;
	}
	
	/// <summary>
	/// Ignored during PvP or opponent search. Data is saved first; then every menu is hidden and
	/// every button set to white, and the sender's menu is shown and its button marked gray.
	/// </summary>
	public void OnClickMenuButton(GameObject sender) {
		if( SingletonMono<GameManager>.Instance.isPvPMode || SingletonMono<GameManager>.Instance.searchingOpponent ) return;

		Singleton<DataManager>.Instance.SaveToPrefab();
		// The loop runs to the button count, so mainMenus must have at least as many entries as
		// mainMenuButtons.
		for( int i = 0 ; i < mainMenuButtons.Count ; i++ ) {
			mainMenus[i].SetActive(false);
			mainMenuButtons[i].GetComponent<UIButton>().defaultColor = Color.white;
		}
		ResetReservedCastingSkill();
		inventoryMenu.SetActive(false);
		pvpInfo.SetActive(false);

		sender.GetComponent<UIButton>().defaultColor = new Color(154/255f, 154/255f, 154/255f);

		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		bool isInventoryOpen = false;

		for( int i = 0 ; i < mainMenuButtons.Count ; i++ ) {
			if( mainMenuButtons[i] == sender ) {
				mainMenus[i].SetActive(true);
				if( i == (int)GameMenu.Inventory ) {
					isInventoryOpen = true;
					inventoryMenu.SetActive(true);
					SingletonMono<Inventory>.Instance.SetEnable();
					// The "OpenInventory" preference makes the character popup open by itself only
					// on the first inventory visit saved in PlayerPrefs.
					if( PlayerPrefs.GetInt("OpenInventory") == 0 ) {
						PlayerPrefs.SetInt("OpenInventory", 1);
						SingletonMono<PopupCharacter>.Instance.Open();
					}
				} else if( i == (int)GameMenu.PvP ) {
					pvpInfo.SetActive(true);
				}
			}
		}

		// Any menu other than the inventory closes the character popup.
		if( isInventoryOpen == false ) {
			SingletonMono<PopupCharacter>.Instance.Close();
		}
	}

	/// <summary>
	/// The skill bar and skill list are rebuilt after each slot click, since they follow the
	/// selected character.
	/// </summary>
	public void OnClickCharacterSlotButton(GameObject sender) {
		CharacterButton cb = sender.GetComponent<CharacterButton>();
		cb.OnButtonClick();
		UpdateView();
	}

	public void UpdateView() {
		UpdateSkillSlot();
		UpdateSkillView();
	}

	public void OnClickStoreItem(GameObject sender) {
		sender.GetComponent<StoreItemButton>().OnClickPurchase();
	}	

	public void OnClickSkillItem(GameObject sender) {
		sender.GetComponent<SkillItemButton>().OnClickUpgrade();	
	}

	public void OnClickSkillSetAuto(GameObject sender) {
		Debug.Log(sender.GetComponent<SkillItemButton>().title.text);
	}

	/// <summary>
	/// Skill slot clicks are ignored while the character popup is open.
	/// </summary>
	public void OnClickSkillSlot(GameObject sender) {
		if( SingletonMono<PopupCharacter>.Instance.IsOpen() ) return;
		sender.GetComponent<SkillSlotButton>().OnClick();	
	}

	public void OnClickTeamButton() {
		if( SingletonMono<GameManager>.Instance.isPvPMode ) return;
		SingletonMono<UnitPopup>.Instance.ShowPopup(-1);
	}


	public void UpdateCharacterButtons() {
		for( int i = 0 ; i < Global.MAX_CHARACTER_SLOT ; i++ ) {
			characterButtons[i].SetInfo();
		}
	}

	/// <summary>
	/// go is a popup's "Popup" child; its parent is the container and its "Sprite" sibling is the
	/// backdrop. Opening pauses the battle, moves the whole UI Root to the UI layer and this
	/// container to the Popup layer, and points camera input at Popup, so only this popup responds.
	/// </summary>
	public void PopupAnimation(GameObject go, PopupAnimationType pat, float delay = 0f) {
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		AnimationCurve curve = null;
		Vector3 scale = Vector3.zero;
		GameObject popup = go.transform.parent.gameObject;
		GameObject frame = popup.transform.Find("Sprite").gameObject;

		if( pat == PopupAnimationType.Open ) {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);

			SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
			Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
			Util.SetLayer(go.transform.parent, LayerType.Popup);

			popup.SetActive(true);
			go.SetActive(true);
			frame.SetActive(true);

			// The popup scales from zero to one over 0.3 seconds after the given delay.
			go.transform.localScale = Vector3.zero;
			curve = animationOpenCurve;
			scale = new Vector3(1f, 1f, 1f);
		} else {
			// Closing routes input back to the UI layer at once; the shrink keeps z at 1, and
			// coClosePopup deactivates the objects once the tween should have ended.
			SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.UI);
			scale = new Vector3(0f, 0f, 1f);
			curve = animationCloseCurve;
			StartCoroutine(coClosePopup(go, frame));
		}

		TweenScale ts = TweenScale.Begin(go, 0.3f, scale);
		ts.duration = 0.3f;
		ts.delay = delay;
		ts.animationCurve = curve;
	}

	/// <summary>
	/// Unlike the other overload it also hides the game tooltip and always uses zero delay.
	/// </summary>
	public void PopupAnimation(GameObject go, PopupAnimationType pat, bool ignoreMask) {
		SingletonMono<GameTooltip>.Instance.DisappearTooltip();
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		AnimationCurve curve = null;
		Vector3 scale = Vector3.zero;
		GameObject popup = go.transform.parent.gameObject;
		GameObject frame = popup.transform.Find("Sprite").gameObject;

		if( pat == PopupAnimationType.Open ) {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);

			// With ignoreMask true the popup opens without taking input; closing never changes the
			// camera mask here, so SetInteraction or coClosePopup must restore it.
			if( ignoreMask == false ) {
				SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
				Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
				Util.SetLayer(go.transform.parent, LayerType.Popup);
			}

			popup.SetActive(true);
			go.SetActive(true);
			frame.SetActive(true);

			go.transform.localScale = Vector3.zero;
			curve = animationOpenCurve;
			scale = new Vector3(1f, 1f, 1f);
		} else {
			scale = new Vector3(0f, 0f, 1f);
			curve = animationCloseCurve;
			StartCoroutine(coClosePopup(go, frame));
		}

		TweenScale ts = TweenScale.Begin(go, 0.3f, scale);
		ts.duration = 0.3f;
		ts.delay = 0f;
		ts.animationCurve = curve;
	}

	/// <summary>
	/// The 0.3-second wait matches the tween length. After hiding the container, popup and
	/// backdrop, another popup that is still active takes the input back, unless the inventory menu
	/// is showing.
	/// </summary>
	IEnumerator coClosePopup(GameObject go, GameObject frame) {
		yield return new WaitForSeconds(0.3f);
		go.transform.parent.gameObject.SetActive(false);
		go.SetActive(false);
		if( frame != null ) frame.SetActive(false);

		if( mainMenus[(int)GameMenu.Inventory].activeSelf == false ) {
			SetLayerActivePopup();
		}
	}

	public void AllPopupClose() {
	}

	/// <summary>
	/// Every active child of the popup root must have a "Popup" child, or Find returns null and the
	/// layer check throws.
	/// </summary>
	public void CloseActivePopup() {
		foreach( Transform child in popupRoot.transform ) {
			if( child.gameObject.activeSelf == false ) continue;
			Transform popup = child.Find("Popup");
			// Only a popup whose "Popup" child is on the popup layer counts. Just the first such
			// popup is closed.
			if( popup.gameObject.layer == (int)LayerType.Popup ) {
				SingletonMono<UIManager>.Instance.PopupAnimation(popup.gameObject, PopupAnimationType.Close, 0f);
				break;
			}
		}
	}

	/// <summary>
	/// Finds the same popups CloseActivePopup would act on, without closing one.
	/// </summary>
	public bool IsExistActivePopup() {
		foreach( Transform child in popupRoot.transform ) {
			if( child.gameObject.activeSelf == false ) continue;
			Transform popup = child.Find("Popup");
			if( popup.gameObject.layer == (int)LayerType.Popup ) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Only the first active child, in hierarchy order, is raised to the Popup layer; it gets
	/// camera input and the battle is paused.
	/// </summary>
	void SetLayerActivePopup() {
		foreach( Transform child in popupRoot.transform ) {
			if( child.gameObject.activeSelf == false ) continue;
			Transform popup = child.Find("Popup");
			Util.SetLayer(popup.parent, LayerType.Popup);
			SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
			break;
		}
	}

	/// <summary>
	/// Skipped before start-up ends, while a game tooltip shows, or during a system popup. Active
	/// popups other than "PopupCharacter" are counted: exactly one takes input and pauses the
	/// battle, two or more are left unchanged, and none returns input to the UI.
	/// </summary>
	void SetInteraction() {
		if( isInited == false ) return;
		if( SingletonMono<GameTooltip>.Instance.IsShow() ) return;
		if( Util.isShowSystemPopup ) return;

		bool characterPopupClosed = true;
		int activeCount = 0;
		GameObject firstActiveObject = null;
		foreach( Transform child in popupRoot.transform ) {
			if( child.gameObject.activeSelf == true && child.gameObject.name == "PopupCharacter" ) {
				characterPopupClosed = false;
			} else if( child.gameObject.activeSelf == true ) {
				activeCount++;
				firstActiveObject = child.gameObject;
			} 
		}

		if( activeCount > 0 ) {
			if( activeCount == 1 ) {
				SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
				SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
				Util.SetLayer(firstActiveObject.transform.Find("Popup"), LayerType.Popup);
			}
		} else {
			// With no counted popup, the battle resumes only outside PvP and while the character
			// popup is closed.
			SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.UI);
			if( SingletonMono<GameManager>.Instance.isPvPMode == false && characterPopupClosed )
				SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		}
	}

	public void ShowClearBonus(int attack, AssetType at, int amount) {
		StartCoroutine(coShowClearBonus(attack, at, amount));
	}	

	/// <summary>
	/// Every wait and tween time is scaled by GetGameSpeedFactor. After 0.5 units the panel slides
	/// in for 0.3, stays 5, slides out for 0.3 and is hidden after 0.5 more.
	/// </summary>
	IEnumerator coShowClearBonus(int attack, AssetType at, int amount) {
		yield return new WaitForSeconds(0.5f * SingletonMono<GameManager>.Instance.GetGameSpeedFactor());
		clearBonus1.SetActive(false);
		clearBonus2.SetActive(false);
		GameObject go = null;

		if( DataManager.language == SystemLanguage.Japanese ) {
			Util.SetFont(GameObject.Find("UI Root").transform);
		} 

		// A positive attack bonus uses the first panel, showing attack and asset amount; otherwise
		// the second panel shows only the asset amount. Jewel gets the "jewel" icon and any other
		// asset "gold".
		if( attack > 0 ) {
			clearBonus1.SetActive(true);
			go = clearBonus1;

			if( at == AssetType.Jewel ) {
				bonusIcon1.spriteName = "jewel";
			} else {
				bonusIcon1.spriteName = "gold";
			}

			bonusMount1.text = "+" + amount;
			bonusAttackPower.text = "+" + attack;

			if( DataManager.language == SystemLanguage.Japanese ) {
				bonusSprite.transform.localPosition = new Vector3(9.79f, 0f, 0f);
				bonusSprite.width = 193;
			}
		} else {
			clearBonus2.SetActive(true);
			go = clearBonus2;

			if( at == AssetType.Jewel ) {
				bonusIcon2.spriteName = "jewel";
			} else {
				bonusIcon2.spriteName = "gold";
			}
			bonusMount2.text = "+" + amount;
		}

		// The start point is set as a world position, and one frame passes before the slide-in
		// tween begins from it.
		Vector3 startPos = new Vector3(-283.78f, 323.6f, 0f);
		go.transform.position = startPos;
		yield return null;

		Vector3 endPos = new Vector3(-130.44f, 323.6f, 0f);
		TweenPosition tween = TweenPosition.Begin(go, 0.3f * SingletonMono<GameManager>.Instance.GetGameSpeedFactor(), endPos);
		tween.from = startPos;
		tween.animationCurve = animationOpenCurve;

		yield return new WaitForSeconds(5f * SingletonMono<GameManager>.Instance.GetGameSpeedFactor());

		tween = TweenPosition.Begin(go, 0.3f * SingletonMono<GameManager>.Instance.GetGameSpeedFactor(), startPos);
		tween.from = endPos;
		tween.animationCurve = animationCloseCurve;

		yield return new WaitForSeconds(0.5f * SingletonMono<GameManager>.Instance.GetGameSpeedFactor());
		clearBonus1.SetActive(false);
		clearBonus2.SetActive(false);
	}	

	/// <summary>
	/// Outside PvP every PvP item button, the clicked one included, is disabled before matching
	/// starts; SetPvPButtonsEnable undoes this.
	/// </summary>
	public void OnClickPvPMatching(GameObject go) {
		if( SingletonMono<GameManager>.Instance.isPvPMode ) {

		} else {
			for( int i = 0 ; i < pvpItems.Count ; i++ ) {
				pvpItems[i].SetDisable();
			}
		}

		go.GetComponent<PvPItemButton>().OnClickMatch();	
	}

	public void SetPvPButtonsEnable() {
		for( int i = 0 ; i < pvpItems.Count ; i++ ) {
			pvpItems[i].SetEnable();
		}
	}

	public void ShowPvPContainer(PvPItemButton item) {
		StartCoroutine(coShowPvPContainer(item));
	}

	/// <summary>
	/// Runs the whole PvP intro: about 10.2 seconds after the opponent portrait loads (0.5 open, 4
	/// hold, 0.3 close, 5 countdown, 0.1 and 0.3), battle starts and input is restored.
	/// </summary>
	IEnumerator coShowPvPContainer(PvPItemButton item) {
		SingletonMono<GameManager>.Instance.lastStage = SingletonMono<GameManager>.Instance.GetCurrentStage();
		dailyQuest.SetActive(false);

		// Waits one frame at a time with no limit until the opponent portrait flag is set.
		while( Singleton<DataManager>.Instance.opponentUserData.loadPortrait == false ) {
			yield return null;
		}

		lastItem = item;
		SoundManager.instance.playSound("bell", 1f);
		SingletonMono<UnitManager>.Instance.StopStageBattle();
		Vector3 scale = Vector3.zero;

		GameObject frame = pvpContainer.transform.Find("Back").gameObject;
		GameObject popup = pvpContainer.transform.Find("Popup").gameObject;
		GameObject popup2 = pvpContainer.transform.Find("Popup2").gameObject;

		pvpContainer.SetActive(true);
		popup.SetActive(true);
		popup2.SetActive(false);
		frame.SetActive(true);

		popup.transform.localScale = scale;

		SingletonMono<GameManager>.Instance.SetPvPMode(true);
		scale = new Vector3(1f, 1f, 1f);

		// The intro popup grows in 0.5 seconds, the names appear once it is full size, and it
		// shrinks again after 4 seconds.
		TweenScale tween = TweenScale.Begin(popup, 0.5f, scale);
		tween.animationCurve = animationOpenCurve;
		yield return new WaitForSeconds(0.5f);
		allyName.gameObject.SetActive(true);
		opponentName.gameObject.SetActive(true);

		yield return new WaitForSeconds(4f);
		scale = new Vector3(0f, 0f, 1f);

		tween = TweenScale.Begin(popup, 0.3f, scale);
		tween.animationCurve = animationCloseCurve;

		allyName.gameObject.SetActive(false);
		opponentName.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.3f);

		popup.SetActive(false);
		popup2.SetActive(true);
		popup.transform.localScale = Vector3.zero;

		scale = new Vector3(1f, 1f, 1f);

		tween = TweenScale.Begin(popup2, 0.5f, scale);
		tween.animationCurve = animationOpenCurve;

		tk2dTextMesh count = pvpContainer.transform.Find("Popup2/Count").gameObject.GetComponent<tk2dTextMesh>();

		// The count shows 5 down to 1, one second each; the timer sound plays after the first four
		// numbers, giving four ticks before "gamestart".
		for( int i = 0 ; i < 5 ; i++ ) {
			count.text = (5-i).ToString();
			yield return new WaitForSeconds(1f);
			
			if( i < 4 ) {
				SoundManager.instance.playSound("timer", 1f);
			}
		}

		yield return new WaitForSeconds(0.1f);
		SoundManager.instance.playSound("gamestart", 1f);

		scale = new Vector3(0f, 0f, 1f);
		tween = TweenScale.Begin(popup2, 0.3f, scale);
		tween.animationCurve = animationCloseCurve;
		yield return new WaitForSeconds(0.3f);
		
		// PvP begins only after the countdown popup has shrunk; the search flag is then cleared,
		// the battle unpaused and the chosen item switched to its battle button.
		SingletonMono<GameManager>.Instance.StartPvP();
		frame.SetActive(false);
		pvpContainer.SetActive(false);

		SingletonMono<GameManager>.Instance.searchingOpponent = false;
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		item.SetBattleButton();
	}

	/// <summary>
	/// The battle is unpaused, but opening the spin popup through PopupAnimation pauses it again at
	/// once.
	/// </summary>
	public void OnClickReward() {
		GameObject frame = GameObject.Find("/UI Root/Popup/PopupReward/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(frame, PopupAnimationType.Close, 0f);
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);

		frame = GameObject.Find("/UI Root/Popup/PopupSpin/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(frame, PopupAnimationType.Open, 0f);
	}

	/// <summary>
	/// The event popup appears only while the user has not reviewed; afterwards the call does
	/// nothing.
	/// </summary>
	public void ShowEventPopup() {
		if( Singleton<DataManager>.Instance.userData.reviewed == false ) {
			GameObject frame = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
			SingletonMono<UIManager>.Instance.PopupAnimation(frame, PopupAnimationType.Open, 0f);
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
		}
	}

	public void OnClickCloseEvent() {
		GameObject frame = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(frame, PopupAnimationType.Close, 0f);
	}

	/// <summary>
	/// The review is recorded as soon as the link is opened; the battle resumes and the popup
	/// closes.
	/// </summary>
	public void OnClickEvent() {
		Application.OpenURL(Global.REVIEW_URL);
		Singleton<DataManager>.Instance.userData.CheckReview();
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);

		GameObject frame = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(frame, PopupAnimationType.Close, 0f);
	}

	/// <summary>
	/// Index 0 stands for jewels and index 1 for gold; the flag and timestamp saved here lock the
	/// button in ADButtonState until AD_SHOW_DELAY_TIME passes.
	/// </summary>
	public void OnClickShowAD1() {
		PlayerPrefs.SetInt("AD0", 1);
		PlayerPrefs.SetString("ADTIME0", Util.Now());
		SingletonMono<AdsManager>.Instance.ShowRewardedAd(AssetType.Jewel);
		SingletonMono<WWWManager>.Instance.ADLog(AssetType.Jewel);
	}

	public void OnClickShowAD2() {
		PlayerPrefs.SetInt("AD1", 1);
		PlayerPrefs.SetString("ADTIME1", Util.Now());
		SingletonMono<AdsManager>.Instance.ShowRewardedAd(AssetType.Gold);
		SingletonMono<WWWManager>.Instance.ADLog(AssetType.Gold);
	}

	/// <summary>
	/// Every fifth frame each advertisement button is checked: not watched means enabled with "Show
	/// AD", and watched means disabled with the remaining time as its title.
	/// </summary>
	void ADButtonState() {
		if( Time.frameCount%5 != 0 ) return;

		for( int i = 0 ; i < 2 ; i++ ) {
			bool adWatched = PlayerPrefs.GetInt("AD"+i.ToString()) == 0 ? false : true;
			
			if( adWatched == false ) {
				showADButtonTitle[i].text = Locale.Text("Show AD");
				adButtons[i].isEnabled = true;
				continue;
			}
			
			// Once the delay has passed, only the flag is cleared here; the button unlocks on the
			// next check five frames later.
			string adTime = PlayerPrefs.GetString("ADTIME"+i.ToString());
			bool reset = Util.IsOverTime(adTime, DataManager.AD_SHOW_DELAY_TIME);
			if( reset == true ) {
				PlayerPrefs.SetInt("AD"+i.ToString(), 0);
			} else {
				showADButtonTitle[i].text = Util.GetDiffTime(adTime, DataManager.AD_SHOW_DELAY_TIME);
				adButtons[i].isEnabled = false;
			}
		}
	}

	/// <summary>
	/// Like the next three handlers, it is blocked during PvP and by the shared click guard that
	/// Update clears.
	/// </summary>
	public void OnClickRanking(){
		if( SingletonMono<GameManager>.Instance.isPvPMode ) return; 
		if( clicked == false && SingletonMono<GameManager>.Instance.isPvPMode == false ) {
			clicked = true;
			SingletonMono<PopupRanking>.Instance.Show();
		}
	}

	public void OnClickMyInfo(){
		if( SingletonMono<GameManager>.Instance.isPvPMode ) return;
		if( clicked == false && SingletonMono<GameManager>.Instance.isPvPMode == false ) {
			clicked = true;
			SingletonMono<PopupUserInfo>.Instance.Show(string.Empty);
		}
	}

	public void OnClickMyGiftBox(){
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		if( SingletonMono<GameManager>.Instance.isPvPMode ) return; 
		if( clicked == false && SingletonMono<GameManager>.Instance.isPvPMode == false ) {
			clicked = true;
			SingletonMono<PopupGiftBox>.Instance.Show();
		}
	}
	
	public void OnClickPvPLog(){
		if( SingletonMono<GameManager>.Instance.isPvPMode ) return; 
		if( clicked == false && SingletonMono<GameManager>.Instance.isPvPMode == false ) {
			clicked = true;
			SingletonMono<PopupPvPLog>.Instance.Show();
		}
	}

	/// <summary>
	/// Toggles by the manager's pause flag: pausing shows the pause tooltip, and resuming hides the
	/// game tooltip.
	/// </summary>
	public void OnClickPause() {
		if( SingletonMono<GameManager>.Instance.isPauseBattle == false ) {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
			SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Pause, string.Empty);
		}
		else {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
			SingletonMono<GameTooltip>.Instance.DisappearTooltip();
		}
	}
}

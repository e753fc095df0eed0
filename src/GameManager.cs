using UnityEngine;

/// <summary>
/// Runs the main scene's battle: starts the stage, counts stages, hands out the clear rewards,
/// pauses and speeds up the battle, handles game over, restart and revive, and switches between
/// the stage battle and a PvP duel. Lives on the scene's root object "/GameManager" (GetGold flies
/// its coins to the child "Asset/Gold").
/// </summary>
public class GameManager : SingletonMono<GameManager> {

	#region Chosen numbers

	/// <summary>
	/// Gold for clearing a normal stage, per stage number (chosen: stage 7 pays 70).
	/// </summary>
	const int GOLD_PER_STAGE = 10;

	/// <summary>
	/// Jewels for clearing a boss stage (chosen).
	/// </summary>
	const int BOSS_CLEAR_JEWEL = 5;

	/// <summary>
	/// Extra drop chance while the Magic Item Find buff lasts ("Magic Item Find Chance +30%").
	/// </summary>
	const float MAGIC_ITEM_FIND_PLUS_CHANCE = 0.3f;

	/// <summary>
	/// Coins in the coin burst when its prefab brings none (chosen).
	/// </summary>
	const int COIN_COUNT = 5;

	#endregion

	#region Fields

	public bool loadDataComplete = false;
	public bool isPauseBattle = false;
	public bool isPvPMode = false;
	public bool searchingOpponent = false;
	public PvPType pvpType = PvPType.PVP3;

	/// <summary>
	/// Battle time runs this many times real time. UIManager sets 3 while the Game Speed buff lasts
	/// and 1.5 otherwise, so 1.5 is the start value.
	/// </summary>
	public float gameSpeed = 1.5f;

	public int stage = 1;
	/// <summary>
	/// The stage to go back to after a PvP duel.
	/// </summary>
	public int lastStage = 1;
	/// <summary>
	/// Stages cleared since the battle was last (re)started; UnitManager times the bosses by it.
	/// </summary>
	public int clearedStageCount = 0;

	bool isGameOver = false;

	#endregion

	#region Start

	/// <summary>
	/// Starts the main scene: the stage saved for the player, the user interface, then the battle.
	/// </summary>
	void Start() {
		UserData userData = Singleton<DataManager>.Instance.userData;
		stage = (userData != null && userData.currentStage > 0) ? userData.currentStage : 1;
		lastStage = stage;
		clearedStageCount = 0;

		SingletonMono<UIManager>.Instance.Init();
		SingletonMono<UnitManager>.Instance.Init();
		CreditGift(userData);

		loadDataComplete = true;
		UpdateStageText();
	}

	/// <summary>
	/// Jewels the server holds as the player's gift are credited once, shown, and consumed on the
	/// server.
	/// </summary>
	void CreditGift(UserData userData) {
		if(userData == null || userData.gift <= 0) return;
		Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, userData.gift, AssetGainReason.Gift);
		SingletonMono<UIManager>.Instance.confirmPopup.GetComponent<ConfirmPopup>().ShowPopup(ConfirmPopupType.GiftJewel, userData.gift.ToString());
		SingletonMono<WWWManager>.Instance.SendConsumeGift();
	}

	/// <summary>
	/// The device's back key closes the open popup, or opens the menu when none is open.
	/// </summary>
	void Update() {
		if(!Input.GetKeyDown(KeyCode.Escape)) return;
		UIManager ui = SingletonMono<UIManager>.Instance;
		if(ui.IsExistActivePopup()) ui.CloseActivePopup();
		else ui.ShowPopup(PopupType.Menu);
	}

	void UpdateStageText() {
		SingletonMono<UIManager>.Instance.stageText.text = stage.ToString();
	}

	#endregion

	#region Time

	/// <summary>
	/// Battle time of this frame: Time.deltaTime times the game speed, and 0 while the battle is
	/// paused.
	/// </summary>
	public static float GetDeltaTime() {
		GameManager gm = SingletonMono<GameManager>.Instance;
		if(gm.isPauseBattle) return 0f;
		return Time.deltaTime * gm.gameSpeed;
	}

	/// <summary>
	/// Real seconds per second of battle time, for waits that must keep step with the battle
	/// (UnitManager waits 5 times this after a clear).
	/// </summary>
	public float GetGameSpeedFactor() {
		if(gameSpeed <= 0f) return 1f;
		return 1f / gameSpeed;
	}

	public void SetPausePlayBattle(bool pause) {
		isPauseBattle = pause;
	}

	public bool IsPauseBattle() {
		return isPauseBattle;
	}

	#endregion

	#region Stage

	public int GetCurrentStage() {
		return stage;
	}

	/// <summary>
	/// Called by UnitManager when a wave is beaten: moves to the next stage, saves it, and pays the
	/// clear reward (gold by stage with a coin burst, or jewels for a boss), shown on the clear
	/// banner; the wave may also drop an item into the inventory.
	/// </summary>
	public void ClearStage() {
		// Asked before the count moves on, so it tells whether the beaten wave was a boss.
		bool bossCleared = SingletonMono<UnitManager>.Instance.IsBossStage();
		int clearedStage = stage;

		stage++;
		clearedStageCount++;

		UserData userData = Singleton<DataManager>.Instance.userData;
		userData.currentStage = stage;
		if(userData.maxClearStage < clearedStage) {
			userData.maxClearStage = clearedStage;
		}

		AssetType assetType = AssetType.Gold;
		int amount = GOLD_PER_STAGE * clearedStage;

		if(bossCleared) {
			assetType = AssetType.Jewel;
			amount = BOSS_CLEAR_JEWEL;
		}

		// No clear raises a stat (a hero's bonus attack power comes from its levels and gear,
		// CharacterData.RefreshBonus), so the banner shows the asset only.
		int attackBonus = 0;

		Debug.Log("Stage " + clearedStage + (bossCleared ? " (boss)" : "") + " cleared: +" + amount + " " + assetType);
		Singleton<DataManager>.Instance.IncreaseAsset(assetType, amount, AssetGainReason.StageClear);
		SingletonMono<UIManager>.Instance.ShowClearBonus(attackBonus, assetType, amount);

		if(assetType == AssetType.Gold) {
			StartCoinBurst();
		}

		DropItem();

		// A boss clear offers the review popup; ShowEventPopup skips a player who has reviewed.
		if(bossCleared && !isPvPMode) {
			SingletonMono<UIManager>.Instance.ShowEventPopup();
		}

		userData.SetNeedToSave();
		UpdateStageText();
	}

	/// <summary>
	/// Rolls the stage loot (ItemData.CanDropItem, then GetRandomItem with the Magic Item Find bonus
	/// while that buff lasts) and puts it into the inventory, or says the inventory is full.
	/// </summary>
	void DropItem() {
		if(!ItemData.CanDropItem()) return;

		float plusChance = 0f;
		if(Singleton<DataManager>.Instance.userData.GetRemainBuffTime(StoreBuffType.MagicItemFindChance) > 0) {
			plusChance = MAGIC_ITEM_FIND_PLUS_CHANCE;
		}

		ItemInfo item = Singleton<ItemData>.Instance.GetRandomItem(plusChance);
		if(item == null) return;

		if(SingletonMono<Inventory>.Instance.CheckCanAdd(item)) {
			SingletonMono<Inventory>.Instance.AddItem(item);
			Debug.Log("Loot: " + item.GetItemName());
			SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.GetItem, Locale.Text("You have got the item: ") + item.GetItemName());
		}
		else {
			SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.GetItem, Locale.Text("Inventory is full. You have to make\r\nan empty slot on your inventory."));
		}
	}

	/// <summary>
	/// The coin burst that flies to the gold counter. Its prefab holds the coins as children and six
	/// tween curves; a prefab without them gets COIN_COUNT coins around its centre and plain
	/// curves here.
	/// </summary>
	void StartCoinBurst() {
		GameObject go = Util.CreateGameObject(GamePrefabType.UI, "GetGold");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;

		GetGold getGold = go.GetComponent<GetGold>();

		if(getGold.animationCurve == null || getGold.animationCurve.Length < 6) {
			getGold.animationCurve = new AnimationCurve[6];
			for(int i = 0; i < getGold.animationCurve.Length; i++) {
				getGold.animationCurve[i] = new AnimationCurve();
			}
		}

		if(go.transform.childCount == 0) {
			for(int i = 0; i < COIN_COUNT; i++) {
				GameObject coin = new GameObject();
				coin.name = "Coin" + i;
				coin.transform.parent = go.transform;
				// Spread in a small fan (chosen): x -0.4 to 0.4, y 0 to 0.2.
				coin.transform.localPosition = new Vector3(-0.4f + 0.2f * i, 0.1f * (i % 3), 0f);
			}
		}

		getGold.StartAni();
	}

	/// <summary>
	/// All allies fell: shows the game-over popup (restart, revive or quit).
	/// </summary>
	public void GameOver() {
		isGameOver = true;
		Debug.Log("Game over at stage " + stage);
		SingletonMono<UIManager>.Instance.ShowPopup(PopupType.GameOver);
	}

	/// <summary>
	/// Rebuilds the battle. After a game over it starts again from the player's restart stage with
	/// the boss count from zero; otherwise (a new team from UnitPopup, the way back from PvP) the
	/// current stage is fought again.
	/// </summary>
	public void DoRestart() {
		if(isGameOver) {
			isGameOver = false;
			int restartStage = Singleton<DataManager>.Instance.userData.GetRestartStage();
			stage = restartStage > 0 ? restartStage : 1;
			clearedStageCount = 0;
			Singleton<DataManager>.Instance.userData.currentStage = stage;
			Singleton<DataManager>.Instance.userData.SetNeedToSave();
		}

		SingletonMono<UIManager>.Instance.ResetReservedCastingSkill();
		SingletonMono<UnitManager>.Instance.DoRestart();
		UpdateStageText();
	}

	/// <summary>
	/// Brings the fallen allies back on the same stage (the revive was paid by GameOverPopup).
	/// </summary>
	public void DoRevive() {
		isGameOver = false;
		SingletonMono<UnitManager>.Instance.ReviveAlly();
	}

	public void GameQuitPopup() {
		SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.GameQuit);
	}

	/// <summary>
	/// Saves and quits the game.
	/// </summary>
	public void GameQuit() {
		Singleton<DataManager>.Instance.SaveToPrefab();
		Application.Quit();
	}

	#endregion

	#region PvP

	public void SearchingOpponent() {
		searchingOpponent = true;
	}

	public void SetPvPMode(bool pvp) {
		isPvPMode = pvp;
	}

	/// <summary>
	/// The versus screen is over: the stage units leave and both PvP teams come in.
	/// </summary>
	public void StartPvP() {
		isPvPMode = true;
		SingletonMono<UIManager>.Instance.ResetReservedCastingSkill();
		SingletonMono<UnitManager>.Instance.Clear();
		SingletonMono<UnitManager>.Instance.InitPvP();
	}

	/// <summary>
	/// Ends the duel: a win is reported to the server (PvPResultWin) and pays the mode's jewels;
	/// then the battle goes back to the stage it left.
	/// </summary>
	public void PvPOver(UnitTeam winner) {
		if(!isPvPMode) return;

		if(winner == UnitTeam.Ally) {
			SingletonMono<WWWManager>.Instance.SendPvPResultWin();

			int jewel = DataManager.GetJewelForPvPWin(pvpType);
			if(jewel > 0) {
				Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, jewel, AssetGainReason.PvPWin);
				SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Custom, string.Format(Locale.Text("You got the {0} jewels."), jewel));
			}
		}

		isPvPMode = false;
		searchingOpponent = false;
		stage = lastStage > 0 ? lastStage : stage;

		UIManager ui = SingletonMono<UIManager>.Instance;
		ui.dailyQuest.SetActive(true);
		if(ui.lastItem != null) {
			ui.lastItem.ResetButton();
		}
		else {
			ui.SetPvPButtonsEnable();
		}

		SetPausePlayBattle(false);
		DoRestart();
	}

	#endregion
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the player's data (userData), the PvP opponent's data, the server-tuned chances and the
/// game rules around assets, heroes, formation slots, stat upgrades and PvP. Numbers no file
/// states are chosen; each says so in its comment.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    #region Settings and server values

    /// <summary>
    /// Address of the game server: the environment setting GAME_SERVER_URL, else a loopback
    /// placeholder.
    /// </summary>
    public static string URL
    {
        get
        {
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return string.IsNullOrEmpty(env) ? "http://127.0.0.1:8080/" : env;
        }
    }

    public static SystemLanguage language = SystemLanguage.English;

    /// <summary>
    /// Server time at GetServerInfo and the client time at that moment (Util.Now24 format).
    /// </summary>
    public static string serverTime = string.Empty;
    public static string clientTime = string.Empty;

    // Drop tuning; LoadData overwrites these. The defaults (chosen) apply until then.
    public static float itemDropChance = 0.3f;
    /// <summary>
    /// Cumulative threshold: a roll at or below it gives a consumable.
    /// </summary>
    public static float consumeItemChance = 0.1f;
    /// <summary>
    /// Cumulative threshold above consumeItemChance: a roll at or below it gives a material.
    /// </summary>
    public static float materialItemChance = 0.3f;
    /// <summary>
    /// Share of the equipment band that becomes runes (0.2 as in ItemData's example; not sent by
    /// the server).
    /// </summary>
    public static float runeItemChance = 0.2f;
    // Quality chances in percent (GetDropRate scales them by 0.01); defaults chosen.
    public static float rareItemChance = 5f;
    public static float epicItemChance = 1f;
    public static float legendItemChange = 0.1f;
    public static float bossAttackPower = 1f;

    /// <summary>
    /// Season ladder reward, as the server last reported it.
    /// </summary>
    public static ItemID rewardItem = ItemID.None;
    public static int rewardJewel;
    public static int rewardGold;

    /// <summary>
    /// Seconds one heart takes to recharge (the 600 s of UIManager's example).
    /// </summary>
    public static float needRechargeTime = 600f;
    /// <summary>
    /// Jewels for one heart (chosen).
    /// </summary>
    public static int heartPerJewel = 10;
    /// <summary>
    /// Gold one jewel buys when a gold shortfall is paid in jewels (chosen).
    /// </summary>
    public static int goldPerJewel = 100;
    /// <summary>
    /// Daily quest reward = target / this (10 as in DailyQuest's example).
    /// </summary>
    public static int dailyQuestRewardDiv = 10;
    /// <summary>
    /// Jewels for one epic random box (chosen).
    /// </summary>
    public static int epicRandomItemNeedJewel = 300;
    /// <summary>
    /// Seconds between two rewarded ads of one kind (chosen: 30 minutes).
    /// </summary>
    public static float AD_SHOW_DELAY_TIME = 1800f;

    #endregion

    #region Instance state

    public UserData userData = new UserData();
    public UserData opponentUserData;

    public int ladderSeason;
    public string ladderSeasonEndDate = string.Empty;

    public bool musicOn = true;
    public bool soundOn = true;

    bool autoRestart;
    bool autoRevive;

    const string PREF_USER_ID = "UserID";
    const string PREF_MUSIC = "MusicOn";
    const string PREF_SOUND = "SoundOn";
    const string PREF_AUTO_RESTART = "AutoRestartOn";
    const string PREF_AUTO_REVIVE = "AutoReviveOn";

    #endregion

    #region Start and saving

    /// <summary>
    /// Reads the local settings and asks the server for the user's data; userData.loadComplete
    /// turns true when it has arrived.
    /// </summary>
    public void Init()
    {
        musicOn = PlayerPrefs.GetInt(PREF_MUSIC, 1) == 1;
        soundOn = PlayerPrefs.GetInt(PREF_SOUND, 1) == 1;
        autoRestart = PlayerPrefs.GetInt(PREF_AUTO_RESTART, 0) == 1;
        autoRevive = PlayerPrefs.GetInt(PREF_AUTO_REVIVE, 0) == 1;

        SingletonMono<WWWManager>.Instance.LoadGameData();
    }

    /// <summary>
    /// Writes the local settings to PlayerPrefs and sends the game data to the server.
    /// </summary>
    public void SaveToPrefab()
    {
        PlayerPrefs.SetInt(PREF_MUSIC, musicOn ? 1 : 0);
        PlayerPrefs.SetInt(PREF_SOUND, soundOn ? 1 : 0);
        PlayerPrefs.SetInt(PREF_AUTO_RESTART, autoRestart ? 1 : 0);
        PlayerPrefs.SetInt(PREF_AUTO_REVIVE, autoRevive ? 1 : 0);
        PlayerPrefs.Save();

        userData.SaveNow();
    }

    #endregion

    #region User identity

    /// <summary>
    /// The loaded user's id, or this device's id (made once and kept in PlayerPrefs) before load.
    /// </summary>
    public string GetUserID()
    {
        if (!string.IsNullOrEmpty(userData.userID)) return userData.userID;

        string id = PlayerPrefs.GetString(PREF_USER_ID, string.Empty);
        if (string.IsNullOrEmpty(id))
        {
            id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(PREF_USER_ID, id);
            PlayerPrefs.Save();
        }
        return id;
    }

    /// <summary>
    /// The Google Play id when signed in, else empty.
    /// </summary>
    public string GetUserGID()
    {
        if (!string.IsNullOrEmpty(userData.userGID)) return userData.userGID;
        if (SingletonMono<GPGSManager>.Instance.IsLogon()) return SingletonMono<GPGSManager>.Instance.GetID();
        return string.Empty;
    }

    public string GetUserName()
    {
        return userData.userName ?? string.Empty;
    }

    public string GetUserPortrait()
    {
        return userData.userPortrait ?? string.Empty;
    }

    #endregion

    #region Assets

    public int GetAsset(AssetType assetType)
    {
        switch (assetType)
        {
            case AssetType.Gold: return userData.gold;
            case AssetType.Jewel: return userData.jewel;
            case AssetType.Heart: return userData.heart;
            default: return 0;
        }
    }

    void SetAsset(AssetType assetType, int amount)
    {
        switch (assetType)
        {
            case AssetType.Gold: userData.gold = amount; break;
            case AssetType.Jewel: userData.jewel = amount; break;
            case AssetType.Heart: userData.heart = amount; break;
        }
    }

    public bool IsConsumeableAsset(AssetType assetType, int amount)
    {
        return GetAsset(assetType) >= amount;
    }

    /// <summary>
    /// Spends amount (never below zero), saves and counts the asset labels down; spending a full
    /// heart stock starts the heart recharge date.
    /// </summary>
    public void ConsumeAsset(AssetType assetType, int amount)
    {
        if (amount <= 0) return;
        // Recharge time counts from the moment hearts drop below the maximum.
        if (assetType == AssetType.Heart && GetAsset(assetType) >= GetMaxHeartCount())
        {
            userData.heartRegenDate = Util.Now();
        }
        SetAsset(assetType, Mathf.Max(0, GetAsset(assetType) - amount));
        userData.SetNeedToSave();
        SingletonMono<UIManager>.Instance.UpdateAssetText();
    }

    /// <summary>
    /// Adds amount, logs the gain on the server (AssetLog), saves and counts the asset labels up. A
    /// recharged heart also restarts the heart regeneration date.
    /// </summary>
    public void IncreaseAsset(AssetType assetType, int amount, AssetGainReason reason)
    {
        if (amount <= 0) return;
        int before = GetAsset(assetType);
        SetAsset(assetType, before + amount);

        if (assetType == AssetType.Heart && reason == AssetGainReason.HeartRecharge)
        {
            userData.heartRegenDate = Util.Now();
        }

        SingletonMono<WWWManager>.Instance.SendAssetLog(assetType, amount, reason, before);
        userData.SetNeedToSave();
        SingletonMono<UIManager>.Instance.UpdateAssetText();
    }

    /// <summary>
    /// Hearts recharge up to this many (chosen).
    /// </summary>
    public int GetMaxHeartCount()
    {
        return 5;
    }

    /// <summary>
    /// Jewel price of amount of an asset: hearts at heartPerJewel each, gold at one jewel per
    /// goldPerJewel (rounded up), jewels one for one.
    /// </summary>
    public static int GetJewelAmountByAsset(AssetType assetType, int amount)
    {
        if (amount <= 0) return 0;
        switch (assetType)
        {
            case AssetType.Heart: return amount * heartPerJewel;
            case AssetType.Gold: return (amount + goldPerJewel - 1) / goldPerJewel;
            case AssetType.Jewel: return amount;
            default: return 0;
        }
    }

    /// <summary>
    /// Reward for one finished ad (chosen): 10 jewels or 1000 gold.
    /// </summary>
    public static int GetAmountForAD(AssetType assetType)
    {
        if (assetType == AssetType.Jewel) return 10;
        if (assetType == AssetType.Gold) return 1000;
        return 0;
    }

    /// <summary>
    /// Jewels for writing a review (chosen).
    /// </summary>
    public static int GetJewelForReview()
    {
        return 50;
    }

    #endregion

    #region Heroes

    /// <summary>
    /// The playable heroes, one per name in Locale (Duran ... Christine), each on a unit with a
    /// class of its own in UnitManager: name, unit, class, role, hire price in jewels (chosen:
    /// 200 + 100 per place in the list), own bonus on the main stat in percent (chosen).
    /// The first hero of each class (Duran, Martin, Torenc) is owned from the start.
    /// </summary>
    static readonly object[][] roster = new object[][]
    {
        new object[] { "Duran", UnitID.Knight, UnitClass.Melee, UnitType.Tanker, 10 },
        new object[] { "Klein", UnitID.Warrior, UnitClass.Melee, UnitType.Dealer, 10 },
        new object[] { "Kaishu", UnitID.Blademaster, UnitClass.Melee, UnitType.Dealer, 15 },
        new object[] { "Margar", UnitID.Champion, UnitClass.Melee, UnitType.Tanker, 15 },
        new object[] { "Leucine", UnitID.Fencer, UnitClass.Melee, UnitType.Dealer, 20 },
        new object[] { "Eascal", UnitID.Highlord, UnitClass.Melee, UnitType.Tanker, 20 },
        new object[] { "Jaycle", UnitID.Avenger, UnitClass.Melee, UnitType.Dealer, 25 },
        new object[] { "Martin", UnitID.Bowman, UnitClass.Range, UnitType.Dealer, 10 },
        new object[] { "Kai", UnitID.Marksman, UnitClass.Range, UnitType.Dealer, 15 },
        new object[] { "Crobie", UnitID.Ranger, UnitClass.Range, UnitType.Dealer, 20 },
        new object[] { "Case", UnitID.Elfranger, UnitClass.Range, UnitType.Dealer, 20 },
        new object[] { "Terrsmith", UnitID.Sylph, UnitClass.Range, UnitType.Dealer, 25 },
        new object[] { "Torenc", UnitID.Redmage, UnitClass.Mage, UnitType.MageDealer, 10 },
        new object[] { "Barrtom", UnitID.Whitemage, UnitClass.Mage, UnitType.Healer, 10 },
        new object[] { "Telon", UnitID.Necromancer, UnitClass.Mage, UnitType.DarkMageDealer, 15 },
        new object[] { "Milen", UnitID.Sorceress, UnitClass.Mage, UnitType.MageDealer, 15 },
        new object[] { "Syuiki", UnitID.Shaman, UnitClass.Mage, UnitType.Buffer, 20 },
        new object[] { "Rara", UnitID.Enchantress, UnitClass.Mage, UnitType.Buffer, 20 },
        new object[] { "Liseulei", UnitID.Whitecleric, UnitClass.Mage, UnitType.Healer, 25 },
        new object[] { "Christine", UnitID.Archmagef, UnitClass.Mage, UnitType.MageDealer, 25 },
    };

    /// <summary>
    /// Heroes a new account owns, each placed in one of the first open slots.
    /// </summary>
    public static readonly UnitID[] starterUnits = new UnitID[] { UnitID.Knight, UnitID.Bowman, UnitID.Redmage };

    /// <summary>
    /// Slots open on a new account (chosen: one per starter hero).
    /// </summary>
    public const int STARTER_OPEN_SLOTS = 3;

    /// <summary>
    /// A fresh hero list for owner: every hero unhired except the starters, all levels zero.
    /// </summary>
    public static List<CharacterData> CreateCharacterDataList(UserData owner)
    {
        List<CharacterData> list = new List<CharacterData>();
        for (int i = 0; i < roster.Length; i++)
        {
            object[] r = roster[i];
            CharacterData cd = new CharacterData(owner, (UnitID)r[1], (string)r[0], (UnitClass)r[2], (UnitType)r[3], 200 + 100 * i, (int)r[4]);
            cd.purchased = Array.IndexOf(starterUnits, cd.unitID) >= 0;
            list.Add(cd);
        }
        return list;
    }

    public List<CharacterData> GetCharacterDataList()
    {
        return userData.characterDataList;
    }

    public List<CharacterData> GetPurchasedCharacterList()
    {
        List<CharacterData> list = new List<CharacterData>();
        for (int i = 0; i < userData.characterDataList.Count; i++)
        {
            if (userData.characterDataList[i].purchased) list.Add(userData.characterDataList[i]);
        }
        return list;
    }

    /// <summary>
    /// The hero in the selected slot button, or null.
    /// </summary>
    public CharacterData GetCharacterData()
    {
        return GetCharacterData(SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex());
    }

    /// <summary>
    /// The hero placed in formation slot index, or null when the slot is empty.
    /// </summary>
    public CharacterData GetCharacterData(int index)
    {
        SlotData sd = GetCharacterSlotData(index);
        if (sd == null) return null;
        return GetCharacterData(sd.allocatedUnitID);
    }

    public CharacterData GetCharacterData(UnitID unitID)
    {
        return GetCharacterData(unitID, true);
    }

    /// <summary>
    /// The hero with unitID from the player's list (ally true) or the PvP opponent's (false).
    /// </summary>
    public CharacterData GetCharacterData(UnitID unitID, bool ally)
    {
        UserData data = ally ? userData : opponentUserData;
        if (data == null || unitID == UnitID.NONE) return null;
        return data.FindCharacterData(unitID);
    }

    public CharacterData GetOpponentCharacterData(UnitID unitID)
    {
        return GetCharacterData(unitID, false);
    }

    public CharacterData GetSelectedCharacterData()
    {
        return GetCharacterData();
    }

    public List<SkillDataInfo> GetSelectedCharacterSkillList()
    {
        CharacterData cd = GetCharacterData();
        return cd == null ? null : cd.skillList;
    }

    /// <summary>
    /// Links a fighting unit to its hero and refreshes the hero's bonus.
    /// </summary>
    public void UpdateUnitData(Unit unit, bool ally)
    {
        if (unit == null) return;
        CharacterData cd = GetCharacterData(unit.unitID, ally);
        if (cd == null) return;
        cd.allocatedUnit = unit;
        cd.RefreshBonus();
    }

    #endregion

    #region Formation slots

    /// <summary>
    /// Formation slot index of the player (the object the game edits).
    /// </summary>
    public SlotData GetCharacterSlotData(int index)
    {
        if (index < 0 || index >= userData.slotDataList.Count) return null;
        return userData.slotDataList[index];
    }

    /// <summary>
    /// The slot as battle sees it (forBattle true): a locked slot holds no unit, and an index out
    /// of range is an empty slot instead of null.
    /// </summary>
    public SlotData GetCharacterSlotData(int index, bool forBattle)
    {
        SlotData sd = GetCharacterSlotData(index);
        if (!forBattle) return sd;
        if (sd == null) return new SlotData { allocatedUnitID = UnitID.NONE, isOpen = false };
        if (!sd.isOpen) return new SlotData { allocatedUnitID = UnitID.NONE, isOpen = false };
        return sd;
    }

    /// <summary>
    /// Slot index of the PvP opponent: with forBattle, the team they saved for the current PvP
    /// mode, else their formation.
    /// </summary>
    public SlotData GetOpponentSlotData(int index, bool forBattle)
    {
        SlotData empty = new SlotData { allocatedUnitID = UnitID.NONE, isOpen = false };
        if (opponentUserData == null) return empty;

        if (forBattle)
        {
            List<UnitID> team = opponentUserData.GetPvPTeam(SingletonMono<GameManager>.Instance.pvpType);
            if (index < 0 || index >= team.Count) return empty;
            return new SlotData { allocatedUnitID = team[index], isOpen = true };
        }

        if (index < 0 || index >= opponentUserData.slotDataList.Count) return empty;
        return opponentUserData.slotDataList[index];
    }

    /// <summary>
    /// First open slot holding a hero, or -1.
    /// </summary>
    public int GetNonEmptySlotIndex()
    {
        for (int i = 0; i < userData.slotDataList.Count; i++)
        {
            SlotData sd = userData.slotDataList[i];
            if (sd.isOpen && sd.allocatedUnitID != UnitID.NONE) return i;
        }
        return -1;
    }

    public bool CheckAllSlotEmpty()
    {
        return GetSlotUnitCount() == 0;
    }

    /// <summary>
    /// Heroes standing in open slots.
    /// </summary>
    public int GetSlotUnitCount()
    {
        return userData.GetTeamUnitCount();
    }

    public int GetToSpawnAllyCount()
    {
        return GetSlotUnitCount();
    }

    /// <summary>
    /// Enemies per wave (chosen): 3 below stage 10, 4 below 30, 5 below 60, then 6. Below stage
    /// 10 it must stay at most 6, the size of that enemy pool.
    /// </summary>
    public int GetToSpawnEnemyCount()
    {
        int stage = SingletonMono<GameManager>.Instance.stage;
        if (stage < 10) return 3;
        if (stage < 30) return 4;
        if (stage < 60) return 5;
        return 6;
    }

    public int GetToSpawnOppenentCount()
    {
        if (opponentUserData == null) return 0;
        return opponentUserData.GetPvPTeam(SingletonMono<GameManager>.Instance.pvpType).Count;
    }

    #endregion

    #region Stat upgrades

    /// <summary>
    /// Zero-based upgrade level of statIndex (a StatType value) of the selected hero.
    /// </summary>
    public int GetUpgradeLevel(int statIndex)
    {
        CharacterData cd = GetCharacterData();
        if (cd == null) return 0;
        return cd.GetStatLevel((StatType)statIndex);
    }

    public void IncreaseUpgradeLevel(StatType statType)
    {
        CharacterData cd = GetCharacterData();
        if (cd == null) return;
        int i = (int)statType;
        if (i < 0 || i >= cd.statLevel.Length) return;

        cd.statLevel[i]++;
        cd.RefreshBonus();
        if (cd.allocatedUnit != null) cd.allocatedUnit.SetUnitData();
    }

    /// <summary>
    /// Value of a whole-number stat at a one-based level (chosen so that a level-1 hero matches a
    /// stage-7 enemy and each level about one stage of enemy growth): Attack and Spell Power 20 + 3
    /// per level, Stamina (HP) 300 + 30, Defence 5 + 1, Regen 2 + 1.
    /// </summary>
    public static int GetLevelValue(StatType statType, int level)
    {
        int n = Mathf.Max(0, level - 1);
        switch (statType)
        {
            case StatType.Attack:
            case StatType.SpellPower: return 20 + 3 * n;
            case StatType.Vitility: return 300 + 30 * n;
            case StatType.Defence: return 5 + n;
            case StatType.Regen: return 2 + n;
            default: return Mathf.RoundToInt(GetLevelValueFloat(statType, level));
        }
    }

    /// <summary>
    /// Value of a percent stat at a one-based level (chosen), capped by GetMaxValue: Evade 0.5
    /// per level, Critical 5 + 0.5, Attack Speed (Haste) 1, Skill Cool Time 0.5.
    /// </summary>
    public static float GetLevelValueFloat(StatType statType, int level)
    {
        int n = Mathf.Max(0, level - 1);
        float value;
        switch (statType)
        {
            case StatType.Evade: value = 0.5f * n; break;
            case StatType.Critical: value = 5f + 0.5f * n; break;
            case StatType.Haste: value = 1f * n; break;
            case StatType.Cooltime: value = 0.5f * n; break;
            default: return GetLevelValue(statType, level);
        }
        return Mathf.Min(value, GetMaxValue(statType));
    }

    /// <summary>
    /// Caps of the percent stats (chosen): Evade, Critical and Cool Time 30, Attack Speed 50.
    /// </summary>
    public static float GetMaxValue(StatType statType)
    {
        switch (statType)
        {
            case StatType.Evade:
            case StatType.Critical:
            case StatType.Cooltime: return 30f;
            case StatType.Haste: return 50f;
            default: return float.MaxValue;
        }
    }

    /// <summary>
    /// Gold to reach the next level from one-based level (chosen): 50 per level, so the starting
    /// gold buys a few levels and a stage's clear gold (10 per stage) one more every few stages.
    /// </summary>
    public static int GetNeedAssetAmount(StatType statType, int level)
    {
        return 50 * Mathf.Max(1, level);
    }

    /// <summary>
    /// A hero's whole-number stat: its upgrade value plus the flat and ratio bonuses of its
    /// equipped items and its owner's runes. The hero's own bonus (bonusAttackPower) is not in it.
    /// </summary>
    public static int GetStatValue(StatType statType, CharacterData characterData)
    {
        if (characterData == null) return 0;
        float baseValue = GetLevelValue(statType, characterData.GetStatLevel(statType) + 1);
        return Mathf.RoundToInt(ApplyItems(statType, baseValue, characterData));
    }

    /// <summary>
    /// A hero's percent stat (Evade, Critical, Haste, Cooltime) with item bonuses, capped.
    /// </summary>
    public static float GetStatValueFloat(StatType statType, CharacterData characterData)
    {
        if (characterData == null) return 0f;
        float baseValue = GetLevelValueFloat(statType, characterData.GetStatLevel(statType) + 1);
        return Mathf.Min(ApplyItems(statType, baseValue, characterData), GetMaxValue(statType));
    }

    /// <summary>
    /// value + flat item points, times (1 + item ratios), over the equipped items and the owner's
    /// runes.
    /// </summary>
    static float ApplyItems(StatType statType, float value, CharacterData characterData)
    {
        float add = 0f;
        float mul = 0f;
        List<ItemInfo> items = new List<ItemInfo>(characterData.itemInfo);
        if (characterData.owner != null)
        {
            items.AddRange(characterData.owner.gameRuneInventoryDataList);
        }

        for (int i = 0; i < items.Count; i++)
        {
            ItemInfo item = items[i];
            if (item == null || item.itemID == ItemID.None) continue;
            add += item.GetStatTotal(statType, IncreaseType.Add);
            mul += item.GetStatTotal(statType, IncreaseType.Mul);
        }

        return (value + add) * (1f + mul);
    }

    #endregion

    #region Game over

    /// <summary>
    /// Hearts a restart costs (chosen: none, a restart is always allowed).
    /// </summary>
    public static int GetNeedToRestartHeart()
    {
        return 0;
    }

    /// <summary>
    /// Jewels to revive the team where it fell (chosen).
    /// </summary>
    public static int GetNeedToReviveJewel()
    {
        return 10;
    }

    /// <summary>
    /// Seconds of the auto-restart countdown (the 10 s of GameOverPopup).
    /// </summary>
    public static int GetRestartCount()
    {
        return 10;
    }

    public bool IsAutoRestart()
    {
        return autoRestart;
    }

    public void SetAutoRestart()
    {
        autoRestart = !autoRestart;
        PlayerPrefs.SetInt(PREF_AUTO_RESTART, autoRestart ? 1 : 0);
    }

    public bool IsAutoRevive()
    {
        return autoRevive;
    }

    public void SetAutoRevive()
    {
        autoRevive = !autoRevive;
        PlayerPrefs.SetInt(PREF_AUTO_REVIVE, autoRevive ? 1 : 0);
    }

    #endregion

    #region PvP

    /// <summary>
    /// Heroes needed to search (ConfirmPopup: 4 for 5v5, 6 for 8v8 and the ladder; chosen 3 for
    /// 3v3, whose refusal text also says 6).
    /// </summary>
    public int GetNeedPvPUnitCount(PvPType pvpType)
    {
        switch (pvpType)
        {
            case PvPType.PVP3: return 3;
            case PvPType.PVP5: return 4;
            default: return 6;
        }
    }

    /// <summary>
    /// Heroes per side: 3, 5 or 8 as the mode names say (the ladder is 8v8).
    /// </summary>
    public int GetMaxPvPUnitCount(PvPType pvpType)
    {
        switch (pvpType)
        {
            case PvPType.PVP3: return 3;
            case PvPType.PVP5: return 5;
            default: return 8;
        }
    }

    /// <summary>
    /// Jewels for a win (chosen: 10, 20, 30 by team size).
    /// </summary>
    public static int GetJewelForPvPWin(PvPType pvpType)
    {
        switch (pvpType)
        {
            case PvPType.PVP3: return 10;
            case PvPType.PVP5: return 20;
            default: return 30;
        }
    }

    #endregion
}

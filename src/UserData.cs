using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;

/// <summary>
/// One user's game data as the server keeps it (the saved strings WWWManager fills) and as the
/// game reads it (the lists SetData builds). UpdateData turns the lists back into the strings.
///
/// Saved string formats (plain delimited; protocol.md section 4 where it fixes them):
/// - GameInventoryData, GameRuneInventoryData: "id,level," per item (Inventory/RuneInventory
///   GetEncodeData); the number is the stack count for stackable items.
/// - SlotData: "unitID,open," per formation slot, open 1 or 0 (chosen).
/// - CharData: "unitID,purchased," per hero, purchased 1 or 0 (chosen).
/// - SkillLevelData: "unitID,level,level,...;" per hero, one level per skill in list order (chosen).
/// - StatLevelData: "unitID,level,level,...;" per hero, one zero-based level per StatType value
///   (chosen).
/// - CharInventoryData: "unitID,id,level,id,level,...;" per hero, one pair per equipment slot in
///   EquipmentType order, id 0 (ItemID.None) for an empty slot (chosen).
/// - PvP3Data/PvP5Data/PvP8Data: "unitID," per hero of the team sent into that PvP mode (chosen).
/// - StoreItemData: a JSON array of {"No","ItemBuffType","FinishDate"} rows, as the server sends
///   it (the literal "null" means none).
/// Numbers are plain invariant integers; unknown ids are skipped when reading.
/// </summary>
public class UserData
{
    #region Saved fields (WWWManager.JsonToUserData)

    public string userID = string.Empty;
    public string userGID = string.Empty;
    public string userName = string.Empty;
    public string userPortrait = string.Empty;

    public bool isAlly = true;

    public int currentStage = 1;
    public int maxClearStage;
    public int realMaxClearStage;

    public int gold;
    public int heart;
    public int jewel;
    public string heartRegenDate = string.Empty;

    public int slotDataNo;
    public string slotData = string.Empty;
    public int charDataNo;
    public string charData = string.Empty;
    public string skillLevelData = string.Empty;
    public string statLevelData = string.Empty;

    public int PvPDataNo;
    public string PvP3Data = string.Empty;
    public string PvP5Data = string.Empty;
    public string PvP8Data = string.Empty;
    public int PvP3Power;
    public int PvP5Power;
    public int PvP8Power;

    public int SeasonLadderRanking;
    public int PvP3Ranking;
    public int PvP5Ranking;
    public int PvP8Ranking;
    public int SeasonLadderRating;
    public int PvP3Rating;
    public int PvP5Rating;
    public int PvP8Rating;
    public int LastSeasonLadderRanking;
    public int winCount;
    public int loseCount;

    public string charInventoryData = string.Empty;
    public string gameInventoryData = string.Empty;
    public string gameRuneInventoryData = string.Empty;
    public int expandInventoryRow;
    public int expandRuneInventoryCol;

    public string lastLoginDate = string.Empty;
    public string lastPvPDate = string.Empty;
    public string language = string.Empty;
    public int gift;
    public bool reviewed;
    public bool setName;
    public string storeItemData = string.Empty;

    public int pvpHistoryNo;

    #endregion

    #region Game-side state

    public List<SlotData> slotDataList = new List<SlotData>();
    public List<CharacterData> characterDataList = new List<CharacterData>();
    public List<ItemInfo> gameInventoryDataList = new List<ItemInfo>();
    public List<ItemInfo> gameRuneInventoryDataList = new List<ItemInfo>();
    public List<StoreItem> storeItemList = new List<StoreItem>();

    /// <summary>
    /// Slots per inventory row (chosen).
    /// </summary>
    public int gameInventoryColCount = 5;

    public bool loadComplete;
    public bool loadPortrait;

    /// <summary>
    /// Seconds between two PvP searches outside the ladder (chosen: 5 minutes).
    /// </summary>
    public const int PVP_DELAY_SECONDS = 300;

    /// <summary>
    /// Factor of the MagicItemFind buff on the drop rates ("Magic Item Find Chance +30%").
    /// </summary>
    public const float MAGIC_ITEM_FIND_FACTOR = 1.3f;

    /// <summary>
    /// Store items whose deletion has been sent, so it is sent once.
    /// </summary>
    List<StoreItem> deletingStoreItems = new List<StoreItem>();

    #endregion

    public UserData()
    {
    }

    public UserData(bool isAlly)
    {
        this.isAlly = isAlly;
    }

    bool IsMine()
    {
        return this == Singleton<DataManager>.Instance.userData;
    }

    #region Strings to lists and back

    /// <summary>
    /// Builds the lists from the saved strings and marks the data loaded. An opponent's portrait
    /// is fetched here.
    /// </summary>
    public void SetData()
    {
        characterDataList = DataManager.CreateCharacterDataList(this);
        DecodeCharData(charData);
        DecodeSkillLevels(skillLevelData);
        DecodeStatLevels(statLevelData);
        DecodeCharInventory(charInventoryData);

        slotDataList = DecodeSlots(slotData);

        gameInventoryDataList = DecodeItems(gameInventoryData);
        gameRuneInventoryDataList = DecodeItems(gameRuneInventoryData);
        storeItemList = DecodeStoreItems(storeItemData);

        for (int i = 0; i < characterDataList.Count; i++)
        {
            characterDataList[i].RefreshBonus();
        }

        if (IsMine())
        {
            Debug.Log("User data loaded: " + userID + ", stage " + currentStage);
            RechargeOfflineHearts();
        }

        loadComplete = true;

        if (!isAlly)
        {
            LoadPortrait();
        }
    }

    /// <summary>
    /// Writes the lists back into the saved strings. For the player the inventories are read from
    /// the scene's Inventory and RuneInventory once they have been filled.
    /// </summary>
    public void UpdateData()
    {
        if (IsMine())
        {
            Inventory inventory = UnityEngine.Object.FindObjectOfType<Inventory>();
            if (inventory != null)
            {
                // Until Inventory.Init ran, GetEncodeData is empty; an empty bag counts only once
                // the main screen is set up, so an early save never wipes the saved bag.
                string data = inventory.GetEncodeData();
                if (data != string.Empty || UIManager.isInited)
                {
                    gameInventoryData = data;
                    gameInventoryDataList = DecodeItems(gameInventoryData);
                }
            }

            RuneInventory runeInventory = UnityEngine.Object.FindObjectOfType<RuneInventory>();
            if (runeInventory != null && RuneInventory.isInited)
            {
                gameRuneInventoryData = runeInventory.GetEncodeData();
                gameRuneInventoryDataList = DecodeItems(gameRuneInventoryData);
            }
        }

        slotData = EncodeSlots();
        charData = EncodeCharData();
        skillLevelData = EncodeSkillLevels();
        statLevelData = EncodeStatLevels();
        charInventoryData = EncodeCharInventory();

        List<UnitID> team3 = GetPvPTeam(3), team5 = GetPvPTeam(5), team8 = GetPvPTeam(8);
        PvP3Data = EncodeTeam(team3);
        PvP5Data = EncodeTeam(team5);
        PvP8Data = EncodeTeam(team8);
        PvP3Power = GetTeamBattlePower(team3);
        PvP5Power = GetTeamBattlePower(team5);
        PvP8Power = GetTeamBattlePower(team8);
    }

    static List<int> ParseInts(string group)
    {
        List<int> result = new List<int>();
        if (string.IsNullOrEmpty(group)) return result;
        string[] parts = group.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            int v;
            if (int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) result.Add(v);
        }
        return result;
    }

    static string[] SplitGroups(string data)
    {
        if (string.IsNullOrEmpty(data)) return new string[0];
        return data.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public CharacterData FindCharacterData(UnitID unitID)
    {
        for (int i = 0; i < characterDataList.Count; i++)
        {
            if (characterDataList[i].unitID == unitID) return characterDataList[i];
        }
        return null;
    }

    List<SlotData> DecodeSlots(string data)
    {
        List<SlotData> list = new List<SlotData>();
        List<int> v = ParseInts(data);
        for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++)
        {
            SlotData sd = new SlotData { allocatedUnitID = UnitID.NONE, isOpen = false };
            if (i * 2 + 1 < v.Count)
            {
                UnitID id = (UnitID)v[i * 2];
                sd.allocatedUnitID = FindCharacterData(id) != null ? id : UnitID.NONE;
                sd.isOpen = v[i * 2 + 1] == 1;
            }
            list.Add(sd);
        }

        // A formation without any hero in an open slot cannot be played (UnitPopup refuses it):
        // a new account, or one saved while the team popup stood empty. The starters stand in the
        // first slots, which open; slots already bought stay open.
        bool anyUnit = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isOpen && list[i].allocatedUnitID != UnitID.NONE) anyUnit = true;
        }
        if (!anyUnit)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].isOpen = list[i].isOpen || i < DataManager.STARTER_OPEN_SLOTS;
                list[i].allocatedUnitID = i < DataManager.starterUnits.Length ? DataManager.starterUnits[i] : UnitID.NONE;
            }
        }
        return list;
    }

    string EncodeSlots()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < slotDataList.Count; i++)
        {
            sb.Append((int)slotDataList[i].allocatedUnitID).Append(',').Append(slotDataList[i].isOpen ? 1 : 0).Append(',');
        }
        return sb.ToString();
    }

    void DecodeCharData(string data)
    {
        List<int> v = ParseInts(data);
        for (int i = 0; i + 1 < v.Count; i += 2)
        {
            CharacterData cd = FindCharacterData((UnitID)v[i]);
            if (cd != null) cd.purchased = v[i + 1] == 1;
        }

        // Starters stay owned (a team needs at least one hero).
        for (int i = 0; i < DataManager.starterUnits.Length; i++)
        {
            CharacterData cd = FindCharacterData(DataManager.starterUnits[i]);
            if (cd != null) cd.purchased = true;
        }
    }

    string EncodeCharData()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < characterDataList.Count; i++)
        {
            sb.Append((int)characterDataList[i].unitID).Append(',').Append(characterDataList[i].purchased ? 1 : 0).Append(',');
        }
        return sb.ToString();
    }

    void DecodeSkillLevels(string data)
    {
        DecodeLevels(data, cd => cd.skillList.Count, (cd, i, level) => cd.skillList[i].level = level);

        for (int c = 0; c < characterDataList.Count; c++)
        {
            List<SkillDataInfo> skills = characterDataList[c].skillList;
            for (int i = 0; i < skills.Count; i++)
            {
                skills[i].UpdateSkillDetailInfo();
            }
        }
    }

    string EncodeSkillLevels()
    {
        return EncodeHeroGroups(cd => cd.skillList.ConvertAll(skill => skill.level));
    }

    void DecodeStatLevels(string data)
    {
        DecodeLevels(data, cd => cd.statLevel.Length, (cd, i, level) => cd.statLevel[i] = level);
    }

    string EncodeStatLevels()
    {
        return EncodeHeroGroups(cd => cd.statLevel);
    }

    /// <summary>
    /// Reads "unitID,level,level,...;" per hero: the i-th level (never below 0) goes to set, for
    /// the first count(hero) levels.
    /// </summary>
    void DecodeLevels(string data, Func<CharacterData, int> count, Action<CharacterData, int, int> set)
    {
        ForEachHeroGroup(data, (cd, v) =>
        {
            for (int i = 1; i < v.Count && i - 1 < count(cd); i++)
            {
                set(cd, i - 1, Mathf.Max(0, v[i]));
            }
        });
    }

    /// <summary>
    /// Hands each "unitID,number,...;" group of a known hero to read, with the group's numbers.
    /// </summary>
    void ForEachHeroGroup(string data, Action<CharacterData, List<int>> read)
    {
        string[] groups = SplitGroups(data);
        for (int g = 0; g < groups.Length; g++)
        {
            List<int> v = ParseInts(groups[g]);
            if (v.Count == 0) continue;
            CharacterData cd = FindCharacterData((UnitID)v[0]);
            if (cd == null) continue;
            read(cd, v);
        }
    }

    /// <summary>
    /// Writes "unitID,number,...;" for every hero, with the numbers that numbers gives it.
    /// </summary>
    string EncodeHeroGroups(Func<CharacterData, IEnumerable<int>> numbers)
    {
        StringBuilder sb = new StringBuilder();
        for (int c = 0; c < characterDataList.Count; c++)
        {
            CharacterData cd = characterDataList[c];
            sb.Append((int)cd.unitID);
            foreach (int n in numbers(cd))
            {
                sb.Append(',').Append(n);
            }
            sb.Append(';');
        }
        return sb.ToString();
    }

    void DecodeCharInventory(string data)
    {
        ForEachHeroGroup(data, (cd, v) =>
        {
            for (int s = 0; s < cd.itemInfo.Length && 2 + s * 2 < v.Count; s++)
            {
                ItemInfo item = MakeItem(v[1 + s * 2], v[2 + s * 2]);
                cd.itemInfo[s] = item != null ? item : new ItemInfo();
            }
        });
    }

    string EncodeCharInventory()
    {
        return EncodeHeroGroups(cd => ItemNumbers(cd.itemInfo));
    }

    /// <summary>
    /// Id and level of each worn item; an empty slot gives None and 0.
    /// </summary>
    static IEnumerable<int> ItemNumbers(ItemInfo[] items)
    {
        foreach (ItemInfo item in items)
        {
            bool empty = item == null || item.itemID == ItemID.None;
            yield return (int)(empty ? ItemID.None : item.itemID);
            yield return empty ? 0 : item.GetLevel();
        }
    }

    /// <summary>
    /// A catalogue copy of id with its saved number: the stack count for stackable items, the
    /// level otherwise. Null for an empty or unknown id.
    /// </summary>
    static ItemInfo MakeItem(int id, int number)
    {
        if (id == (int)ItemID.None) return null;
        ItemInfo item = Singleton<ItemData>.Instance.GetItem((ItemID)id);
        if (item == null) return null;
        if (item.canStack) item.count = Mathf.Max(1, number);
        else item.level = Mathf.Max(1, number);
        return item;
    }

    static List<ItemInfo> DecodeItems(string data)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        List<int> v = ParseInts(data);
        for (int i = 0; i + 1 < v.Count; i += 2)
        {
            ItemInfo item = MakeItem(v[i], v[i + 1]);
            if (item != null) list.Add(item);
        }
        return list;
    }

    static List<StoreItem> DecodeStoreItems(string data)
    {
        List<StoreItem> list = new List<StoreItem>();
        if (string.IsNullOrEmpty(data) || data == "null") return list;

        JsonData json;
        try
        {
            json = JsonMapper.ToObject(data);
        }
        catch (Exception)
        {
            Debug.Log("StoreItemData is not a JSON list: " + data);
            return list;
        }
        if (!json.IsArray) return list;

        for (int i = 0; i < json.Count; i++)
        {
            JsonData row = json[i];
            StoreItem item = new StoreItem();
            item.itemNo = JsonInt(row, "No");
            item.itemBuffType = (StoreBuffType)JsonInt(row, "ItemBuffType");
            item.finishDate = row.Keys.Contains("FinishDate") ? row["FinishDate"].ToString() : string.Empty;
            list.Add(item);
        }
        return list;
    }

    static int JsonInt(JsonData row, string key)
    {
        if (!row.Keys.Contains(key) || row[key] == null) return 0;
        int v;
        int.TryParse(row[key].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        return v;
    }

    static string EncodeTeam(List<UnitID> team)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < team.Count; i++)
        {
            sb.Append((int)team[i]).Append(',');
        }
        return sb.ToString();
    }

    #endregion

    /// <summary>
    /// Hearts regenerate while the game is closed too: one per DataManager.needRechargeTime since
    /// heartRegenDate, up to the maximum.
    /// </summary>
    void RechargeOfflineHearts()
    {
        int max = Singleton<DataManager>.Instance.GetMaxHeartCount();
        DateTime since;
        if (heart >= max || !Util.TryParseDate(heartRegenDate, out since)) return;

        double seconds = (DateTime.Now - since).TotalSeconds;
        if (seconds <= 0) return;
        int gained = (int)(seconds / DataManager.needRechargeTime);
        if (gained <= 0) return;

        if (heart + gained >= max)
        {
            heart = max;
            heartRegenDate = Util.Now();
        }
        else
        {
            heart += gained;
            heartRegenDate = since.AddSeconds(gained * (double)DataManager.needRechargeTime).ToString(Util.DateFormat, CultureInfo.InvariantCulture);
        }
    }

    #region Saving

    System.Collections.IEnumerator pendingSave;

    /// <summary>
    /// Sends the data to the server at the next frame, so what the caller changes right after
    /// (a hire, a slot or a skill level after its price was spent) goes with it. Several requests
    /// in one frame make one save.
    /// </summary>
    public void SetNeedToSave()
    {
        if (!loadComplete || !IsMine()) return;
        WWWManager www = SingletonMono<WWWManager>.Instance;
        if (pendingSave != null) www.StopCoroutine(pendingSave);
        pendingSave = coSaveNextFrame();
        www.StartCoroutine(pendingSave);
    }

    System.Collections.IEnumerator coSaveNextFrame()
    {
        yield return null;
        SaveNow();
    }

    /// <summary>
    /// Sends the data to the server now, replacing a save still under way.
    /// </summary>
    public void SaveNow()
    {
        if (!loadComplete || !IsMine()) return;
        UpdateData();
        SingletonMono<WWWManager>.Instance.SaveGameData();
    }

    /// <summary>
    /// Sends the data to the server now.
    /// </summary>
    public void ForceSaveToServer()
    {
        if (!loadComplete || !IsMine()) return;
        UpdateData();
        SingletonMono<WWWManager>.Instance.ForceSaveGameData();
    }

    /// <summary>
    /// Resets the assets (gold, jewels, hearts) to zero and saves.
    /// </summary>
    public void ClearAsset()
    {
        gold = 0;
        jewel = 0;
        heart = 0;
        SingletonMono<UIManager>.Instance.UpdateAssetText();
        ForceSaveToServer();
    }

    #endregion

    #region Team and PvP

    /// <summary>
    /// Heroes in open slots, in slot order.
    /// </summary>
    public List<UnitID> GetTeam()
    {
        List<UnitID> team = new List<UnitID>();
        for (int i = 0; i < slotDataList.Count; i++)
        {
            SlotData sd = slotDataList[i];
            if (sd.isOpen && sd.allocatedUnitID != UnitID.NONE) team.Add(sd.allocatedUnitID);
        }
        return team;
    }

    public int GetTeamUnitCount()
    {
        return GetTeam().Count;
    }

    /// <summary>
    /// The first size heroes of the team, as sent into a PvP mode of that size.
    /// </summary>
    List<UnitID> GetPvPTeam(int size)
    {
        List<UnitID> team = GetTeam();
        if (team.Count > size) team.RemoveRange(size, team.Count - size);
        return team;
    }

    /// <summary>
    /// The team this user fights a PvP mode with: the saved team of that mode when there is one,
    /// else the first heroes of the formation.
    /// </summary>
    public List<UnitID> GetPvPTeam(PvPType pvpType)
    {
        string data;
        int size;
        switch (pvpType)
        {
            case PvPType.PVP3: data = PvP3Data; size = 3; break;
            case PvPType.PVP5: data = PvP5Data; size = 5; break;
            default: data = PvP8Data; size = 8; break;
        }

        List<UnitID> team = new List<UnitID>();
        List<int> v = ParseInts(data);
        for (int i = 0; i < v.Count && team.Count < size; i++)
        {
            if (FindCharacterData((UnitID)v[i]) != null) team.Add((UnitID)v[i]);
        }
        if (team.Count == 0) team = GetPvPTeam(size);
        return team;
    }

    int GetTeamBattlePower(List<UnitID> team)
    {
        int power = 0;
        for (int i = 0; i < team.Count; i++)
        {
            CharacterData cd = FindCharacterData(team[i]);
            if (cd != null) power += cd.GetBattlePower();
        }
        return power;
    }

    /// <summary>
    /// Battle power of the heroes in open slots.
    /// </summary>
    public int GetTotalBattlePower()
    {
        return GetTeamBattlePower(GetTeam());
    }

    public int GetTotalWin()
    {
        return winCount;
    }

    public int GetTotalLoose()
    {
        return loseCount;
    }

    /// <summary>
    /// Wins in percent of all matches, 0 before the first match.
    /// </summary>
    public int GetTotalWinRate()
    {
        int total = winCount + loseCount;
        if (total <= 0) return 0;
        return Mathf.RoundToInt(winCount * 100f / total);
    }

    public void SetLastPvPDateNow()
    {
        lastPvPDate = Util.Now();
    }

    int GetPvPRemainSeconds()
    {
        DateTime last;
        if (!Util.TryParseDate(lastPvPDate, out last)) return 0;
        double passed = (DateTime.Now - last).TotalSeconds;
        return Mathf.Max(0, Mathf.CeilToInt((float)(PVP_DELAY_SECONDS - passed)));
    }

    /// <summary>
    /// True once PVP_DELAY_SECONDS have passed since the last PvP search.
    /// </summary>
    public bool CanPvP()
    {
        return GetPvPRemainSeconds() <= 0;
    }

    /// <summary>
    /// Time left until the next PvP search, e.g. "4m 05s".
    /// </summary>
    public string GetPvPRemainTime()
    {
        int remain = GetPvPRemainSeconds();
        return string.Format("{0}{1} {2:00}{3}", remain / 60, Locale.Text("m"), remain % 60, Locale.Text("s"));
    }

    #endregion

    #region Stages, rewards and drops

    public int GetRealMaxClearStage()
    {
        return realMaxClearStage;
    }

    /// <summary>
    /// Stage a restart begins at: the last multiple of 10 the player has cleared up to, at least 1
    /// (chosen).
    /// </summary>
    public int GetRestartStage()
    {
        return Mathf.Max(1, maxClearStage - maxClearStage % 10);
    }

    /// <summary>
    /// The game-over popup counts down to a restart when the player turned auto-restart on.
    /// </summary>
    public bool CanAutoRestart()
    {
        return Singleton<DataManager>.Instance.IsAutoRestart();
    }

    /// <summary>
    /// True on the first start of a new day: the daily roulette is due. The login date is set to
    /// now at once, so it is due once a day.
    /// </summary>
    public bool IsNeedToReward()
    {
        DateTime last;
        bool due = !Util.TryParseDate(lastLoginDate, out last) || last.Date != DateTime.Now.Date;
        if (due) lastLoginDate = Util.Now();
        return due;
    }

    /// <summary>
    /// After the review page was opened: the first time, pays GetJewelForReview jewels, shows them
    /// and saves.
    /// </summary>
    public void CheckReview()
    {
        if (reviewed) return;
        reviewed = true;
        jewel += DataManager.GetJewelForReview();
        SingletonMono<UIManager>.Instance.UpdateAssetText();
        ForceSaveToServer();
    }

    /// <summary>
    /// The free build shows the ad banner.
    /// </summary>
    public bool GetBannerMode()
    {
        return Global.FREE_VERSION;
    }

    public void ExpandInventoryRow()
    {
        expandInventoryRow++;
    }

    public void ExpandRuneInventoryCol()
    {
        expandRuneInventoryCol++;
    }

    /// <summary>
    /// Drop rate of a quality in percent: the server's chance, raised by the runes' item find
    /// ratio and by the MagicItemFind buff. Artifacts come only from boxes.
    /// </summary>
    public float GetDropRate(ItemQuality quality)
    {
        float rate;
        switch (quality)
        {
            case ItemQuality.Rare: rate = DataManager.rareItemChance; break;
            case ItemQuality.Epic: rate = DataManager.epicItemChance; break;
            case ItemQuality.Legend: rate = DataManager.legendItemChange; break;
            default: return 0f;
        }

        float find = 0f;
        for (int i = 0; i < gameRuneInventoryDataList.Count; i++)
        {
            find += gameRuneInventoryDataList[i].GetStatTotal(StatType.Item, IncreaseType.Mul);
        }
        rate *= 1f + find;

        if (GetRemainBuffTime(StoreBuffType.MagicItemFindChance) > 0) rate *= MAGIC_ITEM_FIND_FACTOR;
        return rate;
    }

    public string GetDropRateString(ItemQuality quality)
    {
        return GetDropRate(quality).ToString("0.##", CultureInfo.InvariantCulture);
    }

    #endregion

    #region Store buffs

    /// <summary>
    /// Starts (or lengthens) the buff a store item grants, e.g. GameSpeedUp2Hour = GameSpeedUp for
    /// 2 hours; the server keeps the buff.
    /// </summary>
    public void AddStoreItemBuff(StoreItemType storeItemType)
    {
        StoreBuffType buffType = StoreBuffType.GameSpeedUp;
        TimeSpan length;
        switch (storeItemType)
        {
            case StoreItemType.GameSpeedUp30Min: length = TimeSpan.FromMinutes(30); break;
            case StoreItemType.GameSpeedUp2Hour: length = TimeSpan.FromHours(2); break;
            case StoreItemType.GameSpeedUp4Hour: length = TimeSpan.FromHours(4); break;
            case StoreItemType.GameSpeedUp6Hour: length = TimeSpan.FromHours(6); break;
            case StoreItemType.GameSpeedUp12Hour: length = TimeSpan.FromHours(12); break;
            case StoreItemType.GameSpeedUp24Hour: length = TimeSpan.FromHours(24); break;
            case StoreItemType.GameSpeedUp48Hour: length = TimeSpan.FromHours(48); break;
            case StoreItemType.MagicItemFind30Min: buffType = StoreBuffType.MagicItemFindChance; length = TimeSpan.FromMinutes(30); break;
            case StoreItemType.MagicItemFind2Hour: buffType = StoreBuffType.MagicItemFindChance; length = TimeSpan.FromHours(2); break;
            case StoreItemType.MagicItemFind6Hour: buffType = StoreBuffType.MagicItemFindChance; length = TimeSpan.FromHours(6); break;
            case StoreItemType.MagicItemFind12Hour: buffType = StoreBuffType.MagicItemFindChance; length = TimeSpan.FromHours(12); break;
            case StoreItemType.MagicItemFind24Hour: buffType = StoreBuffType.MagicItemFindChance; length = TimeSpan.FromHours(24); break;
            default: return;
        }

        StoreItem active = null;
        for (int i = 0; i < storeItemList.Count; i++)
        {
            if (storeItemList[i].itemBuffType == buffType && GetRemainSeconds(storeItemList[i]) > 0)
            {
                active = storeItemList[i];
                break;
            }
        }

        if (active != null)
        {
            DateTime finish;
            Util.TryParseDate(active.finishDate, out finish);
            active.finishDate = (finish + length).ToString(Util.DateFormat, CultureInfo.InvariantCulture);
            if (IsMine()) SingletonMono<WWWManager>.Instance.UpdateStoreItem(active);
        }
        else
        {
            StoreItem item = new StoreItem();
            item.itemBuffType = buffType;
            item.finishDate = (DateTime.Now + length).ToString(Util.DateFormat, CultureInfo.InvariantCulture);
            storeItemList.Add(item);
            if (IsMine()) SingletonMono<WWWManager>.Instance.AddStoreItem(item);
        }
    }

    static int GetRemainSeconds(StoreItem item)
    {
        DateTime finish;
        if (!Util.TryParseDate(item.finishDate, out finish)) return 0;
        double remain = (finish - DateTime.Now).TotalSeconds;
        if (remain <= 0) return 0;
        return remain >= int.MaxValue ? int.MaxValue : (int)Math.Ceiling(remain);
    }

    /// <summary>
    /// Seconds left of a buff (0 when none). Expired store items are deleted on the server.
    /// </summary>
    public int GetRemainBuffTime(StoreBuffType buffType)
    {
        int remain = 0;
        for (int i = 0; i < storeItemList.Count; i++)
        {
            StoreItem item = storeItemList[i];
            int left = GetRemainSeconds(item);
            if (left <= 0)
            {
                if (IsMine() && item.itemNo != 0 && !deletingStoreItems.Contains(item))
                {
                    deletingStoreItems.Add(item);
                    SingletonMono<WWWManager>.Instance.DeleteStoreItem(item);
                }
                continue;
            }
            if (item.itemBuffType == buffType && left > remain) remain = left;
        }
        return remain;
    }

    #endregion

    #region Portrait

    /// <summary>
    /// Loads the portrait into the versus screen (the player's or the opponent's side) and sets
    /// loadPortrait when done, whether or not the image arrived.
    /// </summary>
    public void LoadPortrait()
    {
        loadPortrait = false;
        if (string.IsNullOrEmpty(userPortrait))
        {
            if (isAlly) SingletonMono<UIManager>.Instance.allyName.text = userName;
            loadPortrait = true;
            return;
        }

        WWWManager.loadImageEvent += OnLoadImageEvent;
        SingletonMono<WWWManager>.Instance.LoadImage(userPortrait, isAlly);
    }

    void OnLoadImageEvent()
    {
        WWWManager.loadImageEvent -= OnLoadImageEvent;
        loadPortrait = true;
    }

    #endregion
}

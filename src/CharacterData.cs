using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One playable hero of a user: identity and art names, hire state, stat and skill levels,
/// equipped items (itemInfo[EquipmentType - 1]) and the unit currently fighting for it.
/// </summary>
public class CharacterData
{
    public UnitID unitID;
    public UnitType unitType;
    public UnitClass unitClass;
    /// <summary>
    /// Locale key of the hero's name (Duran ... Christine).
    /// </summary>
    public string nameKey;
    public string unitPortrait;
    public string unitIcon1;
    public string unitIcon2;
    public bool purchased;
    /// <summary>
    /// Jewels needed to hire the hero.
    /// </summary>
    public int needAmount;
    /// <summary>
    /// Bonus on the hero's main stat (see GetStatBonus), refreshed whenever items or levels change.
    /// </summary>
    public int bonusAttackPower;
    public Unit allocatedUnit;
    public ItemInfo[] itemInfo;
    public List<SkillDataInfo> skillList;
    /// <summary>
    /// Zero-based upgrade level per StatType value.
    /// </summary>
    public int[] statLevel;
    /// <summary>
    /// The hero's own bonus in percent on its main stat (shown as "Bonus Stat").
    /// </summary>
    public int bonusStatPercent;
    /// <summary>
    /// The user this hero belongs to; its slots and runes count for this hero.
    /// </summary>
    public UserData owner;

    public CharacterData(UserData owner, UnitID unitID, string nameKey, UnitClass unitClass, UnitType unitType, int needAmount, int bonusStatPercent)
    {
        this.owner = owner;
        this.unitID = unitID;
        this.nameKey = nameKey;
        this.unitClass = unitClass;
        this.unitType = unitType;
        this.needAmount = needAmount;
        this.bonusStatPercent = bonusStatPercent;

        // Art names follow the unit id; the sprites themselves are not part of this build.
        unitPortrait = unitID.ToString();
        unitIcon1 = unitID.ToString() + "_icon";
        unitIcon2 = "class_" + unitClass.ToString();

        itemInfo = new ItemInfo[(int)EquipmentType.Trinket]; // a slot for each EquipmentType after None
        for (int i = 0; i < itemInfo.Length; i++)
        {
            itemInfo[i] = new ItemInfo();
        }

        statLevel = new int[Global.MAX_STAT_DATA];

        skillList = new List<SkillDataInfo>();
        List<SkillType> types = SkillManager.GetSkillList(unitClass, unitType);
        for (int i = 0; i < types.Count; i++)
        {
            SkillDataInfo skill = new SkillDataInfo();
            skill.skillType = types[i];
            skill.SetCharData(this);
            skillList.Add(skill);
        }
    }

    #region Names

    public string unitName
    {
        get { return Locale.Text(nameKey); }
    }

    /// <summary>
    /// Class name as shown: Warrior, Mage or Archer.
    /// </summary>
    public string unitClassName
    {
        get
        {
            if (unitClass == UnitClass.Mage) return Locale.Text("Mage");
            if (unitClass == UnitClass.Range) return Locale.Text("Archer");
            return Locale.Text("Warrior");
        }
    }

    /// <summary>
    /// Role name as shown: Dealer, Healer, Tanker or Buffer (every damage type counts as Dealer).
    /// </summary>
    public string unitTypeName
    {
        get
        {
            if (unitType == UnitType.Tanker) return Locale.Text("Tanker");
            if (unitType == UnitType.Healer) return Locale.Text("Healer");
            if (unitType == UnitType.Buffer) return Locale.Text("Buffer");
            return Locale.Text("Dealer");
        }
    }

    #endregion

    #region Slots and items

    /// <summary>
    /// True when the hero stands in an open slot of its owner's formation.
    /// </summary>
    public bool IsAllocatedSlot()
    {
        if (owner == null || owner.slotDataList == null) return false;
        for (int i = 0; i < owner.slotDataList.Count; i++)
        {
            SlotData sd = owner.slotDataList[i];
            if (sd.isOpen && sd.allocatedUnitID == unitID) return true;
        }
        return false;
    }

    /// <summary>
    /// Puts item into the slot of equipmentType and returns what was there before (an empty item,
    /// ItemID.None, when the slot was free).
    /// </summary>
    public ItemInfo SetItem(ItemInfo item, EquipmentType equipmentType)
    {
        int index = (int)equipmentType - 1;
        if (index < 0 || index >= itemInfo.Length) return new ItemInfo();

        ItemInfo previous = itemInfo[index];
        itemInfo[index] = item != null ? item : new ItemInfo();
        RefreshBonus();

        return previous != null ? previous : new ItemInfo();
    }

    #endregion

    #region Stats

    public int GetStatLevel(StatType statType)
    {
        int i = (int)statType;
        if (i < 0 || i >= statLevel.Length) return 0;
        return statLevel[i];
    }

    /// <summary>
    /// The stat the hero's own bonus and the "(+n)" labels apply to: Stamina for Tankers, Spell
    /// Power for mages, Attack otherwise (as UpgradeButton shows it).
    /// </summary>
    public StatType GetMainStatType()
    {
        if (unitType == UnitType.Tanker) return StatType.Vitility;
        if (unitClass == UnitClass.Mage) return StatType.SpellPower;
        return StatType.Attack;
    }

    /// <summary>
    /// The hero's own bonus on its main stat: bonusStatPercent of that stat's value with gear.
    /// Units add it on top of DataManager.GetStatValue (attack, or HP for Tankers).
    /// </summary>
    public int GetStatBonus()
    {
        return Mathf.RoundToInt(DataManager.GetStatValue(GetMainStatType(), this) * bonusStatPercent / 100f);
    }

    public string GetStatBonusText()
    {
        string statName;
        StatType main = GetMainStatType();
        if (main == StatType.Vitility) statName = Locale.Text("Stamina");
        else if (main == StatType.SpellPower) statName = Locale.Text("Spell Power");
        else statName = Locale.Text("Attack");

        return string.Format("{0} +{1}%", statName, bonusStatPercent);
    }

    public void RefreshBonus()
    {
        bonusAttackPower = GetStatBonus();
    }

    /// <summary>
    /// Battle power (a chosen formula): attack (Spell Power for mages) + HP/10 + defence + regen +
    /// the percent stats (evade, critical, cooltime) rounded, plus the hero's own bonus.
    /// </summary>
    public int GetBattlePower()
    {
        int attack = DataManager.GetStatValue(unitClass == UnitClass.Mage ? StatType.SpellPower : StatType.Attack, this);
        int hp = DataManager.GetStatValue(StatType.Vitility, this);
        int def = DataManager.GetStatValue(StatType.Defence, this);
        int regen = DataManager.GetStatValue(StatType.Regen, this);
        float percent = DataManager.GetStatValueFloat(StatType.Evade, this) + DataManager.GetStatValueFloat(StatType.Critical, this) + DataManager.GetStatValueFloat(StatType.Cooltime, this);

        return attack + hp / 10 + def + regen + Mathf.RoundToInt(percent) + GetBonusBattlePower();
    }

    /// <summary>
    /// The part of the battle power that comes from the hero's own bonus (one point per bonus
    /// point, a tenth for a Tanker's HP bonus like HP itself).
    /// </summary>
    public int GetBonusBattlePower()
    {
        return unitType == UnitType.Tanker ? GetStatBonus() / 10 : GetStatBonus();
    }

    public string GetBattlePowerString()
    {
        return string.Format("{0:n0}", GetBattlePower());
    }

    public string GetTotalBattlePowerString()
    {
        return string.Format("{0:n0}", GetBattlePower());
    }

    public string GetBounsBattlePowerString()
    {
        return string.Format("{0:n0}", GetBonusBattlePower());
    }

    #endregion
}

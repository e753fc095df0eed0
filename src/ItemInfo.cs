using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One item: a catalogue template in ItemData or a copy held by a slot. A new ItemInfo is the empty
/// item (ItemID.None, the same value as ItemID.Nothing). Stackable items (materials) count units in
/// count; every other item shows and saves its enchant level in their place.
/// </summary>
public class ItemInfo
{
    /// <summary>
    /// Highest enchant level. Chosen: 20, five levels past the level 15 from which a failed
    /// enchant destroys the item (PopupUpgrade.destroyedLevel).
    /// </summary>
    public const int MAX_LEVEL = 20;

    /// <summary>
    /// Raised by RemoveItem. The slot showing the item (InventoryItemSlot, RuneItemSlot,
    /// CharInventoryItem) listens and empties itself.
    /// </summary>
    public event RemoveItemEventHandler removeItemEvent;

    public ItemID itemID = ItemID.None;
    public ItemType itemType;
    public ItemQuality itemQuality = ItemQuality.Normal;
    public EquipmentType equipmentType = EquipmentType.None;
    public WeaponType weaponType = WeaponType.None;
    public ItemClass itemClass = ItemClass.None;

    public string name = string.Empty;
    public string sprite = string.Empty;
    /// <summary>
    /// Locale key of the description; only the crates set it.
    /// </summary>
    public string tooltip = string.Empty;

    public int level = 1;
    public int count = 1;
    public bool canStack;
    public int maxStackCount = 1;

    /// <summary>
    /// The item a successful synthesis turns this one into; None at the top of a chain.
    /// </summary>
    public ItemID upperItemID = ItemID.None;
    /// <summary>
    /// Enchant material; armour leaves it None and uses Linen (see GetNeedMaterialItemID).
    /// </summary>
    public ItemID upgradeNeedMaterial = ItemID.None;

    public List<StatAddInfo> statList = new List<StatAddInfo>();

    #region stats
    public void AddStat(StatAddInfo info)
    {
        statList.Add(info);
    }

    /// <summary>
    /// Amount one entry gives at an item level. Add: flat points, statValue plus statFactor per
    /// level (a Defence entry of factor 0.5 and value 10 gives 10.5 at level 1, 15 at level 10).
    /// Mul: a ratio of the unit's stat, the base ratio plus a tenth of it per level above 1 (0.2
    /// gives 0.2 at level 1, 0.38 at level 10). The tenth is chosen.
    /// </summary>
    public static float GetStatAmount(StatAddInfo info, int atLevel)
    {
        if (info.increaseType == IncreaseType.Mul)
        {
            return info.statFactor * (1f + 0.1f * (atLevel - 1));
        }

        return info.statValue + info.statFactor * atLevel;
    }

    /// <summary>
    /// Sum of every entry of this stat and kind at the current level: flat points for Add, a ratio
    /// for Mul (0.2 = +20%). Character stat totals add these up over the equipped items and runes.
    /// </summary>
    public float GetStatTotal(StatType statType, IncreaseType increaseType)
    {
        float total = 0f;

        for (int i = 0; i < statList.Count; i++)
        {
            if (statList[i].statType != statType) continue;
            if (statList[i].increaseType != increaseType) continue;

            total += GetStatAmount(statList[i], level);
        }

        return total;
    }

    /// <summary>
    /// Display name of a stat. The reward stats use their own keys, and a rune's Attack also
    /// raises spell power, so runes name it "Attack(SpellPower)".
    /// </summary>
    public static string GetStatName(StatType statType, bool rune = false)
    {
        switch (statType)
        {
            case StatType.Item:
                return Locale.Text("Magic Chance");
            case StatType.Gold:
                return Locale.Text("Gold Increase");
            case StatType.Jewel:
                return Locale.Text("Jewel Increase");
            case StatType.Attack:
                if (rune) return Locale.Text("Attack(SpellPower)");
                return Locale.Text("Attack");
        }

        return Locale.Text(statType.ToString());
    }

    /// <summary>
    /// One tooltip line: "Defence +15" for Add, "Evade +20%" for Mul.
    /// </summary>
    public static string GetStatText(StatType statType, IncreaseType increaseType, float amount, bool rune = false)
    {
        if (increaseType == IncreaseType.Mul)
        {
            return string.Format("{0} +{1:0.##}%", GetStatName(statType, rune), amount * 100f);
        }

        return string.Format("{0} +{1:0.##}", GetStatName(statType, rune), amount);
    }
    #endregion

    #region equip
    /// <summary>
    /// Only equipment can be worn. Weapons follow the unit class (sword: melee, staff: mage, bow:
    /// range) and heavy armour is for melee units only; light and classless pieces fit everyone.
    /// </summary>
    public bool CanEquip(CharacterData characterData)
    {
        if (characterData == null) return false;
        if (itemID == ItemID.None) return false;
        if (itemType != ItemType.Equipment) return false;
        if (equipmentType == EquipmentType.None) return false;

        switch (weaponType)
        {
            case WeaponType.Sword:
                return characterData.unitClass == UnitClass.Melee;
            case WeaponType.Staff:
                return characterData.unitClass == UnitClass.Mage;
            case WeaponType.Bow:
                return characterData.unitClass == UnitClass.Range;
        }

        if (itemClass == ItemClass.Heavy)
        {
            return characterData.unitClass == UnitClass.Melee;
        }

        return true;
    }
    #endregion

    #region count
    /// <summary>
    /// Units in a stack; for any other item its level (the slot badge shows the enchant level). A
    /// used-up item (count 0) gives 0.
    /// </summary>
    public int GetCount()
    {
        if (count <= 0) return 0;

        if (canStack) return count;

        return level;
    }

    public int GetItemCount()
    {
        return GetCount();
    }

    /// <summary>
    /// The number saved as "level" in the inventory data: a stack saves its size there, so a
    /// reload rebuilds the stack (Inventory.Init re-adds count units).
    /// </summary>
    public int GetLevel()
    {
        if (canStack) return count;

        return level;
    }

    public string GetCountText()
    {
        if (canStack)
        {
            return string.Format("{0} {1}", count, Locale.Text("ea"));
        }

        return string.Format("{0} {1}", level, Locale.Text("lv"));
    }

    /// <summary>
    /// True when the stack, with add more units, reaches maxStackCount; the cap is inclusive (a
    /// stack of 19 Wood is full). Items that do not stack are always full.
    /// </summary>
    public bool IsMaxCount(int add = 0)
    {
        if (!canStack) return true;

        return count + add >= maxStackCount;
    }

    public bool CanIncreaseItem(int amount)
    {
        if (!canStack) return false;

        return count + amount <= maxStackCount;
    }

    public void IncreaseItemCount()
    {
        count++;
    }

    /// <summary>
    /// Takes up to amount units and returns how many are still owed. Example: a stack of 3 asked
    /// for 5 drops to 0 and returns 2.
    /// </summary>
    public int Consume(int amount)
    {
        if (amount <= 0) return 0;

        int used = Mathf.Min(count, amount);
        count -= used;

        return amount - used;
    }
    #endregion

    #region upgrade and synthesis
    /// <summary>
    /// The upgrade button opens PopupSelectUpgrade, so it is enabled when either an enchant or a
    /// synthesis is possible.
    /// </summary>
    public bool CanUpgrade()
    {
        return CanEnchant() || CanSynthesize();
    }

    public bool CanEnchant()
    {
        if (itemType != ItemType.Equipment && itemType != ItemType.Rune) return false;

        return level < MAX_LEVEL;
    }

    public bool CanSynthesize()
    {
        return GetUpperItem() != null;
    }

    public void DoUpgrade()
    {
        level++;
    }

    /// <summary>
    /// A fresh copy of the next tier, or null at the top of the chain.
    /// </summary>
    public ItemInfo GetUpperItem()
    {
        if (upperItemID == ItemID.None) return null;

        return Singleton<ItemData>.Instance.GetItem(upperItemID);
    }

    public ItemID GetNeedEssenceItemID()
    {
        return ItemID.Essence1;
    }

    /// <summary>
    /// Chosen: one essence per current level (level 1 needs 1, level 14 needs 14).
    /// </summary>
    public int GetNeedEssenceCount()
    {
        return level;
    }

    /// <summary>
    /// The catalogue names Ore or Wood for weapons, rings, trinkets and shields and Reagent for
    /// runes; armour names none and takes Linen, the one material nothing else uses.
    /// </summary>
    public ItemID GetNeedMaterialItemID()
    {
        if (upgradeNeedMaterial == ItemID.None) return ItemID.Linen1;

        return upgradeNeedMaterial;
    }

    /// <summary>
    /// Chosen: one material per current level, like the essence.
    /// </summary>
    public int GetNeedMeterialCount()
    {
        return level;
    }

    /// <summary>
    /// The stone that adds 2 points of success per unit, in enchant and synthesis alike: Gem.
    /// </summary>
    public ItemID GetNeedStoneItemID()
    {
        return ItemID.Gem;
    }

    public ItemID GetNeedSubstanceItemID()
    {
        return ItemID.Substance1;
    }

    /// <summary>
    /// Chosen: one substance per synthesis.
    /// </summary>
    public int GetNeedSubstanceCount()
    {
        return 1;
    }

    public ItemID GetNeedRegeantItemID()
    {
        return ItemID.Reagent1;
    }

    /// <summary>
    /// Chosen: one reagent per synthesis.
    /// </summary>
    public int GetNeedReagentCount()
    {
        return 1;
    }

    /// <summary>
    /// Chosen: 90 at level 1 (the popup's ceiling), 5 points less per level, never below 10. Level
    /// 15, the first level where a failure destroys the item, has 20.
    /// </summary>
    public float GetBaseUpgradeSuccessPercentage()
    {
        return Mathf.Max(90f - 5f * (level - 1), 10f);
    }

    /// <summary>
    /// Chosen: 40, the base PopupSynthesis uses in its own example.
    /// </summary>
    public float GetBaseSynthesisSuccessPercentage()
    {
        return 40f;
    }

    /// <summary>
    /// Chosen: 2 points per enchant level above 1, as much as one stone; a level 1 item adds 0.
    /// </summary>
    public float GetSynthesisSuccessPercentageByLevel()
    {
        return 2f * (level - 1);
    }
    #endregion

    #region extract and chest
    /// <summary>
    /// Essences from extracting gear or a rune. Chosen: 1 for Normal up to 5 for Artifact, plus
    /// one per enchant level above 1. Other items give none.
    /// </summary>
    public int GetExtractCount()
    {
        if (itemType != ItemType.Equipment && itemType != ItemType.Rune) return 0;

        int extract = 1;
        switch (itemQuality)
        {
            case ItemQuality.Rare:
                extract = 2;
                break;
            case ItemQuality.Epic:
                extract = 3;
                break;
            case ItemQuality.Legend:
                extract = 4;
                break;
            case ItemQuality.Artifact:
                extract = 5;
                break;
        }

        return extract + (level - 1);
    }

    /// <summary>
    /// Chosen: the metal crate (the rare one) holds jewels, the wooden crate gold.
    /// </summary>
    public AssetType GetGainAssetType()
    {
        if (itemID == ItemID.MetalCrate1) return AssetType.Jewel;

        return AssetType.Gold;
    }

    /// <summary>
    /// Chosen: 1000 gold or 100 jewels per crate.
    /// </summary>
    public int GetGainAmount(AssetType assetType)
    {
        if (assetType == AssetType.Gold) return 1000;
        if (assetType == AssetType.Jewel) return 100;

        return 0;
    }
    #endregion

    #region remove and copy
    /// <summary>
    /// Tells the slot showing this item to empty itself.
    /// </summary>
    public void RemoveItem()
    {
        if (removeItemEvent != null) removeItemEvent();
    }

    /// <summary>
    /// Copies every field and the stat entries; the copy has no remove listeners.
    /// </summary>
    public ItemInfo Clone()
    {
        ItemInfo item = (ItemInfo)MemberwiseClone();
        item.removeItemEvent = null;
        item.statList = new List<StatAddInfo>();

        for (int i = 0; i < statList.Count; i++)
        {
            item.statList.Add(statList[i].Clone());
        }

        return item;
    }
    #endregion

    #region text
    public string GetItemName()
    {
        if (string.IsNullOrEmpty(name)) return string.Empty;

        return Locale.Text(name);
    }

    /// <summary>
    /// Lines joined by "\r\n": the stats at the current level, or at the next level when upgraded
    /// is true (the enchant preview). Materials and crates show their description instead.
    /// </summary>
    public string GetTooltip(bool upgraded = false)
    {
        if (itemType == ItemType.Material)
        {
            return Locale.Text("Items upgrading material.");
        }

        if (itemType == ItemType.Consumeable)
        {
            if (string.IsNullOrEmpty(tooltip)) return string.Empty;

            return Locale.Text(tooltip);
        }

        int atLevel = upgraded ? level + 1 : level;
        bool rune = itemType == ItemType.Rune;

        List<string> lines = new List<string>();
        for (int i = 0; i < statList.Count; i++)
        {
            lines.Add(GetStatText(statList[i].statType, statList[i].increaseType, GetStatAmount(statList[i], atLevel), rune));
        }

        return string.Join("\r\n", lines.ToArray());
    }
    #endregion
}

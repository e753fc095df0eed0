/*
 * Builds an in-memory catalog of item templates when the singleton is constructed: tiered
 * equipment, crates, materials and runes. It then hands those templates to the rest of the game
 * through lookups and weighted random rolls. The constructor calls the four Add methods in a fixed
 * order, and every lookup scans the one shared itemList in that insertion order, so the first
 * entry with a given ID is the one found. GetRandomItem first rolls an item type against
 * DataManager thresholds. For equipment and runes it then rolls a quality against the player's
 * drop rates in userData, and finally picks one entry from the filtered list. Most getters return
 * Clone() results, while GetItemLink, GetRandomRareItem and the public two-argument GetItemList
 * return the stored templates themselves. CanDropItem is a separate static gate that decides
 * whether a drop happens at all, based on the current stage from GameManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The catalog is filled in the constructor, so all template data exists as soon as the instance
/// does. No method here removes entries from it.
/// </summary>
public class ItemData : Singleton<ItemData>
{
    /// <summary>
    /// Master list of templates in insertion order: equipment first, then crates, materials and
    /// runes. The filter methods keep this order, and the rune pick in GetRandomItem relies on it,
    /// because index 0 to 9 of a rune quality list lines up with the loop index in AddRuneItem.
    /// Calling an Add method again appends a second copy of each entry rather than replacing it.
    /// </summary>
    private List<ItemInfo> itemList = new List<ItemInfo>();

    /// <summary>
    /// Each call appends to itemList and none reads another's entries. The order only decides where
    /// entries sit in the list and which one a linear lookup meets first.
    /// </summary>
    public ItemData() 
    {
        AddEquipmentItem();
        AddConsumeableItem();
        AddMaterialItem();
        AddRuneItem();
    }

    /// <summary>
    /// Decides whether any drop happens, separately from what the item is. Below stage 15 the
    /// configured DataManager.itemDropChance is ignored and a flat 0.3 is used instead, whether
    /// that is higher or lower than the configured value. From stage 15 onward the configured
    /// chance applies unchanged.
    /// </summary>
    public static bool CanDropItem()
    {
        // Read from a static field on DataManager, unlike the quality drop rates in GetRandomItem,
        // which come from the DataManager instance's userData.
        float chance = DataManager.itemDropChance;

        if(SingletonMono<GameManager>.Instance.GetCurrentStage() < 15)
        {
            chance = 0.3f;
        }

        // Unity's float Random.Range includes both ends, so a chance of 1 always passes and a
        // chance of 0 passes only on a roll of exactly 0.0. Example: at stage 8 a roll of 0.25
        // gives 0.25 <= 0.3, so an item drops, while a roll of 0.31 drops nothing.
        var calc = Random.Range(0.0f, 1.0f);

        if(calc <= chance) return true;
        else return false;
    }

    /// <summary>
    /// Picks uniformly among Rare equipment. With the catalog built here that is fifteen entries:
    /// the Rare tier of each armor, weapon and shield line, plus Trinket1 and RubyRing1. The entry
    /// is returned without Clone(), so the caller holds the same object the catalog stores, as with
    /// GetItemLink.
    /// </summary>
    public ItemInfo GetRandomRareItem()
    {
        var itemList = GetItemList(ItemType.Equipment,ItemQuality.Rare);

        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count - 1.
        return itemList[Random.Range(0,itemList.Count)];
    }

    /// <summary>
    /// Two-stage roll: first an item type, then a choice within that type. plusChance raises the
    /// quality thresholds for equipment and runes only and has no effect on crates or materials.
    /// Every return path goes through Clone() or GetItem, so the caller gets a copy it can change
    /// without touching the catalog.
    /// </summary>
    public ItemInfo GetRandomItem(float plusChance = 0f)
    {
        // The type thresholds are cumulative on one roll. consumeItemChance is checked first, and
        // materialItemChance only covers the range above it. Example with consumeItemChance 0.1
        // and materialItemChance 0.4: a roll of 0.05 gives a crate, 0.25 enters the material/rune
        // branch and 0.7 falls through to equipment. If materialItemChance is not above
        // consumeItemChance, the material branch can never be reached.
        float roll = Random.Range(0.0f, 1.0f);

        // Equipment is the fallback type when the roll clears both thresholds.
        ItemType itemType =  ItemType.Equipment;

        if(roll <= DataManager.consumeItemChance)
        {
            itemType = ItemType.Consumeable;
        }
        else if(roll <= DataManager.materialItemChance)
        {
            // A fresh roll replaces the type roll, so runeItemChance is a share of the material
            // branch only. Example: with runeItemChance 0.2, about one in five material-branch
            // drops becomes a rune and the rest become materials.
            roll = Random.Range(0.0f, 1.0f);
            if(roll <= DataManager.runeItemChance) itemType = ItemType.Rune;    
            else itemType = ItemType.Material;
        }

        // Equipment and runes share the quality roll below. Crates and materials take their own
        // simpler paths further down.
        if(itemType == ItemType.Equipment || itemType == ItemType.Rune)
        {
            // GetDropRate values are scaled by 0.01, so they are read as percentages. plusChance
            // adds only a twentieth of itself (times 0.05) to the Legend and Epic thresholds.
            float legendChance = Singleton<DataManager>.Instance.userData.GetDropRate(ItemQuality.Legend) * 0.01f + plusChance*0.05f;
            float epicChance = Singleton<DataManager>.Instance.userData.GetDropRate(ItemQuality.Epic) * 0.01f + plusChance*0.05f;
            // The Rare threshold takes plusChance in full and is clamped to the range 0 to 100.
            // Because the roll never exceeds 1, any result of 1 or more makes every equipment drop
            // at least Rare.
            float rareChance = Mathf.Clamp(Singleton<DataManager>.Instance.userData.GetDropRate(ItemQuality.Rare) * 0.01f + plusChance, 0, 100);

            // One roll is tested against the three thresholds from best to worst, so they act as
            // cumulative bounds, not separate chances. Example with drop rates Legend 1, Epic 5,
            // Rare 20 and plusChance 0: the thresholds are 0.01, 0.05 and 0.2, so a roll of 0.03
            // gives Epic, 0.15 gives Rare and 0.5 keeps the default. With plusChance 1 they become
            // 0.06, 0.10 and 1.2, so nothing below Rare can come out.
            roll = Random.Range(0.0f, 1.0f);

            // Normal is the floor for equipment. Artifact is never assigned here, so the Artifact
            // weapons in the catalog never come out of this method.
            ItemQuality itemQuality = ItemQuality.Normal;

            // Runes exist only at Rare, Epic and Legend, so a rune roll that misses every
            // threshold falls back to Rare instead of Normal. Otherwise the rune list for Normal
            // would be empty.
            if (itemType == ItemType.Rune)
            {
                itemQuality = ItemQuality.Rare;
            }

            if (roll <= legendChance)
            {
                itemQuality = ItemQuality.Legend;
            }
            else if (roll <= epicChance)
            {
                itemQuality = ItemQuality.Epic;
            }
            else if (roll <= rareChance)
            {
                itemQuality = ItemQuality.Rare;
            }   

            // This public overload returns the stored templates, so the chosen entry is cloned
            // before it leaves the method.
            var itemList = GetItemList(itemType, itemQuality);

            // The rune list holds the ten entries of the chosen quality in the order AddRuneItem
            // created them. idx therefore equals that loop's i and fixes which GetStat type the
            // rune carries first.
            if (itemType == ItemType.Rune)
            {
                int idx = 0;

                // Indexes 7 to 9 (runes whose first stat is Cooltime, Gold or Jewel) share a 3%
                // slice, and indexes 0 to 6 share the other 97%. That gives each of the first
                // seven about 13.9% and each of the last three 1%.
                float chance = Random.Range(0.0f, 1.0f);
                
                if(chance < 0.03f)
                {
                    // The int Random.Range excludes its upper bound, so this yields 7, 8 or 9.
                    idx = Random.Range(7,10);
                }
                else
                {
                    // Yields 0 to 6 inclusive.
                    idx = Random.Range(0,7);    
                }

                return itemList[idx].Clone();
            }
            
            // Uniform pick among all equipment of the rolled quality, every slot and weapon type
            // alike. Rings and trinkets are included because the Ring/Trinket filter of the
            // three-argument overload is not used here.
            return itemList[Random.Range(0, itemList.Count)].Clone();
        }
        else if (itemType == ItemType.Consumeable)
        {
            // Crates split 10% metal and 90% wooden, independent of plusChance and of the drop
            // rates. Example: a roll of 0.07 yields MetalCrate1, while 0.5 yields Crate1.
            float crateRarePer = 0.1f; 
            roll = Random.Range(0.0f, 1.0f);
                
            // GetItem already returns a clone, so no extra Clone() is needed on this path.
            if (roll <= crateRarePer) return GetItem(ItemID.MetalCrate1);
            return GetItem(ItemID.Crate1);
        }
        else
        {
            // Materials are picked by type alone, so their Normal or Rare quality plays no part.
            // With the catalog built here, each of the seven materials has a one-in-seven chance.
            var itemList = GetItemList(ItemType.Material);
            return itemList[Random.Range(0,itemList.Count)].Clone();
        }
    }

    /// <summary>
    /// Filters by type only and keeps catalog order. The returned list is new, but its elements are
    /// the stored templates, which is why callers clone the entry they pick. A type with no entries
    /// gives an empty list.
    /// </summary>
    private List<ItemInfo> GetItemList(ItemType itemType)
    {
        List<ItemInfo> tempList = new List<ItemInfo>();

        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].itemType == itemType)
            {
                tempList.Add(itemList[i]);
            }
        }

        return tempList;
    }

    /// <summary>
    /// Filters on type and quality together. The list is new, but its elements are the live catalog
    /// objects. A caller outside this class that edits one changes what every later GetItem copy of
    /// that ID contains. An unmatched pair returns an empty list, not null.
    /// </summary>
    public List<ItemInfo> GetItemList(ItemType itemType, ItemQuality itemQuality)
    {
        List<ItemInfo> tempList = new List<ItemInfo>();

        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].itemType == itemType && itemList[i].itemQuality == itemQuality)
            {
                tempList.Add(itemList[i]);
            }
        }

        return tempList;
    }

    /// <summary>
    /// Same filter as the two-argument overload, with an extra slot test. Passing
    /// EquipmentType.None means any slot except Ring and Trinket, while any other value keeps only
    /// that exact slot. Example: (Equipment, Rare, None) keeps thirteen of the fifteen Rare
    /// equipment entries, leaving out Trinket1 and RubyRing1, while (Equipment, Rare, Ring) keeps
    /// only RubyRing1.
    /// </summary>
    List<ItemInfo> GetItemList(ItemType itemType, ItemQuality itemQuality, EquipmentType equipmentType)
    {
        List<ItemInfo> tempList = new List<ItemInfo>();

        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].itemType == itemType && itemList[i].itemQuality == itemQuality)
            {
                if(equipmentType == EquipmentType.None)
                {
                    // Rings and trinkets are skipped only in the None case. Asking for Ring or
                    // Trinket explicitly still returns them through the else branch.
                    if(itemList[i].equipmentType == EquipmentType.Ring) continue;
                    if(itemList[i].equipmentType == EquipmentType.Trinket) continue;

                    tempList.Add(itemList[i]);
                }
                else if(itemList[i].equipmentType == equipmentType)
                {
                    tempList.Add(itemList[i]);
                }
            }
        }

        return tempList;
    }

    /// <summary>
    /// Linear scan that returns a Clone() of the first entry with the ID, so if the catalog held
    /// duplicates the earliest one added wins. Returns null when nothing matches, so callers need a
    /// null check. The clone starts with the template's count, which is 1 for every entry built
    /// here.
    /// </summary>
    public ItemInfo GetItem(ItemID itemID)
    {
        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].itemID == itemID) return itemList[i].Clone();
        }

        return null;
    }

    /// <summary>
    /// Same scan as GetItem, but it returns the stored template itself, not a copy. Reading catalog
    /// data such as upperItemID through it costs no allocation. Writing to the result changes the
    /// template, and every later GetItem or random pick of that ID then copies the changed values.
    /// </summary>
    public ItemInfo GetItemLink(ItemID itemID)
    {
        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].itemID == itemID) return itemList[i];
        }

        return null;
    }

    /// <summary>
    /// Builds extractedCount separate Essence1 clones, each with count 1, rather than one stack
    /// holding extractedCount. This method does not merge them into stacks, even though Essence
    /// allows up to 49 per stack. Zero or a negative count gives an empty list. Example: 3 yields
    /// three Essence items of count 1.
    /// </summary>
    public List<ItemInfo> GetMagicExtractedItem(int extractedCount)
    {
        List<ItemInfo> tempList = new List<ItemInfo>();

        for(int i = 0; i < extractedCount; i++)
        {
            // GetItem runs once per iteration, so each entry is its own clone and changing one
            // does not affect the others.
            tempList.Add(GetItem(ItemID.Essence1));
        }

        return tempList;
    }

    /// <summary>
    /// Appends the equipment templates. Each line climbs Normal, Rare, Epic, Legend, with
    /// upperItemID naming the next tier's ID; the top tier sets no upperItemID and keeps ItemInfo's
    /// default. Trinkets and the ruby ring start at Rare, and the three Artifact weapons are
    /// standalone entries that no upperItemID points to. Across this method the number of AddStat
    /// calls follows quality: one at Normal, two at Rare, three at Epic, four at Legend and five at
    /// Artifact.
    /// </summary>
    public void AddEquipmentItem()
    {
        ItemInfo itemInfo;
        
        //shoes
        itemInfo = new ItemInfo();
        // Light Shoes line: Foot slot, Light class. Stats given only a statFactor leave
        // increaseType at StatAddInfo's default. The flat bonuses from the Rare tier up set
        // IncreaseType.Add together with a statValue.
        itemInfo.itemID = ItemID.LightShoes1;
        itemInfo.upperItemID = ItemID.LightShoes2;
        itemInfo.name = "Light Shoes";
        itemInfo.sprite = "Warrior Shoes_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        // A template is part of the catalog only once it is added to itemList. Without this call
        // it would be missing from every lookup and roll.
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightShoes2;
        itemInfo.upperItemID = ItemID.LightShoes3;
        itemInfo.name = "Light Shoes";
        itemInfo.sprite = "Warrior Shoes_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.1f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 5});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightShoes3;
        itemInfo.upperItemID = ItemID.LightShoes4;
        itemInfo.name = "Light Shoes";
        itemInfo.sprite = "Warrior Shoes_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 5});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Top tier of the shoes line. No upperItemID is set, so the shoes upgrade chain ends here.
        itemInfo.itemID = ItemID.LightShoes4;
        itemInfo.name = "Light Shoes";
        itemInfo.sprite = "boot4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 10});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 20});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Regen, statValue = 15});
        itemList.Add(itemInfo); //shoes

        itemInfo = new ItemInfo();
        // Second Foot-slot line, stored with itemClass Heavy. Light Shoes above is the Light-class
        // Foot line.
        itemInfo.itemID = ItemID.LightBoot1;
        itemInfo.upperItemID = ItemID.LightBoot2;
        itemInfo.name = "Light Boot";
        itemInfo.sprite = "Light Boot_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.5f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightBoot2;
        itemInfo.upperItemID = ItemID.LightBoot3;
        itemInfo.name = "Light Boot";
        itemInfo.sprite = "Light Boot_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 0.5f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightBoot3;
        itemInfo.upperItemID = ItemID.LightBoot4;
        itemInfo.name = "Light Boot";
        itemInfo.sprite = "Light Boot_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        // Defence is given twice on this entry: once as a factor with the default increase type
        // and once as a flat Add of 10. AddStat receives these as two separate StatAddInfo
        // objects.
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightBoot4;
        itemInfo.name = "Light Boot";
        itemInfo.sprite = "hboot4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Foot;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1.5f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 20});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Regen, statValue = 15});
        itemList.Add(itemInfo); 

        //Robe, Armor        
        itemInfo = new ItemInfo();
        // Light Robe line: Chest slot, Light class. Its Defence entry sets IncreaseType.Add with
        // both a statFactor and a statValue in one StatAddInfo. From the Rare tier up, Vitility
        // and Evade use IncreaseType.Mul.
        itemInfo.itemID = ItemID.LightRobe1;
        itemInfo.upperItemID = ItemID.LightRobe2;
        itemInfo.name = "Light Robe";
        itemInfo.sprite = "Warrior Robe_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 0.5f, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightRobe2;
        itemInfo.upperItemID = ItemID.LightRobe3;
        itemInfo.name = "Light Robe";
        itemInfo.sprite = "Warrior Robe_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Vitility,statFactor = 0.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 0.5f, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightRobe3;
        itemInfo.upperItemID = ItemID.LightRobe4;
        itemInfo.name = "Light Robe";
        itemInfo.sprite = "Warrior Robe_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Vitility,statFactor = 1.0f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 1.2f, statValue = 10});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade,increaseType = IncreaseType.Mul, statFactor = 0.2f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightRobe4;
        itemInfo.name = "Light Robe";
        itemInfo.sprite = "Mage Robe_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Vitility,statFactor = 1.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 1f, statValue = 20});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade,increaseType = IncreaseType.Mul, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, increaseType = IncreaseType.Add,statValue = 15});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Heavy-class Chest line, alongside the Light-class Light Robe. Its Vitility factor
        // entries set no increaseType, unlike the robe's explicit Mul.
        itemInfo.itemID = ItemID.LightArmor1;
        itemInfo.upperItemID = ItemID.LightArmor2;
        itemInfo.name = "Light Armor";
        itemInfo.sprite = "Light Armor_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 1f, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightArmor2;
        itemInfo.upperItemID = ItemID.LightArmor3;
        itemInfo.name = "Light Armor";
        itemInfo.sprite = "Light Armor_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 1f, statValue = 20});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility,statFactor = 0.5f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightArmor3;
        itemInfo.upperItemID = ItemID.LightArmor4;
        itemInfo.name = "Light Armor";
        itemInfo.sprite = "Light Armor_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 1f, statValue = 20});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility,statFactor = 0.5f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightArmor4;
        itemInfo.name = "Light Armor";
        itemInfo.sprite = "Heavy Armor_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Chest;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        // Legend tier of the Heavy Chest line. It uses the same combined Add entry as the lower
        // tiers, with a larger factor and value.
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, increaseType = IncreaseType.Add, statFactor = 1.5f, statValue = 40});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility,statFactor = 2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 30});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Regen, statValue = 25});
        itemList.Add(itemInfo);

        //Pants 하의
        itemInfo = new ItemInfo();
        // Leg slot, and the only Leg line here, so every Leg drop is a Light Pants tier.
        itemInfo.itemID = ItemID.LightPants1;
        itemInfo.upperItemID = ItemID.LightPants2;
        itemInfo.name = "Light Pants";
        itemInfo.sprite = "Warrior Pants_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Leg;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightPants2;
        itemInfo.upperItemID = ItemID.LightPants3;
        itemInfo.name = "Light Pants";
        itemInfo.sprite = "Warrior Pants_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Leg;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightPants3;
        itemInfo.upperItemID = ItemID.LightPants4;
        itemInfo.name = "Light Pants";
        itemInfo.sprite = "Warrior Pants_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Leg;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 0.5f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightPants4;
        itemInfo.name = "Light Pants";
        itemInfo.sprite = "Mage Pants_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Leg;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        // From Rare upward the pants stats are all factors with the default increase type. Only
        // the Legend tier adds a flat Regen Add of 15.
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Regen, statValue = 15});
        itemList.Add(itemInfo);
        
        //helmet
        itemInfo = new ItemInfo();
        // Light Hat line: Helmet slot, Light class. Light Helmet below fills the same slot with
        // itemClass Heavy.
        itemInfo.itemID = ItemID.LightHat1;
        itemInfo.upperItemID = ItemID.LightHat2;
        itemInfo.name = "Light Hat";
        itemInfo.sprite = "Warrior Hat_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 0.5f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightHat2;
        itemInfo.upperItemID = ItemID.LightHat3;
        itemInfo.name = "Light Hat";
        itemInfo.sprite = "Warrior Hat_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 0.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightHat3;
        itemInfo.upperItemID = ItemID.LightHat4;
        itemInfo.name = "Light Hat";
        itemInfo.sprite = "Warrior Hat_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 0.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 0.3f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightHat4;
        itemInfo.name = "Light Hat";
        itemInfo.sprite = "Mage Hat_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.8f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 0.8f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Heavy-class Helmet line. Its tiers roughly double the hat's Defence factor, 1 against
        // 0.5 at Normal.
        itemInfo.itemID = ItemID.LightHelmet1;
        itemInfo.upperItemID = ItemID.LightHelmet2;
        itemInfo.name = "Light Helmet";
        itemInfo.sprite = "Light Helm_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightHelmet2;
        itemInfo.upperItemID = ItemID.LightHelmet3;
        itemInfo.name = "Light Helmet";
        itemInfo.sprite = "Light Helm_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.5f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightHelmet3;
        itemInfo.upperItemID = ItemID.LightHelmet4;
        itemInfo.name = "Light Helmet";
        itemInfo.sprite = "Light Helm_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 0.3f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightHelmet4;
        itemInfo.name = "Light Helmet";
        itemInfo.sprite = "0041_helmet_64";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Helmet;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Heavy;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 0.8f});
        // The Legend helmet ends its line with a flat Regen Add, where the Legend hat adds flat
        // Vitility instead.
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Regen, statValue = 20});
        itemList.Add(itemInfo);


        //glove
        itemInfo = new ItemInfo();
        // Glove slot with a single Light-class line. Its stats are Haste, Critical and Cooltime
        // factors, with Defence added only at Legend.
        itemInfo.itemID = ItemID.LightGlove1;
        itemInfo.upperItemID = ItemID.LightGlove2;
        itemInfo.name = "Light Glove";
        itemInfo.sprite = "Warrior Glove_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Glove;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.2f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightGlove2;
        itemInfo.upperItemID = ItemID.LightGlove3;
        itemInfo.name = "Light Glove";
        itemInfo.sprite = "Warrior Glove_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Glove;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightGlove3;
        itemInfo.upperItemID = ItemID.LightGlove4;
        itemInfo.name = "Light Glove";
        itemInfo.sprite = "Warrior Glove_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Glove;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.2f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightGlove4;
        itemInfo.name = "Light Glove";
        itemInfo.sprite = "Mage Glove_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Glove;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemList.Add(itemInfo);


        //Belt
        itemInfo = new ItemInfo();
        // Belt slot with a single Light-class line built around a Regen factor. Vitility and
        // Defence join from the Rare and Epic tiers.
        itemInfo.itemID = ItemID.LightBelt1;
        itemInfo.upperItemID = ItemID.LightBelt2;
        itemInfo.name = "Light Belt";
        itemInfo.sprite = "Warrior Belt_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Belt;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightBelt2;
        itemInfo.upperItemID = ItemID.LightBelt3;
        itemInfo.name = "Light Belt";
        itemInfo.sprite = "Warrior Belt_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Belt;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightBelt3;
        itemInfo.upperItemID = ItemID.LightBelt4;
        itemInfo.name = "Light Belt";
        itemInfo.sprite = "Warrior Belt_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Belt;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.4f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 0.3f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.LightBelt4;
        itemInfo.name = "Light Belt";
        itemInfo.sprite = "Light Belt_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Belt;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.Light;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Regen, statFactor = 1.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 0.8f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Vitility, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // The trinket chain runs Trinket1 (Rare) to Trinket3 (Epic) to Trinket2 (Legend), so the
        // ID suffix does not follow tier order. Follow upperItemID, not the number, to find the
        // next tier.
        itemInfo.itemID = ItemID.Trinket1;
        itemInfo.upperItemID = ItemID.Trinket3;
        itemInfo.name = "Noble Seal";
        itemInfo.sprite = "Ornament_00";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Trinket;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        // Trinkets, rings, weapons and shields set an upgradeNeedMaterial: Ore1 or Wood1. The
        // armor, glove and belt entries above leave it at ItemInfo's default.
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 5});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Trinket3;
        itemInfo.upperItemID = ItemID.Trinket2;
        itemInfo.name = "Noble Seal";
        itemInfo.sprite = "Ornament_00";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Trinket;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 8});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Trinket2;
        itemInfo.name = "Honor Seal";
        itemInfo.sprite = "Coin_00";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Trinket;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 20});
        itemList.Add(itemInfo);

        //ring
        itemInfo = new ItemInfo();
        // The ring chain starts at Rare like the trinkets and has no Normal tier. GetRandomItem
        // can give a ring only on a Rare-or-better quality roll, and the three-argument
        // GetItemList leaves rings out unless Ring is asked for.
        itemInfo.itemID = ItemID.RubyRing1;
        itemInfo.upperItemID = ItemID.RubyRing2;
        itemInfo.name = "Ruby Ring";
        itemInfo.sprite = "Ruby Ring_00";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Ring;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 5});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.RubyRing2;
        itemInfo.upperItemID = ItemID.RubyRing3;
        itemInfo.name = "Ruby Ring";
        itemInfo.sprite = "Ruby Ring_02";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Ring;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 8});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.RubyRing3;
        itemInfo.name = "Ruby Ring";
        itemInfo.sprite = "Ruby Ring_01";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Ring;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 20});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemList.Add(itemInfo);

        //sword
        itemInfo = new ItemInfo();
        // Sword line: Weapon slot with WeaponType.Sword, upgraded with Ore1. The Normal tier gives
        // a flat +10 Attack; higher tiers switch to an Attack factor plus flat bonuses.
        itemInfo.itemID = ItemID.Sword1;
        itemInfo.upperItemID = ItemID.Sword2;
        itemInfo.name = "Long Sword";
        itemInfo.sprite = "Sword1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Sword;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Sword2;
        itemInfo.upperItemID = ItemID.Sword3;
        itemInfo.name = "Long Sword";
        itemInfo.sprite = "Sword2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Sword;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Sword3;
        itemInfo.upperItemID = ItemID.Sword4;
        itemInfo.name = "Long Sword";
        itemInfo.sprite = "Heavy Sword2_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Sword;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Sword4;
        itemInfo.name = "Sword of Knight";
        itemInfo.sprite = "metal sword";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Sword;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 30});
        // The Legend sword is the first sword tier with an explicit Mul entry, here for Haste.
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Haste, statFactor = 0.2f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Artifact sword. No tier points to it through upperItemID and it sets none itself.
        // GetRandomItem never rolls Artifact quality, so here it is reachable only by ID through
        // GetItem or GetItemLink.
        itemInfo.itemID = ItemID.Sword5;
        itemInfo.name = "Greatsword of Chaos";
        itemInfo.sprite = "sword5";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Artifact;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Sword;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Ore1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 2.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 70});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Vitility, statFactor = 1.5f});
        itemList.Add(itemInfo);

        //wand
        itemInfo = new ItemInfo();
        // Wand line: Weapon slot with WeaponType.Staff, scaling SpellPower instead of Attack and
        // upgraded with Wood1.
        itemInfo.itemID = ItemID.Wand1;
        itemInfo.upperItemID = ItemID.Wand2;
        itemInfo.name = "Wooden Wand";
        itemInfo.sprite = "Wand1_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Staff;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.SpellPower, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Wand2;
        itemInfo.upperItemID = ItemID.Wand3;
        itemInfo.name = "Wooden Wand";
        itemInfo.sprite = "Wand1_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Staff;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.SpellPower, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Wand3;
        itemInfo.upperItemID = ItemID.Wand4;
        itemInfo.name = "Wooden Wand";
        itemInfo.sprite = "Wand1_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Staff;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.SpellPower, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.SpellPower, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Wand4;
        itemInfo.name = "Staff of Chaos";
        itemInfo.sprite = "Wand1_3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Staff;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.SpellPower, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.SpellPower, statValue = 30});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Artifact staff, standalone like Sword5. It adds a Mul Critical factor that none of the
        // lower staff tiers have.
        itemInfo.itemID = ItemID.Wand5;
        itemInfo.name = "Staff of King";
        itemInfo.sprite = "Wand2_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Artifact;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Staff;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.SpellPower, statFactor = 2.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Cooltime, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.SpellPower, statValue = 70});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Critical, statFactor = 0.2f});
        itemList.Add(itemInfo);

        //bow    
        itemInfo = new ItemInfo();
        // Bow line: Attack-based like the sword line but paired with Haste, and upgraded with
        // Wood1 rather than Ore1.
        itemInfo.itemID = ItemID.Bow1;
        itemInfo.upperItemID = ItemID.Bow2;
        itemInfo.name = "Wooden Bow";
        itemInfo.sprite = "crossbow_64";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Bow;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 10});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Bow2;
        itemInfo.upperItemID = ItemID.Bow3;
        itemInfo.name = "Wooden Bow";
        itemInfo.sprite = "bow2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Bow;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Bow3;
        itemInfo.upperItemID = ItemID.Bow4;
        itemInfo.name = "Wooden Bow";
        itemInfo.sprite = "bow3";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Bow;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 20});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Bow4;
        itemInfo.name = "Bow of Slaughter";
        itemInfo.sprite = "bow4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Bow;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.2f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 30});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Artifact bow, standalone like the other Artifact weapons. Its fifth stat is a Mul Evade
        // factor.
        itemInfo.itemID = ItemID.Bow5;
        itemInfo.name = "Longbow of Ancient";
        itemInfo.sprite = "bow5";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Artifact;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Weapon;
        itemInfo.weaponType = WeaponType.Bow;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Attack, statFactor = 2.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Haste, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Critical, statFactor = 0.3f});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Attack, statValue = 70});
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Mul, statType = StatType.Evade, statFactor = 0.2f});
        itemList.Add(itemInfo);

        //shield
        itemInfo = new ItemInfo();
        // Shield has its own EquipmentType, distinct from Weapon, with ItemClass.None like the
        // weapons and Wood1 as upgrade material.
        itemInfo.itemID = ItemID.Shield1;
        itemInfo.upperItemID = ItemID.Shield2;
        itemInfo.name = "Wooden Shield";
        itemInfo.sprite = "Shield2_4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Shield;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Shield2;
        itemInfo.upperItemID = ItemID.Shield3;
        itemInfo.name = "Wooden Shield";
        itemInfo.sprite = "Shield2_2";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Shield;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 2f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.1f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Shield3;
        itemInfo.upperItemID = ItemID.Shield4;
        itemInfo.name = "Wooden Shield";
        itemInfo.sprite = "Shield2_1";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Epic;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Shield;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 0.5f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.2f});
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Shield4;
        itemInfo.name = "Shield Wall";
        itemInfo.sprite = "sheld4";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Legend;
        itemInfo.itemType = ItemType.Equipment;
        itemInfo.equipmentType = EquipmentType.Shield;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemInfo.upgradeNeedMaterial = ItemID.Wood1;
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Defence, statFactor = 3f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Vitility, statFactor = 1f});
        itemInfo.AddStat(new StatAddInfo{statType = StatType.Evade, statFactor = 0.3f});
        // The flat +60 Defence is the largest flat Defence bonus in this method, above the Legend
        // armor's 40.
        itemInfo.AddStat(new StatAddInfo{increaseType = IncreaseType.Add, statType = StatType.Defence, statValue = 60});
        itemList.Add(itemInfo);
    }

    /// <summary>
    /// Appends seven stackable Material templates, each starting at count 1. maxStackCount is 19
    /// for all of them except Essence, which has 49. Their quality is Normal or Rare, but
    /// GetRandomItem picks materials by type only, so quality does not weight their drop chance.
    /// </summary>
    public void AddMaterialItem()
    {
        ItemInfo itemInfo;

        itemInfo = new ItemInfo();
        // Wood1 is the upgradeNeedMaterial for staffs, bows and shields. Ore1 below serves swords,
        // trinkets and rings.
        itemInfo.itemID = ItemID.Wood1;
        itemInfo.name = "Wood";
        itemInfo.sprite = "Wood_00";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = true;
        itemInfo.maxStackCount = 19;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Linen1;
        itemInfo.name = "Linen";
        itemInfo.sprite = "Linen_03";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = true;
        itemInfo.maxStackCount = 19;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Ore1;
        itemInfo.name = "Bronze Ore";
        itemInfo.sprite = "0021_ore_64";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = true;
        itemInfo.maxStackCount = 19;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Essence1 is the item GetMagicExtractedItem hands out, one clone per extracted count. Its
        // stack limit of 49 is the highest in the catalog.
        itemInfo.itemID = ItemID.Essence1;
        itemInfo.name = "Essence";
        itemInfo.sprite = "Essence_00";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = true;
        itemInfo.maxStackCount = 49;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Gem is one of three Rare materials. That quality has no effect on how often
        // GetRandomItem picks it.
        itemInfo.itemID = ItemID.Gem;
        itemInfo.name = "Gem";
        itemInfo.sprite = "gem_64";
        itemInfo.level = 1;
        itemInfo.count = 1;

        itemInfo.canStack = true;
        itemInfo.maxStackCount = 19;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        // Reagent1 is the upgradeNeedMaterial of every rune built in AddRuneItem.
        itemInfo.itemID = ItemID.Reagent1;
        itemInfo.name = "Reagent";
        itemInfo.sprite = "magical_reagent_1_64";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = true;
        itemInfo.maxStackCount = 19;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Substance1;
        itemInfo.name = "Substance";
        itemInfo.sprite = "magical_substance_2_64";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = true;
        itemInfo.maxStackCount = 19;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Material;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);
    }

    /// <summary>
    /// Appends the two crate templates that GetRandomItem's consumable branch fetches by ID. Unlike
    /// the materials, crates are not stackable, so each crate drop stays a separate item. Both
    /// carry the same tooltip text and differ in quality, Normal and Rare.
    /// </summary>
    public void AddConsumeableItem()
    {
        ItemInfo itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.Crate1;
        itemInfo.name = "Wooden Create";
        itemInfo.sprite = "0025_crate_64";
        itemInfo.tooltip = "It contains the treasure.";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Normal;
        itemInfo.itemType = ItemType.Consumeable;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);

        itemInfo = new ItemInfo();
        itemInfo.itemID = ItemID.MetalCrate1;
        itemInfo.name = "Metal Create";
        itemInfo.sprite = "Metal Case_01";
        itemInfo.tooltip = "It contains the treasure.";
        itemInfo.level = 1;
        itemInfo.count = 1;
        itemInfo.canStack = false;
        itemInfo.itemQuality = ItemQuality.Rare;
        itemInfo.itemType = ItemType.Consumeable;
        itemInfo.equipmentType = EquipmentType.None;
        itemInfo.weaponType = WeaponType.None;
        itemInfo.itemClass = ItemClass.None;
        itemList.Add(itemInfo);
    }

    /// <summary>
    /// Appends thirty runes in three loops of ten: Rare IDs 2000 to 2009, Epic 2050 to 2059 and
    /// Legend 2100 to 2109. Rare rune i upgrades to Epic 2050+i and then to Legend 2100+i, keeping
    /// the same first stat. Each tier adds one more consecutive GetStat type. All runes use
    /// Reagent1 to upgrade and none stack.
    /// </summary>
    public void AddRuneItem()
    {
        ItemInfo itemInfo;

        for(int i = 0; i < 10; i++)
        {   
            itemInfo = new ItemInfo();
            // Casting the int keeps its numeric value, so GetItem((ItemID)2003) finds the Rare
            // rune built at i = 3.
            itemInfo.itemID = (ItemID)(2000+i);
            itemInfo.name = "Rune";
            itemInfo.sprite = "Ruin Stone_02";
            itemInfo.level = 1;
            itemInfo.count = 1;
            itemInfo.canStack = false;
            itemInfo.itemQuality = ItemQuality.Rare;
            itemInfo.itemType = ItemType.Rune;
            itemInfo.equipmentType = EquipmentType.None;
            itemInfo.weaponType = WeaponType.None;
            itemInfo.itemClass = ItemClass.None;
            // Points to the Epic rune with the same i, which the next loop creates. The link is
            // only an ID, so the target need not exist yet.
            itemInfo.upperItemID = (ItemID)(2050+i);
            itemInfo.upgradeNeedMaterial = ItemID.Reagent1;
            // One stat at Rare. Example: i = 4 gives Critical with factor 0.02.
            itemInfo.AddStat(GetStat(i));
            itemList.Add(itemInfo);
        }
        
        for(int i = 0; i < 10; i++)
        {
            itemInfo = new ItemInfo();
            itemInfo.itemID = (ItemID)(2050+i);
            itemInfo.name = "Rune";
            itemInfo.sprite = "Ruin Stone_03";
            itemInfo.level = 1;
            itemInfo.count = 1;
            itemInfo.canStack = false;
            itemInfo.itemQuality = ItemQuality.Epic;
            itemInfo.itemType = ItemType.Rune;
            itemInfo.equipmentType = EquipmentType.None;
            itemInfo.weaponType = WeaponType.None;
            itemInfo.itemClass = ItemClass.None;
            itemInfo.upperItemID = (ItemID)(2100+i);
            itemInfo.upgradeNeedMaterial = ItemID.Reagent1;
            itemInfo.AddStat(GetStat(i));
            // Epic adds the next type in GetStat's table. Example: i = 7 gives Cooltime 0.02 and
            // Gold 0.05.
            itemInfo.AddStat(GetStat(i+1));
            itemList.Add(itemInfo);
        }

        for(int i = 0; i < 10; i++)
        {
            itemInfo = new ItemInfo();
            // Legend runes set no upperItemID, so each rune chain ends at this tier.
            itemInfo.itemID = (ItemID)(2100+i);
            itemInfo.name = "Rune";
            itemInfo.sprite = "Ruin Stone_01";
            itemInfo.level = 1;
            itemInfo.count = 1;
            itemInfo.canStack = false;
            itemInfo.itemQuality = ItemQuality.Legend;
            itemInfo.itemType = ItemType.Rune;
            itemInfo.equipmentType = EquipmentType.None;
            itemInfo.weaponType = WeaponType.None;
            itemInfo.itemClass = ItemClass.None;
            itemInfo.upgradeNeedMaterial = ItemID.Reagent1;
            itemInfo.AddStat(GetStat(i));
            itemInfo.AddStat(GetStat(i+1));
            // Legend adds a third stat. At i = 9 the indexes 9, 10 and 11 give Jewel, Item and,
            // after the modulo wraps, Attack.
            itemInfo.AddStat(GetStat(i+2));
            itemList.Add(itemInfo);
        }
    }

    /// <summary>
    /// Maps an index to one multiplicative stat bonus. The index wraps modulo the eleven-entry
    /// table, so i = 11 gives the same Attack bonus as i = 0. A negative index would make the
    /// modulo negative and the array access throw; AddRuneItem passes only 0 to 11.
    /// </summary>
    private StatAddInfo GetStat(int i)
    {
        StatAddInfo addInfo = new StatAddInfo();

        // A value with no case in the switch keeps StatAddInfo's default statFactor.
        StatType[] types = new StatType[] {StatType.Attack, StatType.Vitility, StatType.Defence, StatType.Evade, StatType.Critical, StatType.Regen, StatType.Haste, StatType.Cooltime, StatType.Gold, StatType.Jewel, StatType.Item};

        // Example: i = 12 gives 12 % 11 = 1, which is Vitility.
        StatType type = types[i%types.Length];

        // Every rune stat is Mul whatever its type; only statFactor varies between types.
        addInfo.increaseType = IncreaseType.Mul;
        addInfo.statType = type;

        switch(type)
        {
            // Attack, Vitility, Defence and Regen get factor 1.
            case StatType.Attack:
            addInfo.statFactor = 1f;
            break;

            case StatType.Vitility:
            addInfo.statFactor = 1f;
            break;

            case StatType.Defence:
            addInfo.statFactor = 1f;
            break;

            case StatType.Regen:
            addInfo.statFactor = 1f;
            break;

            // Evade, Critical, Haste and Cooltime get the much smaller factor 0.02.
            case StatType.Evade:
            addInfo.statFactor = 0.02f;
            break;

            case StatType.Critical:
            addInfo.statFactor = 0.02f;
            break;

            case StatType.Haste:
            addInfo.statFactor = 0.02f;
            break;

            case StatType.Cooltime:
            addInfo.statFactor = 0.02f;
            break;

            // Gold, Jewel and Item get 0.05.
            case StatType.Gold:
            addInfo.statFactor = 0.05f;
            break;

            case StatType.Jewel:
            addInfo.statFactor = 0.05f;
            break;

            case StatType.Item:
            addInfo.statFactor = 0.05f;
            break;
        }

        // A new StatAddInfo is built on each call, so no two runes share a stat object.
        return addInfo;
    }
}

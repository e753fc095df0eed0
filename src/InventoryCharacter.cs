/*
 * Shows one character's page in the character popup: portrait, name, a stat sheet and one
 * equipment slot per child of slotContainer. SetCharacterData must run first, because every other
 * method reads characterData and the slots that it wires up. Equipping and unequipping go through
 * SetItem and SetEmpty. Each writes to CharacterData, updates the slot view and then rebuilds the
 * stat sheet. The selection and suitability methods only toggle slot highlights; SetUnselectItems
 * and SelectSuitableItem do nothing while PopupCharacter is closed.
 */
using UnityEngine;

public class InventoryCharacter : MonoBehaviour
{
    /// <summary>
    /// Set only by SetCharacterData and null until then; SelectSuitableItem is the only method here
    /// that checks for null.
    /// </summary>
    CharacterData characterData;

    public UISprite portrait;

    public UILabel name;

    public UILabel infoTitle;

    public UILabel infoValue;

    public UILabel battlePowerTitle;

    public UILabel battlePowerValue;

    public GameObject slotContainer;

    /// <summary>
    /// The slot most recently equipped or highlighted. SetUnselectItems clears it only while
    /// PopupCharacter is open.
    /// </summary>
    public CharInventoryItem selectedItem = null;

    /// <summary>
    /// Stored by SetCharacterData and handed to every slot in SetInventoryItem.
    /// </summary>
    bool justView = false;

    public CharacterData GetCharacterData()
    {
        return characterData;
    }

    /// <summary>
    /// Both fields are stored before UpdateStatInfo and SetInventoryItem run, because both read
    /// them. Calling this again on the same object rebinds every slot to the new data.
    /// </summary>
    public void SetCharacterData(CharacterData data, bool justView = false)
    {
        this.characterData = data;
        this.justView = justView;
        portrait.spriteName = data.unitPortrait;

        name.text = data.unitName;
        UpdateStatInfo();
        SetInventoryItem();
    }

    /// <summary>
    /// Builds two parallel multi-line labels, titles in infoTitle and values in infoValue, so row n
    /// of one must line up with row n of the other. Haste shows one decimal and "s". Evade and
    /// critical show "%". Cooldown shows a leading minus, so cooltime 10 reads "-10.0%". Resist is
    /// fixed at 0 and always reads "0.0%".
    /// </summary>
    public void UpdateStatInfo()
    {
        battlePowerValue.text = characterData.GetBattlePowerString();
      
        int atkStat = DataManager.GetStatValue(StatType.Attack, characterData);
        int hpStat = DataManager.GetStatValue(StatType.Vitility, characterData);
        int defStat = DataManager.GetStatValue(StatType.Defence, characterData);
        int regenStat = DataManager.GetStatValue(StatType.Regen, characterData);
        float hasteStat = DataManager.GetStatValueFloat(StatType.Haste, characterData);
        float evadeStat = DataManager.GetStatValueFloat(StatType.Evade, characterData);
        float chStat = DataManager.GetStatValueFloat(StatType.Critical, characterData);
        float cooltimeStat = DataManager.GetStatValueFloat(StatType.Cooltime, characterData);
        float resistStat = 0;
        int bStat = characterData.bonusAttackPower;

        // While PopupUserInfo is showing, both unit types get the same nine rows, with no bonus
        // line and line spacing 5.
        if (SingletonMono<PopupUserInfo>.Instance.isShow)
        {
            if (characterData.unitType == UnitType.Tanker)
            {
                infoTitle.text =        string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}\r\n{7}\r\n{8}", "Atk", "HP", "DEF", "Haste", "Evade", "Cri", "Regen", "Cool", "Resist");
                infoValue.text = string.Format("{0}\r\n{1}\r\n{2}\r\n{3:F1}s\r\n{4:F1}%\r\n{5:F1}%\r\n{6}\r\n-{7:F1}%\r\n{8:F1}%", atkStat, hpStat, defStat, hasteStat, evadeStat, chStat, regenStat, cooltimeStat, resistStat);
            }
            else
            {
                infoTitle.text =        string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}\r\n{7}\r\n{8}", "Atk", "HP", "DEF", "Haste", "Evade", "Cri", "Regen", "Cool", "Resist");
                infoValue.text = string.Format("{0}\r\n{1}\r\n{2}\r\n{3:F1}s\r\n{4:F1}%\r\n{5:F1}%\r\n{6}\r\n-{7:F1}%\r\n{8:F1}%", atkStat, hpStat, defStat, hasteStat, evadeStat, chStat, regenStat, cooltimeStat, resistStat);
            }
            infoTitle.spacingY = 5;
            infoValue.spacingY = 5;
        }
        else
        {
            // Otherwise a "(+bonus)" value row is added, matched by an empty title row ({9} is "")
            // so the columns stay aligned. For a Tanker the row comes after HP, and for other
            // types after Atk. A Tanker with bonusAttackPower 12 gets values that begin atk, hp,
            // "(+12)", def.
            if (characterData.unitType == UnitType.Tanker)
            {
                infoTitle.text = string.Format("{0}\r\n{1}\r\n\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}\r\n{7}\r\n{8}\r\n{9}", "Atk", "HP", "DEF", "Haste", "Evade", "Cri", "Regen", "Cool", "Resist", "");
                infoValue.text = string.Format("{0}\r\n{1}\r\n(+{9})\r\n{2}\r\n{3:F1}s\r\n{4:F1}%\r\n{5:F1}%\r\n{6}\r\n-{7:F1}%\r\n{8:F1}%", atkStat, hpStat, defStat, hasteStat, evadeStat, chStat, regenStat, cooltimeStat, resistStat, bStat);
            }
            else
            {
                infoTitle.text = string.Format("{0}\r\n\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}\r\n{7}\r\n{8}\r\n{9}", "Atk", "HP", "DEF", "Haste", "Evade", "Cri", "Regen", "Cool", "Resist", "");
                infoValue.text = string.Format("{0}\r\n(+{9})\r\n{1}\r\n{2}\r\n{3:F1}s\r\n{4:F1}%\r\n{5:F1}%\r\n{6}\r\n-{7:F1}%\r\n{8:F1}%", atkStat, hpStat, defStat, hasteStat, evadeStat, chStat, regenStat, cooltimeStat, resistStat, bStat);
            }
            infoTitle.spacingY = 3;
            infoValue.spacingY = 3;
        }
    }

    /// <summary>
    /// Slot child i is bound to EquipmentType i + 1 and to characterData.itemInfo[i]. The children
    /// must therefore follow the enum order starting at value 1, and itemInfo needs an entry for
    /// every child or the index throws.
    /// </summary>
    private void SetInventoryItem()
    {
        for (int i = 0; i < slotContainer.transform.childCount; i++)
        {
            GameObject childGameObject = slotContainer.transform.GetChild(i).gameObject;
            CharInventoryItem item = childGameObject.GetComponent<CharInventoryItem>();
            item.SetParent(this, (EquipmentType)(i + 1));
            item.SetItem(characterData.itemInfo[i], justView);
        }
    }

    //아이템 박스에서 아이템 선택했을때 처음 호출
    public ItemInfo SetItem(ItemInfo item)
    {

        // Whatever CharacterData.SetItem returns is passed straight back to the caller.
        ItemInfo destItemInfo = characterData.SetItem(item, item.equipmentType);
        // Slots are looked up by name: "CharInventory" plus the enum name of the item's equipment
        // type, so each slot child must be named to match.
        CharInventoryItem charItem = slotContainer.transform.Find("CharInventory" + item.equipmentType).gameObject.GetComponent<CharInventoryItem>();
        charItem.SetItem(item);
        selectedItem = charItem;

        // Stats are rebuilt after the slot changes, so they include the newly equipped item.
        UpdateStatInfo();

        return destItemInfo;
    }

    public void SetEmpty(CharInventoryItem item)
    {
        // A fresh ItemInfo replaces the removed item, both in CharacterData and in the slot view.
        // The equipment type is read from the slot's current item before that item is replaced.
        ItemInfo itemInfo = new ItemInfo();

        characterData.SetItem(itemInfo, item.GetItem().equipmentType);
        item.SetItem(itemInfo);
        // Both the item and rune inventories then refresh their suitable markers, and the stats
        // are rebuilt.
        SingletonMono<Inventory>.Instance.SetSuitableItems();
        SingletonMono<RuneInventory>.Instance.SetSuitableItems();

        UpdateStatInfo();
    }

    /// <summary>
    /// Every highlight is cleared first, so at most one slot stays selected. An item with
    /// ItemID.None only clears.
    /// </summary>
    public void SelectItem(ItemInfo item)
    {
        SetUnselectItems();

        if (item.itemID != ItemID.None)
        {
            CharInventoryItem charItem = slotContainer.transform.Find("CharInventory" + item.equipmentType).gameObject.GetComponent<CharInventoryItem>();
            charItem.SetSelect(true);
            selectedItem = charItem;
        }
    }

    /// <summary>
    /// Returns early while PopupCharacter is closed, which leaves selectedItem unchanged. The loop
    /// expects slotContainer to have at least ten children, because GetChild throws for a missing
    /// index.
    /// </summary>
    public void SetUnselectItems()
    {
        if (!SingletonMono<PopupCharacter>.Instance.IsOpen()) return;

        this.selectedItem = null;

        for (int i = 0; i < 10; i++)
        {
            GameObject childGameObject = slotContainer.transform.GetChild(i).gameObject;
            CharInventoryItem charItem = childGameObject.GetComponent<CharInventoryItem>();
            charItem.SetSelect(false);
        }
    }

    /// <summary>
    /// Dims all ten slots; SelectSuitableItem calls this before lighting a single slot.
    /// </summary>
    public void SetUnsuitableItems()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject childGameObject = slotContainer.transform.GetChild(i).gameObject;
            CharInventoryItem charItem = childGameObject.GetComponent<CharInventoryItem>();
            charItem.SetSuitable(false);
        }
    }

    /// <summary>
    /// Reverse of SetUnsuitableItems: all ten slots are marked suitable.
    /// </summary>
    public void SetSuitableItems()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject childGameObject = slotContainer.transform.GetChild(i).gameObject;
            CharInventoryItem charItem = childGameObject.GetComponent<CharInventoryItem>();
            charItem.SetSuitable(true);
        }
    }

    /// <summary>
    /// Returns early for a null item, missing character data or a closed PopupCharacter. Otherwise
    /// it dims and unselects every slot, then lights only the slot named for the item's equipment
    /// type, and only if item.CanEquip accepts this character. An item with EquipmentType.None
    /// leaves every slot dimmed.
    /// </summary>
    public void SelectSuitableItem(ItemInfo item)
    {
        if (item == null) return;
        if (this.characterData == null) return;
        if (!SingletonMono<PopupCharacter>.Instance.IsOpen()) return;

        SetUnsuitableItems();
        SetUnselectItems();

        if (item.equipmentType == EquipmentType.None)
        {
            return;
        }

        if (item.CanEquip(characterData))
        {

            CharInventoryItem charItem = slotContainer.transform.Find("CharInventory" + item.equipmentType).gameObject.GetComponent<CharInventoryItem>();
            if (charItem == null)
            {
                return;
            }
            charItem.SetSuitable(true);
        }
    }
}

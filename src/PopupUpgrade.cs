/*
 * Runs an enchant popup that raises an item one level with a random chance, spending essence,
 * material and a chosen number of stones. Open resets the stone picker, and SetInfo caches owned
 * and needed counts from Inventory and ItemData and fills the labels. The add and sub handlers
 * change stoneAmount and recompute the clamped chance. OnClickUpgrade either closes with confirm
 * true, raising the static confirmPopupEvent, or prices the shortfall and opens the purchase
 * popup. At or above destroyedLevel it first asks for an extra confirmation, and ExecuteUpgrade
 * then deletes the item if the roll fails.
 */
using System.Collections.Generic;
using UnityEngine;


public class PopupUpgrade : SingletonMono<PopupUpgrade>
{
    public UILabel content;
    public UISprite itemIcon;
    public UILabel itemName;
    public UILabel itemLevel;
    public UILabel itemValue;
    public UILabel upgradeLevel;
    public UILabel upgradeValue;
    public UISprite itemIcon2;
    public UILabel itemName2;
    public UISprite essenceIcon;
    public UILabel essenceName;
    public UISprite meterialIcon;
    public UILabel meterialName;
    public UISprite stoneIcon;
    public UILabel stoneName;
    public UILabel stoneAmountContent;
    public UILabel changeName;
    public UILabel changePercentage;
    public UILabel upgradeTitle;
    public UIButton addButton;
    public UIButton subButton;
    public UIButton closeButton;

    public int stoneAmount;

    private ItemInfo itemInfo;

    private float basePercentage;
    public float currentPercentage;
    private float percentagePerStone = 2.0f;
    private float MAX_UPGRADE_PERCENTAGE = 90;
    /// <summary>
    /// From this level up, a failed roll deletes the item and OnClickUpgrade asks for extra
    /// confirmation. For example, a level 15 item is at risk and a level 14 item is not.
    /// </summary>
    private int destroyedLevel = 15;

    /// <summary>
    /// Owned and needed counts cached by SetInfo; HasEnoughItem and the shortfall math read only
    /// these.
    /// </summary>
    public int needMaterialAmount;
    public int haveMaterialAmount;
    public int needEssenceAmount;
    public int haveEssenceAmount;
    public int haveStoneAmount;

    public bool upgradeSuccess;

    private ItemInfo essenceItem;
    private ItemInfo meterialItem;
    private ItemInfo stoneItem;

    /// <summary>
    /// Shortfalls set in OnClickUpgrade and read by DoPurchase, which adds one clone for each unit.
    /// </summary>
    public int needToBuyEssenceAmount;
    public int needToBuyMaterialAmount;
    public int needToBuyStoneAmount;

    public int jewelAmountForBuy;
    
    /// <summary>
    /// Raised by Close with its confirm argument. Only the OnClickUpgrade paths pass true, so
    /// listeners must check the flag before upgrading.
    /// </summary>
    public static event ConfirmEventHandler confirmPopupEvent;

    /// <summary>
    /// The buttons are forced to the popup layer every frame so they stay clickable after layer
    /// resets made elsewhere.
    /// </summary>
    private void Update()
    {
        addButton.gameObject.layer = (int)LayerType.Popup;
        subButton.gameObject.layer = (int)LayerType.Popup;
        closeButton.gameObject.layer = (int)LayerType.Popup;
    }

    public void Open(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        // Reset runs before SetInfo, so the chance is first computed with zero stones.
        Reset();
        SetInfo();

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupUpgrade/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0.0f);
    }

    private void Reset()
    {
        stoneAmount = 0;
        addButton.isEnabled = true;
        subButton.isEnabled = false;
    }

    private void SetInfo()
    {
        content.text = Locale.Text("Do you want to enchant the item?");
        itemIcon.spriteName = itemInfo.sprite;
        itemName.text = itemInfo.GetItemName();
        itemLevel.text = string.Format("{0} {1}", itemInfo.level, Locale.Text("lv"));
        itemValue.text = itemInfo.GetTooltip();
        // Preview column for level + 1; the tooltip called with true fills the values shown next
        // to it.
        upgradeLevel.text = string.Format("{0} {1}", itemInfo.level + 1, Locale.Text("lv"));
        upgradeValue.text = itemInfo.GetTooltip(true);
        itemIcon2.spriteName = itemInfo.sprite;
        itemName2.text = itemInfo.GetItemName() + "(1/1)";

        essenceItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedEssenceItemID());
        essenceIcon.spriteName = essenceItem.sprite;
        // Owned count comes from Inventory by ID and the needed count from the item, and the label
        // tint shows whether the need is met.
        haveEssenceAmount = SingletonMono<Inventory>.Instance.GetItemCount(itemInfo.GetNeedEssenceItemID());
        needEssenceAmount = itemInfo.GetNeedEssenceCount();
        if (haveEssenceAmount >= needEssenceAmount)
        {
            essenceName.color = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            essenceName.color = new Color(139.0f/255.0f, 139.0f/255.0f, 139.0f/255.0f);
        }
        essenceName.text = essenceItem.GetItemName() + string.Format("({0}/{1})", haveEssenceAmount, needEssenceAmount);

        meterialItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedMaterialItemID());
        meterialIcon.spriteName = meterialItem.sprite;
        haveMaterialAmount = SingletonMono<Inventory>.Instance.GetItemCount(itemInfo.GetNeedMaterialItemID());
        needMaterialAmount = itemInfo.GetNeedMeterialCount();
        if (haveMaterialAmount >= needMaterialAmount)
        {
            meterialName.color = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            meterialName.color = new Color(139.0f/255.0f, 139.0f/255.0f, 139.0f/255.0f);
        }
        meterialName.text = meterialItem.GetItemName() + string.Format("({0}/{1})", haveMaterialAmount, needMaterialAmount);

        haveStoneAmount = SingletonMono<Inventory>.Instance.GetItemCount(itemInfo.GetNeedStoneItemID());
        stoneItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedStoneItemID());
        stoneIcon.spriteName = stoneItem.sprite;
        stoneName.text = stoneItem.GetItemName();

        changeName.text = Locale.Text("Success");

        // Unlike synthesis, the base chance here has no level bonuses. For example, base 50 with 3
        // stones gives 56, clamped at 90.
        basePercentage = itemInfo.GetBaseUpgradeSuccessPercentage();
        currentPercentage = basePercentage;

        UpdateChangePercentage();

        upgradeTitle.text = Locale.Text("Enchant Item");

        UpdateStoneAmount();
        SetPercentage();
    }

    private void UpdateChangePercentage()
    {
        changePercentage.text = string.Format("{0:F1}%", currentPercentage);
    }

    public void Close(bool confirm = false)
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupUpgrade/Popup");
        // The close animation plays before the event fires, and the event fires even on a plain
        // close with confirm false.
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close, 0.0f);
        
        if(confirmPopupEvent != null)
        {
            confirmPopupEvent(confirm);
        }
    }

    private void SetPercentage()
    {
        currentPercentage = Mathf.Clamp(basePercentage + (percentagePerStone * stoneAmount), 0, MAX_UPGRADE_PERCENTAGE);
        UpdateChangePercentage();
    }

    /// <summary>
    /// Refuses new stones once the clamped chance has reached the ceiling, so stones past that
    /// point are never spent.
    /// </summary>
    private bool CanAddStone()
    {
        if (currentPercentage >= MAX_UPGRADE_PERCENTAGE)
        {
            return false;
        }

        return true;
    }

    public void OnClickAdd()
    {
        if (CanAddStone())
        {
            // stoneAmount is not capped by haveStoneAmount, so picking more than owned leads to
            // the purchase path.
            stoneAmount++;
        }
        else
        {
            addButton.isEnabled = false;
        }

        if (stoneAmount == 0)
        {
            subButton.isEnabled = false;
        }

        subButton.isEnabled = true;

        SetPercentage();
        UpdateStoneAmount();

        // Add is greyed out once the recomputed chance hits the ceiling.
        if (currentPercentage >= MAX_UPGRADE_PERCENTAGE)
        {
            addButton.isEnabled = false;
        }
    }

    public void OnClickSub()
    {
        if (stoneAmount > 0)
        {
            // Stone count floors at 0, and any removal makes room under the ceiling, so add is
            // re-enabled.
            stoneAmount--;
            addButton.isEnabled = true;
        }
        else
        {
            subButton.isEnabled = false;
        }

        if (stoneAmount == 0)
        {
            subButton.isEnabled = false;
        }

        SetPercentage();
        UpdateStoneAmount();
    }

    private void UpdateStoneAmount()
    {
        stoneAmountContent.text = stoneAmount.ToString() + " " + Locale.Text("ea");
    }

    /// <summary>
    /// Compares cached counts, so it reflects the inventory as of the last SetInfo; stones are
    /// checked against the chosen stoneAmount.
    /// </summary>
    private bool HasEnoughItem()
    {
        if (haveEssenceAmount < needEssenceAmount)
        {
            return false;
        }
        if (haveMaterialAmount < needMaterialAmount)
        {
            return false;
        }
        if (haveStoneAmount < stoneAmount)
        {
            return false;
        }

        return true;
    }

    public void ExecuteUpgrade()
    {
        if (HasEnoughItem())
        {
            // Items are consumed before the roll, so they are spent on failure as well.
            SingletonMono<Inventory>.Instance.ConsumeItem(essenceItem.itemID, needEssenceAmount);
            SingletonMono<Inventory>.Instance.ConsumeItem(meterialItem.itemID, needMaterialAmount);
            SingletonMono<Inventory>.Instance.ConsumeItem(stoneItem.itemID, stoneAmount);

            // rnd runs from 0 to 100 because the integer upper bound is excluded. Success needs
            // currentPercentage >= rnd, so a chance of 56 wins on 57 of the 101 values.
            int rnd = Random.Range(0, 101);
            if (currentPercentage >= rnd)
            {
                upgradeSuccess = true;
                SingletonMono<Inventory>.Instance.SetItemUpgrade();
            }
            else
            {
                upgradeSuccess = false;
                // The level is read from itemInfo before anything changes it; below destroyedLevel
                // a failure costs only the consumed items.
                if (itemInfo.level >= destroyedLevel)
                {
                    SingletonMono<Inventory>.Instance.DeleteFailedUpgradeItem();
                }
            }

            Singleton<DataManager>.Instance.userData.ForceSaveToServer();
        }
    }

    public void OnClickUpgrade()
    {
        if (HasEnoughItem())
        {
            // Items at risk of deletion go through an extra confirmation; OnConfirmUpgradeEvent
            // closes with true only if the user accepts.
            if (itemInfo.level >= destroyedLevel)
            {
                SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.ConfirmUpgrade);
                ConfirmPopup.confirmPopupEvent += OnConfirmUpgradeEvent;
            }
            else
            {
                Close(true);
            }
        }
        else
        {
            // Shortfalls are clamped to 0..9999, so a surplus counts as 0 to buy.
            needToBuyEssenceAmount = Mathf.Clamp(needEssenceAmount - haveEssenceAmount, 0, 9999);
            needToBuyMaterialAmount = Mathf.Clamp(needMaterialAmount - haveMaterialAmount, 0, 9999);
            needToBuyStoneAmount = Mathf.Clamp(stoneAmount - haveStoneAmount, 0, 9999);

            bool hasEmptySlot = false;

            List<InventoryItemSlot> alreadyUseSlotList = new List<InventoryItemSlot>();

            // Each slot check is given the slots already claimed by earlier checks, and any null
            // leaves hasEmptySlot false.
            InventoryItemSlot inventoryItemSlot =
                SingletonMono<Inventory>.Instance.GetAddItemSlot(essenceItem.itemID, needToBuyEssenceAmount, alreadyUseSlotList);
            if (inventoryItemSlot != null)
            {
                alreadyUseSlotList.Add(inventoryItemSlot);
                inventoryItemSlot = SingletonMono<Inventory>.Instance.GetAddItemSlot(meterialItem.itemID, needToBuyMaterialAmount, alreadyUseSlotList);
                if (inventoryItemSlot != null)
                {
                    alreadyUseSlotList.Add(inventoryItemSlot);
                    inventoryItemSlot = SingletonMono<Inventory>.Instance.GetAddItemSlot(stoneItem.itemID, needToBuyStoneAmount, alreadyUseSlotList);
                    if (inventoryItemSlot != null)
                    {
                        hasEmptySlot = true;
                    }
                }
            }

            if (hasEmptySlot)
            {
                // For example, 2 essence, 1 material and 2 stones cost 1000 + 500 + 2000 = 3500
                // jewels.
                jewelAmountForBuy = needToBuyEssenceAmount * 500;
                jewelAmountForBuy += needToBuyMaterialAmount * 500;
                jewelAmountForBuy += needToBuyStoneAmount * 1000;

                PurchasePopup2.closePopupEvent += OnClosePopupEvent;
                SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
            }
            else
            {
                SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.InventoryIsFull);
                ConfirmPopup.confirmPopupEvent += OnConfirmEvent;
            }
        }
    }

    private void OnConfirmUpgradeEvent(bool confirm)
    {
        ConfirmPopup.confirmPopupEvent -= OnConfirmUpgradeEvent;

        // Focus is restored either way; only a confirmation closes the popup toward the upgrade.
        Invoke("SetFocus", 0.5f);

        if (confirm)
        {
            Close(true);
        }
    }

    private void OnConfirmEvent(bool confirm)
    {
        ConfirmPopup.confirmPopupEvent -= OnConfirmEvent;

        // Refreshes the stone label and chance after the inventory-full notice closes.
        Invoke("SetFocus", 0.5f);

        UpdateStoneAmount();
        SetPercentage();
    }

    /// <summary>
    /// Puts all of UI Root on the UI layer first, then lifts this popup back to the popup layer, so
    /// that under the popup event mask only this popup takes input.
    /// </summary>
    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupUpgrade").transform, LayerType.Popup);

        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }

    public void DoPurchase()
    {
        for (int i = 0; i < needToBuyEssenceAmount; i++)
        {
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(essenceItem.itemID).Clone();
            SingletonMono<Inventory>.Instance.AddItem(newItem);
        }
        for (int i = 0; i < needToBuyMaterialAmount; i++)
        {
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(meterialItem.itemID).Clone();
            SingletonMono<Inventory>.Instance.AddItem(newItem);
        }
        for (int i = 0; i < needToBuyStoneAmount; i++)
        {
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(stoneItem.itemID).Clone();
            SingletonMono<Inventory>.Instance.AddItem(newItem);
        }

        // SetInfo rereads the counts after the additions and keeps the chosen stoneAmount when it
        // recomputes the chance.
        SetInfo();
    }

    private void OnClosePopupEvent()
    {
        PurchasePopup2.closePopupEvent -= OnClosePopupEvent;

        // Restores focus right away instead of through Invoke, and moves only the inner Popup
        // object onto the popup layer.
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupUpgrade/Popup").transform, LayerType.Popup);

        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }
    
    public bool IsOpen()
    {
        // Reports the activeSelf flag of the outer popup object, found by its absolute path.
        GameObject popupUpgrade = GameObject.Find("/UI Root/Popup/PopupUpgrade");
        return popupUpgrade.activeSelf;
    }
}

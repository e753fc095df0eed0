/*
 * Runs a popup that combines an item with a substance, a reagent and a chosen number of stones
 * into the item's upper item, with a random chance of success. Show looks up each ingredient in
 * ItemData, caches the owned and needed counts from Inventory in fields, and resets the stone
 * picker. The add and sub handlers change stoneAmount and recompute the clamped chance.
 * OnClickSynthesis either opens a confirmation that hands the item to PopupDoSynthesis, or prices
 * the shortfall in jewels and opens the purchase popup. DoPurchase refreshes the cached counts,
 * and ExecuteSynthesis rechecks them, consumes the ingredients and rolls against
 * currentPercentage.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupSynthesis : SingletonMono<PopupSynthesis> {
    public UILabel title;
    public UISprite iconItem1;
    public UILabel labelItem1;
    public UISprite iconItem2;
    public UILabel labelItem2;
    public UISprite iconItem3;
    public UILabel labelItem3;
    public UISprite iconItem4;
    public UILabel labelItem4;
    public UISprite iconItem5;
    public UILabel labelItem5;
    public UISprite iconItem6;
    public UILabel labelItem6;
    public UILabel stoneAmountContent;
    public UIButton addButton;
    public UIButton subButton;
    public UILabel chanceName;
    public UILabel chancePercentage;
    public UIButton buttonOK;
    public UILabel buttonOKLabel;
    public UISprite selectArrow;

    /// <summary>
    /// Stones owned, read in Show and DoPurchase. It is compared with stoneAmount rather than a
    /// fixed requirement, because the player picks how many stones to spend.
    /// </summary>
    public int haveStoneAmount;

    /// <summary>
    /// Chance before stones: the item's base synthesis chance plus the level bonus of the item and
    /// of the substance. SetPercentage adds percentagePerStone for each stone and clamps the sum at
    /// MAX_UPGRADE_PERCENTAGE. For example, base 30 with 5 stones gives 40, and base 84 with 4
    /// stones gives 92, clamped to 90.
    /// </summary>
    private float basePercentage;
    public float currentPercentage;
    public int stoneAmount;
    private float percentagePerStone = 2.0f;
    private float MAX_UPGRADE_PERCENTAGE = 90;

    /// <summary>
    /// Owned and needed counts are cached by SetReagentInfo and SetSubstanceItemInfo. HasEnoughItem
    /// and the shortfall math read only these fields, never the live inventory.
    /// </summary>
    private int haveReagentAmount;
    private int needReagentAmount;
    /// <summary>
    /// Shortfalls are set in OnClickSynthesis and read by DoPurchase, which adds one clone for each
    /// unit.
    /// </summary>
    private int needToBuyReagentAmount;

    private int haveSubstanceAmount;
    private int needSubstanceAmount;
    private int needToBuySubstanceAmount;
    private int needToBuyStoneAmount;

    /// <summary>
    /// Jewel price of the current shortfall, set just before the purchase popup opens.
    /// </summary>
    public int jewelAmountForBuy;
    
    
    private ItemInfo itemInfo;
    private ItemInfo stoneItem;
    private ItemInfo reagentItem;
    private ItemInfo substanceItem;

    /// <summary>
    /// Outcome of the last roll in ExecuteSynthesis. It is left unchanged when HasEnoughItem fails
    /// there.
    /// </summary>
    public bool synthesisSuccess;
    
    private List<ItemInfo> itemList;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        // The popup is found by its absolute scene path, so moving or renaming it under UI Root
        // breaks both Show and Close.
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSynthesis/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0.0f);

        title.text = Locale.Text("Do you want to synthesize the item?");
        buttonOKLabel.text = Locale.Text("Item Synthesis");
        iconItem1.spriteName = itemInfo.sprite;
        labelItem1.text = itemInfo.GetItemName();
        iconItem2.spriteName = itemInfo.GetUpperItem().sprite;
        labelItem2.text = itemInfo.GetUpperItem().GetItemName();
        iconItem3.spriteName = itemInfo.sprite;
        labelItem3.text = string.Format("{0}\r\n{1} {2}", itemInfo.GetItemName(), itemInfo.GetItemCount(), Locale.Text("Level"));
        
        subButton.isEnabled = false;
        substanceItem = null;
        
        selectArrow.gameObject.SetActive(false);
        
        // SetSubstanceItemInfo looks up and reassigns substanceItem from the same ID a few lines
        // below.
        substanceItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedSubstanceItemID());
        iconItem4.spriteName = substanceItem.sprite;

        reagentItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedRegeantItemID());
        iconItem5.spriteName = reagentItem.sprite;
        // Both info methods must run before HasEnoughItem gives a meaningful answer, because they
        // fill the cached counts it compares.
        SetReagentInfo();
        SetSubstanceItemInfo();

        stoneItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedStoneItemID());
        iconItem6.spriteName = stoneItem.sprite;
        labelItem6.text = stoneItem.GetItemName();

        // Runs after the substance is known, so that the substance's level bonus is included in
        // basePercentage.
        UpdateBaseUpgradePercentage();

        haveStoneAmount = SingletonMono<Inventory>.Instance.GetItemCount(itemInfo.GetNeedStoneItemID());

        chanceName.text = Locale.Text("Success");

        // Reset zeroes stoneAmount before SetPercentage, so the chance shown on opening never
        // carries stones over from an earlier opening.
        Reset();
        UpdateStoneAmount();
        SetPercentage();


        // Unity's string-based Invoke runs SetFocus after 0.4 seconds, so renaming SetFocus would
        // silently stop it from running.
        Invoke("SetFocus", 0.4f);

    }
    
    /// <summary>
    /// Swaps in a chosen substance and rebuilds basePercentage with that substance's level bonus.
    /// The stones already picked are added again through SetPercentage.
    /// </summary>
    public void SetSelectedItem(ItemInfo item)
    {
        substanceItem = item;
        UpdateBaseUpgradePercentage();
        iconItem4.spriteName = substanceItem.sprite;
        labelItem4.text = string.Format("{0}\r\n{1} {2}", substanceItem.GetItemName(), substanceItem.GetItemCount(), Locale.Text("Level"));
    }
    
    
    /// <summary>
    /// Adds up the base chance and the per-level bonuses, with a null substance counting as 0. For
    /// example, base 40, item bonus 5 and substance bonus 3 give 48 before stones.
    /// </summary>
    private void UpdateBaseUpgradePercentage()
    {
        float itemLevelPercentage = itemInfo.GetSynthesisSuccessPercentageByLevel();
        float substanceLevelPercentage = 0.0f;
        if (substanceItem != null)
        {
            substanceLevelPercentage = substanceItem.GetSynthesisSuccessPercentageByLevel();   
        }
        
        basePercentage = itemInfo.GetBaseSynthesisSuccessPercentage() + itemLevelPercentage + substanceLevelPercentage;
        currentPercentage = basePercentage;
        
        SetPercentage();
    }
    
    /// <summary>
    /// Rereads the reagent's owned and needed counts and shows them as name(have/need). The label
    /// gets one tint when the need is met and a grey tint when it is not.
    /// </summary>
    private void SetReagentInfo()
    {
        reagentItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedRegeantItemID());
        haveReagentAmount = SingletonMono<Inventory>.Instance.GetItemCount(reagentItem.itemID);
        needReagentAmount = itemInfo.GetNeedReagentCount();
        if (haveReagentAmount >= needReagentAmount)
        {
            labelItem5.color = new Color(219.0f/255.0f, 194.0f/255.0f, 153.0f/255.0f);
        }
        else
        {
            labelItem5.color = new Color(139.0f/255.0f, 139.0f/255.0f, 139.0f/255.0f);
        }

        labelItem5.text = string.Format("{0}({1}/{2})", reagentItem.GetItemName(), haveReagentAmount, needReagentAmount);
    }

    /// <summary>
    /// Same as SetReagentInfo but for the substance; it also reassigns substanceItem from the
    /// item's required substance ID.
    /// </summary>
    private void SetSubstanceItemInfo()
    {
        substanceItem = Singleton<ItemData>.Instance.GetItem(itemInfo.GetNeedSubstanceItemID());
        haveSubstanceAmount = SingletonMono<Inventory>.Instance.GetItemCount(substanceItem.itemID);
        needSubstanceAmount = itemInfo.GetNeedSubstanceCount();
        if (haveSubstanceAmount >= needSubstanceAmount)
        {
            labelItem4.color = new Color(219.0f/255.0f, 194.0f/255.0f, 153.0f/255.0f);
        }
        else
        {
            labelItem4.color = new Color(139.0f/255.0f, 139.0f/255.0f, 139.0f/255.0f);
        }
        labelItem4.text = string.Format("{0}({1}/{2})", substanceItem.GetItemName(), haveSubstanceAmount, needSubstanceAmount);
    }

    /// <summary>
    /// Sends UI camera events to the popup layer, moves the whole popup tree onto that layer and
    /// pauses battle play. It is scheduled after opening and after each child popup closes, so that
    /// input comes back here.
    /// </summary>
    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupSynthesis").transform, LayerType.Popup);
        
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }

    public void Close()
    {
        // Also closes the item-selection popup, so no picker stays open after this popup is gone.
        SingletonMono<PopupSelectItem>.Instance.Close();
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSynthesis/Popup");   
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close, 0.0f);
    }


    private void Reset()
    {
        stoneAmount = 0;
        addButton.isEnabled = true;
        subButton.isEnabled = false;
    }

    private void UpdateStoneAmount()
    {
        stoneAmountContent.text = stoneAmount.ToString() + " " + Locale.Text("ea");
    }

    private void UpdateChangePercentage()
    {
        chancePercentage.text = string.Format("{0:F1}%", currentPercentage);
    }

    private void SetPercentage()
    {
        // The lower clamp of 0 keeps a negative base from showing a negative chance.
        currentPercentage = Mathf.Clamp(basePercentage + (percentagePerStone * stoneAmount), 0, MAX_UPGRADE_PERCENTAGE);
        UpdateChangePercentage();
    }

    /// <summary>
    /// Refuses new stones once the clamped chance has reached the ceiling, so stones past that
    /// point are never counted.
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
            // stoneAmount is not capped by haveStoneAmount, so picking more stones than owned
            // sends OnClickSynthesis down the purchase path.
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

        if (currentPercentage >= MAX_UPGRADE_PERCENTAGE)
        {
            addButton.isEnabled = false;
        }
    }

    public void OnClickSub()
    {
        if (stoneAmount > 0)
        {
            // Stone count floors at 0, and removing a stone always makes room under the ceiling,
            // so add is re-enabled.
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


    public void OnClickSynthesis()
    {
        if (HasEnoughItem())
        {
            // Opens the confirmation and subscribes to its static event. OnConfirmSynthesisEvent
            // unsubscribes itself, so handlers do not pile up across clicks.
            SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.ConfirmSynthesis);
            ConfirmPopup.confirmPopupEvent += OnConfirmSynthesisEvent;
        }
        else
        {
            // Shortfalls are clamped to 0..9999, so an ingredient already in surplus counts as 0
            // to buy. For example, needing 3 reagents and having 1 gives 2.
            needToBuySubstanceAmount = Mathf.Clamp(needSubstanceAmount - haveSubstanceAmount, 0, 9999);
            needToBuyReagentAmount = Mathf.Clamp(needReagentAmount - haveReagentAmount, 0, 9999);
            needToBuyStoneAmount = Mathf.Clamp(stoneAmount - haveStoneAmount, 0, 9999);
            
            bool hasEmptySlot = false;

            // Each GetAddItemSlot call is given the slots picked by earlier calls, so the three
            // purchases are checked against slots already claimed. Any null result ends the chain
            // and leaves hasEmptySlot false.
            List<InventoryItemSlot> alreadyUseSlotList = new List<InventoryItemSlot>();

            InventoryItemSlot inventoryItemSlot =
                SingletonMono<Inventory>.Instance.GetAddItemSlot(reagentItem.itemID, needToBuyReagentAmount, alreadyUseSlotList);
            if (inventoryItemSlot != null)
            {
                alreadyUseSlotList.Add(inventoryItemSlot);
                inventoryItemSlot = SingletonMono<Inventory>.Instance.GetAddItemSlot(stoneItem.itemID, needToBuyStoneAmount, alreadyUseSlotList);
                if (inventoryItemSlot != null)
                {
                    alreadyUseSlotList.Add(inventoryItemSlot);
                    inventoryItemSlot = SingletonMono<Inventory>.Instance.GetAddItemSlot(substanceItem.itemID, needToBuySubstanceAmount, alreadyUseSlotList);
                    if (inventoryItemSlot != null)
                    {
                        hasEmptySlot = true;
                    }
                }
            }
            
            if (hasEmptySlot)
            {
                // For example, 1 substance, 2 reagents and 3 stones cost 2000 + 4000 + 3000 = 9000
                // jewels.
                jewelAmountForBuy = needToBuySubstanceAmount * 2000;
                jewelAmountForBuy += needToBuyReagentAmount * 2000;
                jewelAmountForBuy += needToBuyStoneAmount * 1000;

                // Subscribed before the popup opens, so that OnClosePopupEvent can restore focus
                // when the purchase popup closes.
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

    public void OnClickItem1()
    {
        // Passes the ItemData entry for the item's ID, while OnClickItem3 passes the itemInfo
        // instance itself.
        SingletonMono<ItemTooltip>.Instance.ShowTooltip(iconItem1.transform.position, Singleton<ItemData>.Instance.GetItem(itemInfo.itemID), this);
    }

    public void OnClickItem2()
    {
        SingletonMono<ItemTooltip>.Instance.ShowTooltip(iconItem2.transform.position, itemInfo.GetUpperItem(), this);
    }

    public void OnClickItem3()
    {
        SingletonMono<ItemTooltip>.Instance.ShowTooltip(iconItem3.transform.position, itemInfo, this);
    }

    public void OnClickItem4()
    {
        // do nothing
    }

    /// <summary>
    /// Unsubscribes so that later purchase popups do not call back into this one, then restores
    /// focus after half a second.
    /// </summary>
    private void OnClosePopupEvent()
    {
        PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
        Invoke("SetFocus", 0.5f);
    }

    private void OnConfirmEvent(bool confirm)
    {
        ConfirmPopup.confirmPopupEvent -= OnConfirmEvent;

        Invoke("SetFocus", 0.5f);

        UpdateStoneAmount();
        SetPercentage();
    }

    /// <summary>
    /// Only a confirmation closes this popup and hands the item to PopupDoSynthesis; a cancel
    /// leaves it open.
    /// </summary>
    private void OnConfirmSynthesisEvent(bool confirm)
    {
        ConfirmPopup.confirmPopupEvent -= OnConfirmSynthesisEvent;

        if (confirm)
        {
            Close();
            SingletonMono<PopupDoSynthesis>.Instance.Show(itemInfo);
        }
    }
    
    /// <summary>
    /// Checks the cached counts, so it reflects the inventory as of the last Show or DoPurchase.
    /// Stones are compared against the chosen stoneAmount.
    /// </summary>
    private bool HasEnoughItem()
    {
        if (haveSubstanceAmount < needSubstanceAmount)
        {
            return false;
        }
        if (haveReagentAmount < needReagentAmount)
        {
            return false;
        }
        if (haveStoneAmount < stoneAmount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds one ItemData clone for each missing unit, then rereads all cached counts so the next
    /// HasEnoughItem sees the bought items, and saves to the server.
    /// </summary>
    public void DoPurchase()
    {
        for (int i = 0; i < needToBuySubstanceAmount; i++)
        {
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(substanceItem.itemID).Clone();
            SingletonMono<Inventory>.Instance.AddItem(newItem);
        }
        for (int i = 0; i < needToBuyReagentAmount; i++)
        {
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(reagentItem.itemID).Clone();
            SingletonMono<Inventory>.Instance.AddItem(newItem);
        }
        for (int i = 0; i < needToBuyStoneAmount; i++)
        {
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(stoneItem.itemID).Clone();
            SingletonMono<Inventory>.Instance.AddItem(newItem);
        }

        SetSubstanceItemInfo();
        SetReagentInfo();
        haveStoneAmount = SingletonMono<Inventory>.Instance.GetItemCount(itemInfo.GetNeedStoneItemID());
        
        Singleton<DataManager>.Instance.userData.ForceSaveToServer();
    }
    
    public void ExecuteSynthesis()
    {
        if (HasEnoughItem())
        {
            // Ingredients are consumed before the roll, so they are spent even when the synthesis
            // fails.
            SingletonMono<Inventory>.Instance.ConsumeItem(substanceItem.itemID, needSubstanceAmount);
            SingletonMono<Inventory>.Instance.ConsumeItem(reagentItem.itemID, needReagentAmount);
            SingletonMono<Inventory>.Instance.ConsumeItem(stoneItem.itemID, stoneAmount);
            
            // Integer Random.Range excludes its upper bound, so rnd runs from 0 to 100. Success
            // needs currentPercentage >= rnd, so a 90 chance wins on 91 of the 101 values.
            int rnd = Random.Range(0, 101);
            Debug.Log("currentPercentage:" + currentPercentage + ",rnd:" + rnd);
            if (currentPercentage >= rnd)
            {
                synthesisSuccess = true;
                // The ID is saved before RemoveItem, so the upper item can still be looked up from
                // ItemData afterwards.
                ItemID itemID = itemInfo.itemID;
                itemInfo.RemoveItem();
                // Where the result goes depends on the runtime type of updateMenuCaller. An
                // inventory slot is emptied and the upper item added to Inventory. A rune slot is
                // emptied and refilled through RuneInventory. Any other caller is treated as a
                // character inventory entry and set directly.
                if (SingletonMono<Inventory>.Instance.updateMenuCaller is InventoryItemSlot)
                {
                    SingletonMono<Inventory>.Instance.selectedSlot.SetEmpty();
                    SingletonMono<Inventory>.Instance.AddItem(Singleton<ItemData>.Instance.GetItem(itemID).GetUpperItem().Clone());
                }
                else if (SingletonMono<Inventory>.Instance.updateMenuCaller is RuneItemSlot)
                {
                    SingletonMono<RuneInventory>.Instance.selectedSlot.SetEmpty();
                    SingletonMono<RuneInventory>.Instance.AddItem(Singleton<ItemData>.Instance.GetItem(itemID).GetUpperItem().Clone(), SingletonMono<RuneInventory>.Instance.selectedSlot);
                }
                else 
                {
                    ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(itemID).GetUpperItem().Clone();
                    ((CharInventoryItem)SingletonMono<Inventory>.Instance.updateMenuCaller).SetItem(newItem, false);
                }
                SingletonMono<Inventory>.Instance.SetButtonsDisable();
                Singleton<DataManager>.Instance.userData.ForceSaveToServer();
            }
            else
            {
                synthesisSuccess = false;
                Singleton<DataManager>.Instance.userData.ForceSaveToServer();
            }
        }   
    }
}

/*
 * Displays one inventory cell: the item sprite, a count badge, a selection border and an
 * unsuitable overlay. SetItem binds an ItemInfo and subscribes to its removeItemEvent, so when the
 * item raises that event the cell empties itself through SetEmpty. Clicking the cell drives, in
 * order, the shared Inventory, the open character page, the rune inventory and the tooltip.
 */
using UnityEngine;

/**
 * 인벤토리 한칸(아이템 한칸)을 관리하는 클래스
 * */

public class InventoryItemSlot : MonoBehaviour
{
    public GameObject slotBox;

    public GameObject slotItem;

    public UISprite itemSprite;

    public UISprite slotBoxSprite;

    public UIButton slotBoxButton;

    public GameObject itemCount;

    public UILabel itemCountLabel;

    public GameObject selectBorder;

    public GameObject suitable;

    /// <summary>
    /// Kept after SetEmpty so it can still be unsubscribed, but GetItem hides it while isEmpty is
    /// true.
    /// </summary>
    private ItemInfo itemInfo;

    private UIDragScrollView scroll;

    public int slotIndex;

    void Start()
    {
        // Adding UIDragScrollView lets a drag that starts on the slot scroll the InventoryView.
        // The scene path must exist, or GetComponent is called on null and throws.
        scroll = slotBox.AddComponent<UIDragScrollView>();
        scroll.scrollView = GameObject.Find("/UI Root/InventoryView").GetComponent<UIScrollView>();
    }

    /// <summary>
    /// Starts true, so a slot counts as empty until SetItem gives it an item whose ID is not
    /// ItemID.None.
    /// </summary>
    private bool isEmpty = true;

    /// <summary>
    /// The item the slot held is unsubscribed before the new one is subscribed, so a slot follows only
    /// its own item, and the same item set again keeps one handler.
    /// </summary>
    public void SetItem(ItemInfo item)
    {
        if (this.itemInfo != null)
        {
            this.itemInfo.removeItemEvent -= new RemoveItemEventHandler(OnRemoveItemEvent); //remove duplicate
        }
        this.itemInfo = item;
        item.removeItemEvent += new RemoveItemEventHandler(OnRemoveItemEvent);
        

        if (item.itemID == ItemID.None)
        {
            SetEmpty(true);
        }
        else
        {
            SetEmpty(false);

            itemSprite.spriteName = item.sprite;

            // The count badge is hidden only for Gold or Rune items with a count of 1. Any other
            // type shows it even at a count of 1.
            if (item.itemType == ItemType.Gold && item.GetCount() == 1)
            {
                itemCount.SetActive(false);
            }
            else if (item.itemType == ItemType.Rune && item.GetCount() == 1)
            {
                itemCount.SetActive(false);
            }
            else
            {
                itemCount.SetActive(true);
            }
            UpdateItemCount();
        }
    }

    /// <summary>
    /// Returns null for an empty slot, even though itemInfo may still hold the last item.
    /// </summary>
    public ItemInfo GetItem()
    {
        if (IsEmpty())
        {
            return null;
        }
        return this.itemInfo;
    }

    public void UpdateItemCount()
    {
        itemCountLabel.text = itemInfo.GetCount().ToString();
    }

    /// <summary>
    /// Forces the badge visible after the upgrade, even for Gold or Rune at a count of 1.
    /// </summary>
    public void DoUpgrade()
    {
        itemInfo.DoUpgrade();
        itemCountLabel.text = itemInfo.GetCount().ToString();
        itemCount.SetActive(true);
    }

    public void ShowTooltip()
    {
        SingletonMono<ItemTooltip>.Instance.ShowTooltip(transform.position, itemInfo, this, 1f, 7);
    }

    /// <summary>
    /// Unsubscribes first, so the handler does not stay attached to an item that no longer fills
    /// this slot.
    /// </summary>
    private void OnRemoveItemEvent()
    {
        itemInfo.removeItemEvent -= new RemoveItemEventHandler(OnRemoveItemEvent);
        RemoveItem();
    }
    public void RemoveItem()
    {
        SetEmpty(true);
    }

    public void IncreaseItem()
    {
        itemInfo.IncreaseItemCount();
        itemCountLabel.text = itemInfo.GetItemCount().ToString();
    }

    public bool IsEmpty()
    {
        return this.isEmpty;
    }

    /// <summary>
    /// Emptying unsubscribes from the item, marks all slots of the open character page as suitable,
    /// hides any tooltip and hides the cell. Filling only shows the box and sprite and leaves the
    /// badge to SetItem.
    /// </summary>
    public void SetEmpty(bool empty = true)
    {
        this.isEmpty = empty;

        if (isEmpty)
        {
            if (itemInfo != null)
            {
                itemInfo.removeItemEvent -= new RemoveItemEventHandler(OnRemoveItemEvent);
            }
            if (SingletonMono<PopupCharacter>.Instance.IsOpen()) 
            {
                SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter().SetSuitableItems();
            }
            SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
      
            itemCount.SetActive(false);
            slotBox.SetActive(false);
            slotItem.SetActive(false);
        }
        else
        {
            slotBox.SetActive(true);
            slotItem.SetActive(true);
        }
    }

    //아이템을 클릭했을때
    public void OnClickItem()
    {
        /* 재료 슬롯 아이템 타입에 따른 장착 슬롯 활성화 */
        SingletonMono<Inventory>.Instance.SetSuitableItems();
        // Order of steps: reset the inventory highlights, record this slot as selected and update
        // its menu buttons, then let the character page and the rune inventory mark where this
        // item fits. The tooltip opens last, with offset factor 1 and panel depth 7.
        SingletonMono<Inventory>.Instance.SetSelectSlot(this);
        SingletonMono<Inventory>.Instance.UpdateMenuButton(this, itemInfo);

        /* 슬롯박스에서 아이템 선택(하이라이팅) */
        if (SingletonMono<PopupCharacter>.Instance.IsOpen())
        {
            SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter().SetUnselectItems();
            SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter().SelectSuitableItem(itemInfo);
        }
        /* 룬 장착가능한 슬롯 표시 */
        SingletonMono<RuneInventory>.Instance.SetSuitableItems(itemInfo);

        SingletonMono<ItemTooltip>.Instance.ShowTooltip(transform.position, itemInfo, this, 1f, 7);
    }

    public void SetSelect(bool select)
    {
        if (select)
        {
            selectBorder.SetActive(true);
        }
        else
        {
            selectBorder.SetActive(false);
        }
    }

    /// <summary>
    /// The suitable object is an overlay: it is shown when the slot is not suitable and hidden when
    /// it is.
    /// </summary>
    public void SetSuitable(bool isSuitable)
    {
        if (isSuitable)
        {
            suitable.SetActive(false);
        }
        else
        {
            suitable.SetActive(true);
        }
    }
}

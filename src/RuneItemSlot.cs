/*
 * Shows one rune slot and keeps it in step with the ItemInfo it holds by subscribing to that
 * item's removeItemEvent, so the slot empties itself when the item is removed elsewhere. SetItem
 * binds the item, picks the scroll view the slot drags in, and calls SetEmpty. SetEmpty toggles
 * the visuals and, on emptying, refreshes suitability marks and hides the tooltip. A click either
 * drives selection across the rune inventory, the equipment inventory and the character popup, or,
 * for view-only slots, just shows a tooltip.
 */
using UnityEngine;

public class RuneItemSlot : MonoBehaviour {

	public GameObject slotBox;
	public GameObject slotItem;
	public UISprite itemSprite;
	public UISprite slotBoxSprite;
	public UIButton slotBoxButton;
	public GameObject itemCount;
	public UILabel itemCountLabel;

	public GameObject selectBorder;
	public GameObject suitable;

	ItemInfo itemInfo;

	/// <summary>
	/// Starts true, so GetItem returns null until a real item is set.
	/// </summary>
	bool isEmpty = true;
	UIDragScrollView scroll;

	bool justView = false;

	public int slotIndex = 0;

	public bool IsEmpty()
	{
		return isEmpty;
	}

	public void SetEmpty(bool empty = true)
	{
		isEmpty = empty;
		if (isEmpty) {
			// Emptying needs itemInfo to be set. Dropping the subscription stops the cleared slot
			// from reacting to that item.
			itemInfo.removeItemEvent -= new RemoveItemEventHandler (OnRemoveItemEvent);
			// While the character popup is open, emptying a slot refreshes suitability marks on
			// the character and the equipment inventory.
			if (SingletonMono<PopupCharacter>.Instance.IsOpen ()) {
				SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ().SetSuitableItems ();
				SingletonMono<Inventory>.Instance.SetSuitableItems ();
			}

			SingletonMono<ItemTooltip>.Instance.DisapearTooltip ();
			itemCount.SetActive (false);
			slotBox.SetActive (false);
			slotItem.SetActive (false);
		} else {
			slotBox.SetActive (true);
			slotItem.SetActive (true);
		}
	}

	public void SetItem(ItemInfo item, bool justView = false)
	{	
		// Removing the handler from the item held before keeps one subscription per slot, for
		// its own item only, even when SetItem runs again.
		if (this.itemInfo != null) {
			this.itemInfo.removeItemEvent -= new RemoveItemEventHandler (OnRemoveItemEvent);
		}
		this.itemInfo = item;
		this.justView = justView;

		// The slot box gets one UIDragScrollView, on the first SetItem. justView slots scroll
		// inside the user-info popup rather than the rune menu.
		if (scroll == null) scroll = this.slotBox.AddComponent<UIDragScrollView> ();
		if (justView == false) {
			scroll.scrollView = GameObject.Find ("/UI Root/InventoryMenu/RuneMenu/RuneView").GetComponent<UIScrollView>();	
		} else {
			scroll.scrollView = GameObject.Find ("/UI Root/Popup/PopupUserInfo/Popup/Runes/RuneView").GetComponent<UIScrollView>();
		}

		item.removeItemEvent += new RemoveItemEventHandler (OnRemoveItemEvent);

		// An item with ID None is still held and subscribed, but the slot shows empty and GetItem
		// returns null.
		if (item.itemID == ItemID.None) {
			SetEmpty (true);
		} else {
			SetEmpty (false);
			itemSprite.spriteName = item.sprite;

			// The count badge is hidden only for a single equipment or rune item. Any other type,
			// or a count above one, shows it.
			if (item.itemType == ItemType.Equipment && item.GetCount () == 1) {
				itemCount.SetActive (false);
			} else if (item.itemType == ItemType.Rune && item.GetCount () == 1) {
				itemCount.SetActive (false);
			} else {
				itemCount.SetActive (true);
			}
			UpdateItemCount ();
		}
	}

	public ItemInfo GetItem()
	{
		if (IsEmpty ()) {
			return null;
		}

		return itemInfo;
	}

	public void UpdateItemCount ()
	{
		itemCountLabel.text = itemInfo.GetCount ().ToString();
	}

	public void DoUpgrade()
	{		
		itemInfo.DoUpgrade ();
		itemCountLabel.text = itemInfo.GetCount ().ToString();
		itemCount.SetActive (true);
	}

	public void ShowTooltip()
	{
		ItemTooltip.Instance.ShowTooltip (transform.position, itemInfo, this);
	}

	void OnRemoveItemEvent()
	{
		// Unsubscribing before RemoveItem means the removal runs once for this slot. SetEmpty then
		// unsubscribes again, which has no effect on a delegate that is no longer present.
		itemInfo.removeItemEvent -= new RemoveItemEventHandler (OnRemoveItemEvent);
		RemoveItem ();
	}

	public void RemoveItem()
	{
		SetEmpty (true);
	}

	public void IncreaseItem()
	{
		itemInfo.IncreaseItemCount ();
		itemCountLabel.text = itemInfo.GetItemCount ().ToString ();
	}

	public void OnClickItem()
	{	
		if (!justView) {
			SingletonMono<RuneInventory>.Instance.SetSuitableItems ();
			SingletonMono<RuneInventory>.Instance.SetSelectSlot (this);

			SingletonMono<Inventory>.Instance.UpdateMenuButton (this, itemInfo);

			if (PopupCharacter.Instance.IsOpen ()) {
				PopupCharacter.Instance.GetCurrentInventoryCharacter ().SetUnselectItems ();
				PopupCharacter.Instance.GetCurrentInventoryCharacter ().SelectSuitableItem (itemInfo);
			}

			SingletonMono<ItemTooltip>.Instance.ShowTooltip (transform.position, itemInfo, this);
		} else {
			// A view-only slot only shows the tooltip, with two extra arguments, and changes no
			// selection.
			SingletonMono<ItemTooltip>.Instance.ShowTooltip (transform.position, itemInfo, this, 1, 10);
		}
	}

	public void SetSelect(bool select)
	{
		if (select) {
			selectBorder.SetActive (true);
		} else {
			selectBorder.SetActive (false);
		}
	}

	public void SetSuitable(bool isSuitable)
	{
		if (isSuitable) {
			// true hides the suitable overlay and false shows it, so the overlay marks the slots
			// that do not fit.
			suitable.SetActive (false);
		} else {
			suitable.SetActive (true);
		}
	}
}

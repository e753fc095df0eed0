/*
 * Builds and manages the rune inventory grid. Init creates the bought extra slots and places the
 * saved runes, and every later lookup finds a slot by its child name "RuneSlotCol" plus index. The
 * slot count is the default four plus the slots added, clamped to the maximum, and the same count
 * prices the next expansion. Selection and suitability marks are kept in step with the equipment
 * inventory and the open character popup. GetEncodeData flattens the held runes into an ID,level
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneInventory : SingletonMono<RuneInventory>
{
	public GameObject inventoryGrid;
	public GameObject expandButton;

	public UILabel expandAmount;

	public static bool isInited = false;

	/// <summary>
	/// GetSlotCount adds addSlotCount to this base and clamps the sum to CanHaveMaxSlot.
	/// </summary>
	int defaultColCount = 4;
	int CanHaveMaxSlot = 10;

	public RuneItemSlot selectedSlot;


	/// <summary>
	/// Counts the slots created by AddSlot, both those restored in Init and those bought through
	/// DoExpand.
	/// </summary>
	int addSlotCount = 0;
	public void Init()
	{
		// Only the expansion slots are created here. Slots RuneSlotCol0 to RuneSlotCol3 are not
		// built by this class, so they must already be children of inventoryGrid for the lookups
		// to find them.
		for (int i = 0; i < DataManager.Instance.userData.expandRuneInventoryCol; i++) {
			AddSlot ();
		}

		for (int i = 0; i < DataManager.Instance.userData.gameRuneInventoryDataList.Count; i++) {
			ItemInfo item = DataManager.Instance.userData.gameRuneInventoryDataList[i];

			AddItem (item);
		}	

		expandAmount.text = GetJewelAmountForSlotExpand().ToString();
		isInited = true;
	}

	void AddSlot()
	{
		// If this slot fills the last allowed position, the expand button is destroyed. For
		// example, with 9 slots the test 9 >= 9 holds, and the tenth slot is built with no button
		// left.
		if (GetSlotCount () >= CanHaveMaxSlot - 1) {
			GameObject.DestroyObject (expandButton);
		}

		UIGrid grid = inventoryGrid.GetComponent<UIGrid> ();
		GameObject newSlot = Util.CreateGameObject (GamePrefabType.UI, "RuneSlot");
		newSlot.transform.parent = inventoryGrid.transform;
		newSlot.transform.localScale = new Vector3 (1, 1, 1);
		newSlot.transform.localPosition = Vector3.zero;
		// The name uses the count before the increment, so with four slots the new one becomes
		// RuneSlotCol4, the next index the lookup loops search.
		newSlot.name = "RuneSlotCol" + GetSlotCount();

		addSlotCount++;
		// The price is refreshed after the increment, so the label shows the cost of the next
		// expansion.
		expandAmount.text = GetJewelAmountForSlotExpand().ToString();
		grid.Reposition ();
	}

	int GetSlotCount()
	{
		return Mathf.Clamp (defaultColCount + addSlotCount, 0, CanHaveMaxSlot);
	}

	public int GetJewelAmountForSlotExpand()
	{
		// Returns the price of the next expansion for the current slot count. For example, 4 slots
		// cost 1000 and 7 slots cost 20000; any count not listed falls to 100000.
		if (GetSlotCount() == 4) {
			return 1000;
		} else if (GetSlotCount() == 5) {
			return 5000;
		} else if (GetSlotCount() == 6) {
			return 10000;
		} else if (GetSlotCount() == 7) {
			return 20000;
		} else if (GetSlotCount() == 8) {
			return 30000;
		} else if (GetSlotCount() == 9) {
			return 40000;
		} else if (GetSlotCount() == 10) {
			return 50000;
		} else if (GetSlotCount() == 11) {
			return 60000;
		} else if (GetSlotCount() == 12) {
			return 70000;
		} else if (GetSlotCount() == 13) {
			return 80000;
		} else if (GetSlotCount() == 14) {
			return 90000;
		} else {
			return 100000;
		}
	}

	public void OnClickExpand()
	{
		UIManager.Instance.ShowPopup(PopupType.Purchase2, this);
	}
	
	public void DoExpand()
	{
		// The saved column count is raised before the slot is built, so a later Init recreates the
		// same number of slots.
		DataManager.Instance.userData.ExpandRuneInventoryCol();
		AddSlot();
	}

	public string GetEncodeData()
	{
		string result = string.Empty;

		// Before Init has run no slots are filled, so an empty string is returned.
		if (isInited == false) {
			return result;
		}

		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			if (itemSlot.IsEmpty ()) {
				continue;
			}

			ItemInfo item = itemSlot.GetItem ();

			int itemID = (int)item.itemID;
			int itemLevel = item.GetLevel ();

			// Each held rune appends itemID and level, each followed by a comma. For example, rune
			// 12 at level 3 then rune 7 at level 1 gives "12,3,7,1,".
			result += itemID + "," + itemLevel + ",";
		}

		return result;
	}

	public List<ItemInfo> GetItemList()
	{
		List<ItemInfo> result = new List<ItemInfo>();

		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			if (itemSlot.IsEmpty ()) {
				continue;
			}

			result.Add(itemSlot.GetItem ());
		}

		return result;
	}

	public void SetUnselectSlot()
	{
		if (selectedSlot != null) {
			selectedSlot.SetSelect (false);
			selectedSlot = null;
		}
	}
	public void SetUnsuitableItems()
	{
		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			if (itemSlot.GetItem() == null) {
				continue;
			}

			itemSlot.SetSuitable (false);
		}
	}
	/// <summary>
	/// Only items of type Rune are marked suitable; other occupied slots are marked unsuitable, and
	/// empty slots are skipped.
	/// </summary>
	public void SetSuitableItems()
	{
		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			if (itemSlot.GetItem() == null) {
				continue;
			}
			if (itemSlot.GetItem ().itemType == ItemType.Rune) {
				itemSlot.SetSuitable (true);
				continue;
			}
			itemSlot.SetSuitable (false);
		}
	}

	public void SetUnselectSlots()
	{
		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			itemSlot.SetSelect (false);
		}
	}

	/// <summary>
	/// Clears selection in both inventories and the current character's suitability marks before
	/// selecting, so only this slot stays highlighted.
	/// </summary>
	public void SetSelectSlot(RuneItemSlot slot)
	{
		SingletonMono<Inventory>.Instance.SetUnselectSlots ();
		SetUnselectSlots ();

		InventoryCharacter character = PopupCharacter.Instance.GetCurrentInventoryCharacter ();
		if (character != null) {
			character.SetUnsuitableItems ();
		}

		slot.SetSelect (true);
		selectedSlot = slot;
	}

	public void SetSuitableItems(ItemInfo item)
	{
		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			if (itemSlot.GetItem() == null) {
				continue;
			}
				
			itemSlot.SetSuitable (true);
		}

	}
	
	public void AddItem(ItemInfo item, RuneItemSlot prevSelectedSlot = null)
	{		
		SetItem (item, prevSelectedSlot);
	}

	/// <summary>
	/// An explicit target slot takes the item as it is. Otherwise a stackable item joins the first
	/// slot with the same ID that is below max count, and failing that the first empty slot. If no
	/// slot is empty, the item is not placed and nothing reports it.
	/// </summary>
	void SetItem(ItemInfo item, RuneItemSlot prevSelectedSlot)
	{
		if (prevSelectedSlot != null) {
			prevSelectedSlot.SetItem (item);
		} else {
			RuneItemSlot itemSlot = GetItemSlot (item);
			if (itemSlot == null) {
				RuneItemSlot emptySlot = GetEmptyItemSlot ();
				if (emptySlot != null) {
					emptySlot.SetItem (item);
				}
			} else {
				itemSlot.IncreaseItem ();
			}
		}
	}

	RuneItemSlot GetItemSlot(ItemInfo item)
	{
		if (item.canStack == false) {
			return null;
		}

		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			if (itemSlot.GetItem () == null) {
				continue;
			}

			if (itemSlot.GetItem ().itemID == item.itemID && itemSlot.GetItem().IsMaxCount() == false) {
				return itemSlot;
			}
		}
		return null;		
	}


	/// <summary>
	/// Returns the first empty slot in index order, skipping any slot listed in excludeSlots, or
	/// null when none is left.
	/// </summary>
	public RuneItemSlot GetEmptyItemSlot(List<InventoryItemSlot> excludeSlots = null)
	{
		for (int i = 0; i < GetSlotCount (); i++) {
			GameObject slotObject = inventoryGrid.transform.Find ("RuneSlotCol" + i).gameObject;
			RuneItemSlot itemSlot = slotObject.GetComponent<RuneItemSlot> ();
			bool exclude = false;
			if(excludeSlots != null) {
				for(int j = 0; j < excludeSlots.Count; j++) {
					if(excludeSlots[j] == itemSlot) {
						exclude = true;
						break;
					}
				}
			}
			if(exclude) {
				continue;
			}
			if (itemSlot.IsEmpty ()) {
				return itemSlot;
			}
		}
		return null;		
	}

	/// <summary>
	/// Calls RemoveItem on the held item; RuneItemSlot listens on that item's removeItemEvent to
	/// empty itself. All selection borders are cleared afterwards.
	/// </summary>
	public bool RemoveSelectedItem()
	{
		if (selectedSlot == null) {
			return false;
		}

		selectedSlot.GetItem().RemoveItem();

		SetUnselectSlots ();

		return true;
	}

	public void OnClickRuneBonusInfo()
	{
		PopupRuneBonusInfo.Instance.Show (DataManager.Instance.userData);
	}
}

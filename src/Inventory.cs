/*
 * Keeps a grid of item slots in step with the saved user inventory and drives the item menu
 * buttons for it. The grid's rows are named "ItemSlotRowN" and each row's slots "SlotM", and
 * nearly every method walks them by name lookup in row-major order. Init builds the extra rows and
 * then refills the slots from the stored inventory list through AddItem, which stacks before it
 * takes an empty slot. UpdateMenuButton records the selected item and its caller and sets the
 * buttons; the OnClick handlers then act on selectedSlot, selectedItemInfo and updateMenuCaller.
 * Confirm popups are wired by adding a handler to a static event that removes itself when the
 * answer arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : SingletonMono<Inventory> {
	/// <summary>
	/// Parent of every slot row; rows are found under it by name, and its UIGrid is repositioned
	/// after each new row.
	/// </summary>
	public GameObject inventoryGrid;
	public GameObject expandButton;
	public UILabel expandTitle;
	public UILabel expandAmount;

	/// <summary>
	/// Set by SetSelectSlot and cleared by SetEnable, SetUnselectSlot, and by OnclickEquip when the
	/// slot is left holding ItemID.Nothing.
	/// </summary>
	public InventoryItemSlot selectedSlot;
	/// <summary>
	/// Written together with updateMenuCaller in UpdateMenuButton; the extract, equip and upgrade
	/// handlers read both.
	/// </summary>
	public ItemInfo selectedItemInfo;

	public UIButton upgradeButton;
	public UIButton equipButton;
	public UIButton extractMagicButton;
	public UIButton deleteButton;
	public UIButton openButton;

	/// <summary>
	/// May be an InventoryItemSlot, a RuneItemSlot or a CharInventoryItem; the upgrade, extract and
	/// delete handlers branch on its runtime type.
	/// </summary>
	public object updateMenuCaller;

	/// <summary>
	/// Essence total of the last extraction; the all-gear path resets it before summing, the
	/// single-item path overwrites it.
	/// </summary>
	public int extractedEssenceCount;

	public UILabel upgradeTitle;
	public UILabel equipTitle;
	public UILabel extractTitle;
	public UILabel deleteTitle;
	public UILabel openTitle;

	/// <summary>
	/// Set at the end of Init; until then GetEncodeData returns an empty string.
	/// </summary>
	bool isInited;

	/// <summary>
	/// Rows present before any expansion; added rows are numbered after these, so the first extra
	/// row is ItemSlotRow3.
	/// </summary>
	int defaultRowCount = 3;
	/// <summary>
	/// Rows built by AddSlotRow on this object, used only to number the next row's name.
	/// </summary>
	int addSlotCount;

	public UILabel giftItemCount;

	/// <summary>
	/// Filled by OnClickOpen from the opened item and read back through the singleton instance when
	/// the message is built.
	/// </summary>
	public AssetType gainAsset;
	public int gainAmount;

	#region private
	/// <summary>
	/// Returns the inventory to a no-selection state: buttons disabled, every slot unmarked, no
	/// selected slot or menu caller.
	/// </summary>
	public void SetEnable()
	{
		SetButtonsDisable ();
		SetUnselectSlots ();
		selectedSlot = null;
		updateMenuCaller = null;
	}

	/// <summary>
	/// Rows must exist before items are placed, because AddItem searches every row counted by
	/// GetSlotRowCount.
	/// </summary>
	public void Init()
	{
		expandTitle.text = Locale.Text ("Expand Slot:");

		// Only Korean and English move and resize the expand title; other languages keep the
		// prefab layout.
		if (DataManager.language == SystemLanguage.Korean) {
			expandTitle.transform.localPosition = new Vector3 (6.5f, 0.34f, 0);
			expandTitle.fontSize = 13;
		} else if (DataManager.language == SystemLanguage.English) {
			expandTitle.transform.localPosition = new Vector3 (6.5f, 1.08f, 0);
			expandTitle.fontSize = 13;
		}

		expandAmount.text = GetJewelAmountForSlotExpand ().ToString ();

		upgradeTitle.text = Locale.Text ("Upgrade Item");
		equipTitle.text = Locale.Text ("Mount");
		extractTitle.text = Locale.Text("Extract Magic");
		deleteTitle.text = Locale.Text("Delete");
		openTitle.text = Locale.Text ("Open");

		// Rebuilds one row per saved expansion; the default rows are not created here.
		for (int i = 0; i < Singleton<DataManager>.Instance.userData.expandInventoryRow; i++) {
			AddSlotRow();
		}

		for (int i = 0; i < Singleton<DataManager>.Instance.userData.gameInventoryDataList.Count; i++) {
			ItemInfo item = Singleton<DataManager>.Instance.userData.gameInventoryDataList [i];

			// Gear entries are placed as they are, keeping their own data.
			if (item.itemType == ItemType.Gear) {
				AddItem (item);
			} else {
				// Other entries are stored with a count and re-added one fresh ItemInfo at a time,
				// so stacking goes through the same GetItemSlot path as a newly gained item; a
				// count of 3 gives three AddItem calls.
				for (int j = 0; j < item.count; j++) {
					ItemInfo singleItem = Singleton<ItemData>.Instance.GetItem (item.itemID);
					AddItem (singleItem);
				}
			}
		}

		// From here GetEncodeData encodes the grid.
		isInited = true;

		SingletonMono<WWWManager>.Instance.ShowGiftList (false);
	}

	public void SetGiftItemCount(int count)
	{
		giftItemCount.text = count.ToString ();
	}

	void AddSlotRow()
	{
		// GetSlotRowCount already counts the row being built. With 3 default rows the button is
		// destroyed when the eighth extra row is built, so the row count tops out at 11 (3 + 8).
		if (GetSlotRowCount () >= 11) {
			// Once the grid reaches its last row, the button is removed so no further expansion
			// can be bought.
			DestroyObject (expandButton);
		}

		// Refreshes the price; DoExpand raises the saved expansion count first, so the label shows
		// the next tier.
		expandAmount.text = GetJewelAmountForSlotExpand ().ToString ();

		UIGrid grid = inventoryGrid.GetComponent<UIGrid> ();

		GameObject itemSlotRow = Util.CreateGameObject (GamePrefabType.UI, "ItemSlotRow");
		itemSlotRow.transform.parent = inventoryGrid.transform;
		itemSlotRow.transform.localScale = new Vector3 (1, 1, 1);
		itemSlotRow.transform.localPosition = Vector3.zero;
		// The name must continue the sequence that the "ItemSlotRow" + i lookups walk, so rows
		// have to be added in order.
		itemSlotRow.name = "ItemSlotRow" + (defaultRowCount + addSlotCount);
		addSlotCount++;

		// Lays the new row out within the grid.
		grid.Reposition ();
	}
	#endregion

	#region private functions
	/// <summary>
	/// If no stack and no empty slot is found, the item is not placed anywhere; callers that must
	/// not lose an item check CheckCanAdd first, as OnclickEquip does.
	/// </summary>
	public void AddItem(ItemInfo item)
	{
		SetItem (item);
	}

	/// <summary>
	/// Prefers raising an existing stack of the same item; only when none can take it does the item
	/// go into the first empty slot in row-major order.
	/// </summary>
	void SetItem(ItemInfo item) {

		InventoryItemSlot stackAvailSlot = GetItemSlot (item);

		if (stackAvailSlot == null) {
			InventoryItemSlot emptySlot = GetEmptyItemSlot ();
			if (emptySlot != null) {
				emptySlot.SetItem (item);
			}
		}
		else
			stackAvailSlot.IncreaseItem ();
	}

	/// <summary>
	/// Makes the same choice as SetItem without changing any slot: true if a stack or an empty slot
	/// is available.
	/// </summary>
	public bool CheckCanAdd(ItemInfo item)
	{
		InventoryItemSlot stackAvailSlot = GetItemSlot (item);

		if (stackAvailSlot == null) {
			InventoryItemSlot emptySlot = GetEmptyItemSlot ();
			if (emptySlot != null) {
				return true;
			}
			return false;
		}
		else
			return true;
	}

	/// <summary>
	/// Returns null at once for items that cannot stack; otherwise returns the first slot holding
	/// the same itemID whose item is not at its maximum count.
	/// </summary>
	InventoryItemSlot GetItemSlot(ItemInfo item) {
		
		if (!item.canStack)
			return null;
		
		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.GetItem () == null)
					continue;

				if (itemSlot.GetItem ().itemID == item.itemID) {
					if (!itemSlot.GetItem ().IsMaxCount (0)) {
						return itemSlot;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// excludeSlots lets a caller skip slots it has already chosen for other items; slots are
	/// compared by reference.
	/// </summary>
	InventoryItemSlot GetEmptyItemSlot(List<InventoryItemSlot> excludeSlots = null) {

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				bool exclude = false;
				if (excludeSlots != null) {
					for (int k = 0; k < excludeSlots.Count; k++) {
						if (excludeSlots [k] == itemSlot) {
							exclude = true;
							break;
						}
					}
				}

				if (exclude) {
					continue;
				}

				if (itemSlot.IsEmpty ()) {
					return itemSlot;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Collects other items with the same itemID and equipment type; the given instance is skipped
	/// by reference, so only its duplicates are returned.
	/// </summary>
	public List<ItemInfo> GetItemList(ItemInfo item) {

		List<ItemInfo> itemList = new List<ItemInfo> ();

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.IsEmpty ())
					continue;

				if (itemSlot.GetItem () == item)
					continue;

				if (itemSlot.GetItem ().equipmentType != item.equipmentType)
					continue;

				if (itemSlot.GetItem ().itemID != item.itemID) {
					continue;
				}

				itemList.Add (itemSlot.GetItem ());
			}
		}

		return itemList;
	}
		
	/// <summary>
	/// Matches by reference to the given ItemInfo, not by itemID.
	/// </summary>
	public void RemoveItem(ItemInfo item)
	{
		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.IsEmpty ())
					continue;

				if (itemSlot.GetItem () == item) {
					itemSlot.RemoveItem ();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sums GetCount over every slot holding the ID, so two stacks of 3 and 4 give 7.
	/// </summary>
	public int GetItemCount(ItemID itemID) {

		int count = 0;

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.IsEmpty ())
					continue;

				if (itemSlot.GetItem ().itemID != itemID)
					continue;

				count += itemSlot.GetItem ().GetCount ();
			}
		}

		return count;
	}
		
	/// <summary>
	/// Format: "id,level," for each occupied slot in row-major order, with a trailing comma. A
	/// stack writes its count as the level (ItemInfo.GetLevel).
	/// </summary>
	public string GetEncodeData()
	{
		string data = string.Empty;

		// Before Init finishes, an empty string is returned instead of encoding a partly built
		// grid.
		if (!isInited)
			return data;

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.IsEmpty ())
					continue;

				ItemInfo item = itemSlot.GetItem ();
				int itemID = (int)item.itemID;
				int itemLevel = item.GetLevel ();

				data += itemID + "," + itemLevel + ",";
			}
		}

		return data;
	}

	/// <summary>
	/// Takes the amount from matching slots in row-major order; the value Consume returns becomes
	/// the amount still to take from later slots.
	/// </summary>
	public void ConsumeItem(ItemID itemID, int amount)
	{
		int rest = amount;

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.IsEmpty ())
					continue;

				if (itemSlot.GetItem ().itemID != itemID)
					continue;

				rest = itemSlot.GetItem ().Consume (rest);

				// A slot whose stack reaches zero is emptied instead of showing a count of 0.
				if (itemSlot.GetItem ().GetCount () == 0) {
					itemSlot.SetEmpty ();
				} else {
					itemSlot.UpdateItemCount ();
				}

				// If the matching slots cannot cover the amount, the loop ends with the remainder
				// untaken.
				if (rest == 0)
					return;
			}
		}
	}

	/// <summary>
	/// Clears selection here and in the rune inventory and refreshes the suitability marks in the
	/// rune inventory and the open character popup before marking the new slot.
	/// </summary>
	public void SetSelectSlot(InventoryItemSlot slot) {
		SetUnselectSlots ();

		SingletonMono<RuneInventory>.Instance.SetUnselectSlot ();
		SingletonMono<RuneInventory>.Instance.SetUnsuitableItems ();

		InventoryCharacter charPopup = SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ();
		if (charPopup != null) {
			charPopup.SetUnsuitableItems ();
		}

		slot.SetSelect (true);

		selectedSlot = slot;
	}

	public void SetUnselectSlots() {
		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();
				itemSlot.SetSelect (false);
			}
		}
	}

	/// <summary>
	/// Clears only the remembered slot; SetUnselectSlots clears every slot in the grid.
	/// </summary>
	public void SetUnselectSlot() {
		if (selectedSlot != null) {
			selectedSlot.SetSelect (false);
			selectedSlot = null;
		}
	}

	/// <summary>
	/// Empty slots are left as they are; non-gear items and gear of another equipment type are
	/// marked unsuitable, and matching gear is marked by CanEquip for the character.
	/// </summary>
	public void SetSuitableItems(CharacterData characterData, EquipmentType equipmentType) {
		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot.IsEmpty ())
					continue;

				if (itemSlot.GetItem ().itemType != ItemType.Gear) {
					itemSlot.SetSuitable (false);
					continue;
				}

				if (itemSlot.GetItem ().equipmentType != equipmentType) {
					itemSlot.SetSuitable (false);
					continue;
				}

				itemSlot.SetSuitable (itemSlot.GetItem ().CanEquip (characterData));
			}
		}
	}

	/// <summary>
	/// Marks every slot suitable, empty ones included, which clears the marks from the other
	/// overload.
	/// </summary>
	public void SetSuitableItems() {
		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();
				itemSlot.SetSuitable (true);
			}
		}
	}

	/// <summary>
	/// Taken from the saved expansion count, not from addSlotCount; with 2 expansions the loops
	/// walk rows 0 to 4.
	/// </summary>
	int GetSlotRowCount() {
		return (defaultRowCount + Singleton<DataManager>.Instance.userData.expandInventoryRow);
	}

	/// <summary>
	/// Rows times columns; 5 rows of 6 columns give 30.
	/// </summary>
	int GetSlotsCount() {
		return GetSlotRowCount() * Singleton<DataManager>.Instance.userData.gameInventoryColCount;
	}

	/// <summary>
	/// Returns the stack slot only if it can take the whole amount; otherwise it returns the first
	/// empty slot not in excludeSlots. The stack slot is not checked against excludeSlots.
	/// </summary>
	public InventoryItemSlot GetAddItemSlot(ItemID itemID, int amount, List<InventoryItemSlot> excludeSlots) {

		ItemInfo singleItem = Singleton<ItemData>.Instance.GetItem (itemID);
		InventoryItemSlot stackAvailSlot = GetItemSlot (singleItem);

		if (stackAvailSlot == null) {
			return GetEmptyItemSlot (excludeSlots);
		}
		else {
			if (stackAvailSlot.GetItem ().CanIncreaseItem (amount)) {
				return stackAvailSlot;
			} else {
				return GetEmptyItemSlot (excludeSlots);
			}
		}
	}

	void UpdateSlots() {
		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();
			}
		}
	}
	#endregion

	#region slot expand
	public void OnClickExpand() {
		// Opens the purchase popup with this component as its context.
		SingletonMono<UIManager>.Instance.ShowPopup (PopupType.Purchase2, this);
	}

	public void DoExpand() {
		// The saved count goes up first, so AddSlotRow's GetSlotRowCount and price refresh already
		// include the new row.
		Singleton<DataManager>.Instance.userData.ExpandInventoryRow ();
		AddSlotRow ();
	}

	/// <summary>
	/// Price in jewels by expansions already made: 0 gives 1000, 1 gives 3000, 2 gives 5000, 3
	/// gives 10000, 4 gives 20000, and 5 or more gives 30000.
	/// </summary>
	public int GetJewelAmountForSlotExpand()
	{
		if (Singleton<DataManager>.Instance.userData.expandInventoryRow == 0) {
			return 1000;
		} else if (Singleton<DataManager>.Instance.userData.expandInventoryRow == 1) {
			return 3000;
		} else if (Singleton<DataManager>.Instance.userData.expandInventoryRow == 2) {
			return 5000;
		} else if (Singleton<DataManager>.Instance.userData.expandInventoryRow == 3) {
			return 10000;
		} else if (Singleton<DataManager>.Instance.userData.expandInventoryRow == 4) {
			return 20000;
		}
		return 30000;
	}
	#endregion

	#region sort
	/// <summary>
	/// Each DoSort moves at most one item, so the number of slots bounds the passes needed; 3 rows
	/// of 6 columns give 18 passes.
	/// </summary>
	public void OnClickSort() {
		for (int i = 0; i < GetSlotsCount (); i++) {
			DoSort ();
		}
	}

	/// <summary>
	/// Each pass also clears selection, buttons, suitability marks and the tooltip, here and in an
	/// open character popup.
	/// </summary>
	void DoSort() {
		SetUnselectSlots ();

		SetButtonsDisable ();

		SetSuitableItems ();

		SingletonMono<ItemTooltip>.Instance.DisapearTooltip ();

		if (SingletonMono<PopupCharacter>.Instance.IsOpen ()) {
			SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ().SetUnselectItems ();
			SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ().SetSuitableItems ();
		}

		InventoryItemSlot emptySlot = null;

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				// After the first empty slot is found, the next occupied slot after it is moved
				// into it and the pass ends, so items shift toward the front one at a time.
				if (emptySlot != null) {
					if (!itemSlot.IsEmpty()) {
						emptySlot.SetItem (itemSlot.GetItem ());
						itemSlot.SetEmpty ();
						return;
					}
				} else {
					if (itemSlot.IsEmpty ())
						emptySlot = itemSlot;
				}
			}
		}
	}
	#endregion

	#region menu buttons
	/// <summary>
	/// The direction comes from the equip title set by UpdateMenuButton: "Mount" moves the item out
	/// of this grid, anything else moves it back in.
	/// </summary>
	public void OnclickEquip() {
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip ();

		if (equipTitle.text == Locale.Text ("Mount")) {
			if (selectedItemInfo.itemType == ItemType.Rune) {
				// A rune goes to the rune inventory as a clone, and its inventory slot is emptied.
				SingletonMono<RuneInventory>.Instance.AddItem(selectedItemInfo.Clone(), null);
				selectedSlot.SetEmpty();
			}
			else {
				// The character popup returns an ItemInfo that is placed in the selected slot; if
				// it is ItemID.Nothing, the selection is dropped.
				ItemInfo itemInfo = SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ().SetItem (selectedSlot.GetItem ());
				selectedSlot.SetItem (itemInfo);
				if (itemInfo.itemID == ItemID.Nothing) {
					selectedSlot = null;
				}
			}
		}
		else {
			if (selectedItemInfo.itemType == ItemType.Rune) {
				// A rune is unmounted only if this inventory has room; otherwise the tooltip is
				// shown and the rune stays.
				if (SingletonMono<Inventory>.Instance.CheckCanAdd(selectedItemInfo)) {
					SingletonMono<Inventory>.Instance.AddItem (selectedItemInfo.Clone());
					SingletonMono<RuneInventory>.Instance.selectedSlot.SetEmpty ();
					SingletonMono<RuneInventory>.Instance.SetUnselectSlot ();
				}
				else {
					SingletonMono<GameTooltip>.Instance.Show (GameTooltipType.GetItem, Locale.Text("Inventory is full. You have to make\r\nan empty slot on your inventory."));
				}
			}
			else {
				// Here the caller must be a CharInventoryItem; its item is removed from the
				// character only after the room check passes.
				ItemInfo item = (updateMenuCaller as CharInventoryItem).GetItem ();
				if (SingletonMono<Inventory>.Instance.CheckCanAdd (item)) {
					item.RemoveItem ();
					AddItem(item.Clone()); // a clone keeps the enchant level
				}
				else {
					SingletonMono<GameTooltip>.Instance.Show (GameTooltipType.GetItem, Locale.Text("Inventory is full. You have to make\r\nan empty slot on your inventory."));
				}
			}
		}

		// Every branch ends with the selection and buttons cleared and the character popup's
		// suitability refreshed.
		SetUnselectSlots ();
		SetButtonsDisable ();

		if (SingletonMono<PopupCharacter>.Instance.IsOpen ()) {
			SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ().SetSuitableItems ();
		}
	}

	public void OnclickUpgrade() {

		SingletonMono<PopupSelectUpgrade>.Instance.Show (selectedItemInfo);
	}

	public void OnConfirmUpgrade(bool confirm) {
		// The handler removes itself first so it runs once for each time the popup is shown.
		PopupUpgrade.confirmPopupEvent -= OnConfirmUpgrade;

		if (confirm) {
			SingletonMono<PopupDoUpgrade>.Instance.Show (selectedItemInfo);
		}
	}

	public void SetItemUpgrade() {
		// Acts only on success; any caller that is neither kind of slot is treated as a
		// CharInventoryItem.
		if (SingletonMono<PopupUpgrade>.Instance.upgradeSuccess) {
			if (updateMenuCaller is InventoryItemSlot) {
				(updateMenuCaller as InventoryItemSlot).DoUpgrade ();
			} else if (updateMenuCaller is RuneItemSlot) {
				(updateMenuCaller as RuneItemSlot).DoUpgrade ();
			} else {
				(updateMenuCaller as CharInventoryItem).DoUpgrade ();
			}
		}
	}

	public void ShowItemTooltip() {
		if (SingletonMono<PopupUpgrade>.Instance.upgradeSuccess) {
			if (updateMenuCaller is InventoryItemSlot) {
				(updateMenuCaller as InventoryItemSlot).ShowTooltip ();
			} else if (updateMenuCaller is RuneItemSlot) {
				// For runes the tooltip comes from the rune inventory's selected slot, not from
				// the caller object.
				SingletonMono<RuneInventory>.Instance.selectedSlot.ShowTooltip ();
			} else {
				(updateMenuCaller as CharInventoryItem).ShowTooltip ();
			}
		}
	}

	public void DeleteFailedUpgradeItem() {
		// Runs only after a failed upgrade and removes the item from whichever holder the caller
		// is.
		if (!SingletonMono<PopupUpgrade>.Instance.upgradeSuccess) {
			if (updateMenuCaller is InventoryItemSlot) {
				(updateMenuCaller as InventoryItemSlot).RemoveItem();
			} else if (updateMenuCaller is RuneItemSlot) {
				(updateMenuCaller as RuneItemSlot).RemoveItem();
			} else {
				(updateMenuCaller as CharInventoryItem).RemoveItem();
			}
		}
	}

	public void OnClickMagicExtract() {
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip ();

		if (updateMenuCaller is InventoryItemSlot) { // rune doesn't have extract all option.
			// Only this popup has the extract-all toggle that ShowExtractResult reads.
			PopupConfirmMagicExtract.confirmPopupEvent += new ConfirmEventHandler (OnConfirmExtractEvent);
			SingletonMono<PopupConfirmMagicExtract>.Instance.Show ();
		} else {
			ConfirmPopup.confirmPopupEvent += new ConfirmEventHandler (OnConfirmExtractEvent);
			SingletonMono<UIManager>.Instance.ShowConfirmPopup (ConfirmPopupType.MagicExtract);
		}
	}

	void OnConfirmExtractEvent(bool confirm) {
		// Either answer ends this ask: a cancelled popup must not keep the handler for the next
		// unrelated OK.
		if (updateMenuCaller is InventoryItemSlot) {
			PopupConfirmMagicExtract.confirmPopupEvent -= OnConfirmExtractEvent;
		} else {
			ConfirmPopup.confirmPopupEvent -= OnConfirmExtractEvent;
		}
		if (confirm) {
			SetButtonsDisable ();

			// The result is shown after half a second, with the buttons already disabled so the
			// item cannot be used again meanwhile.
			Invoke ("ShowExtractResult", 0.5f);
		}
	}

	/// <summary>
	/// Gathers slots holding Common-quality gear only; these are what extract-all consumes.
	/// </summary>
	List<InventoryItemSlot> GetInventoryAllGear() {
		List<InventoryItemSlot> allItems = new List<InventoryItemSlot> ();

		for (int i = 0; i < GetSlotRowCount (); i++) {
			GameObject itemRows = inventoryGrid.transform.Find ("ItemSlotRow" + i).gameObject;
			for (int j = 0; j < Singleton<DataManager>.Instance.userData.gameInventoryColCount; j++) {
				GameObject slot = itemRows.transform.Find ("Slot" + j).gameObject;
				InventoryItemSlot itemSlot = slot.GetComponent<InventoryItemSlot> ();

				if (itemSlot == null)
					continue;

				if (itemSlot.GetItem () == null)
					continue;

				if (itemSlot.GetItem ().itemType != ItemType.Gear)
					continue;

				if (itemSlot.GetItem ().itemQuality != ItemQuality.Common)
					continue;
				
				allItems.Add (itemSlot);
			}
		}

		return allItems;
	}

	void ShowExtractResult() {
		// The toggle chooses between extracting all Common gear and extracting only the selected
		// item, and is reset afterwards.
		if (SingletonMono<PopupConfirmMagicExtract>.Instance.toggle.value) {
			extractedEssenceCount = 0;
			List<InventoryItemSlot> allGear = GetInventoryAllGear ();
			SetUnselectSlots ();
			for (int i = 0; i < allGear.Count; i++) {
				extractedEssenceCount += allGear [i].GetItem().GetExtractCount();
				// The gear slots are emptied only when the request came from an inventory slot.
				if (updateMenuCaller is InventoryItemSlot) {
					allGear [i].SetEmpty ();
				}
			}
			SingletonMono<PopupConfirmMagicExtract>.Instance.toggle.value = false;
		}
		else {
			extractedEssenceCount = selectedItemInfo.GetExtractCount ();

			if (updateMenuCaller is InventoryItemSlot) {
				selectedItemInfo.RemoveItem ();
				SetUnselectSlots ();
			} else if (updateMenuCaller is RuneItemSlot) {
				selectedItemInfo.RemoveItem ();
				SingletonMono<RuneInventory>.Instance.SetUnselectSlots ();
			} else {
				// An equipped item is removed through the character popup instead of through
				// RemoveItem.
				SingletonMono<PopupCharacter>.Instance.GetCurrentInventoryCharacter ().SetEmpty (updateMenuCaller as CharInventoryItem);
			}
		}

		SingletonMono<ItemTooltip>.Instance.DisapearTooltip ();

		SingletonMono<GameTooltip>.Instance.Show (GameTooltipType.GetItem, string.Format (Locale.Text ("You got the {0} essences."), extractedEssenceCount));

		// Items bought with the essence total are placed through AddItem, and the result is saved
		// to the server at once.
		List<ItemInfo> items = Singleton<ItemData>.Instance.GetMagicExtractedItem (extractedEssenceCount);
		for (int i = 0; i < items.Count; i++) {
			AddItem (items [i]);
		}

		Singleton<DataManager>.Instance.userData.ForceSaveToServer ();
	}

	public void OnClickDelete() {
		// The confirm handler is added just before the popup opens and removes itself on either
		// answer.
		ConfirmPopup.confirmPopupEvent += new ConfirmEventHandler (OnConfirmDeleteEvent);
		SingletonMono<UIManager>.Instance.ShowConfirmPopup (ConfirmPopupType.ItemDelete);
	}

	void OnConfirmDeleteEvent(bool confirm) {
		ConfirmPopup.confirmPopupEvent -= OnConfirmDeleteEvent;

		if (confirm) {
			// Runes are deleted through the rune inventory, and the buttons are disabled only if
			// that removal reports success.
			if (updateMenuCaller is RuneItemSlot) {
				if (SingletonMono<RuneInventory>.Instance.RemoveSelectedItem ()) {
					SetButtonsDisable ();
				}
			}
			else {
				// With no selected inventory slot, a confirmation does nothing.
				if (selectedSlot == null)
					return;

				selectedSlot.SetEmpty ();

				SetUnselectSlots ();
				SetButtonsDisable ();
			}
		}
	}

	public void OnClickOpen() {
		// The asset type is read first because the amount is asked for that type.
		gainAsset = selectedSlot.GetItem().GetGainAssetType();
		gainAmount = selectedSlot.GetItem().GetGainAmount(gainAsset);

		string gainAssetName = Locale.Text(SingletonMono<Inventory>.Instance.gainAsset.ToString());
		// The localized format takes the amount as {1} and the asset name as {0}.
		string message = string.Format (Locale.Text ("You got the {1} {0}."), gainAssetName, SingletonMono<Inventory>.Instance.gainAmount);
		SingletonMono<GameTooltip>.Instance.Show (GameTooltipType.GetItem, message);

		// The asset is credited with the chest-open reason before the chest's slot is emptied.
		Singleton<DataManager>.Instance.IncreaseAsset (gainAsset, gainAmount, AssetGainReason.ChestOpen);

		selectedSlot.SetEmpty ();
		SetUnselectSlots ();
		SetButtonsDisable ();
	}
	#endregion

	#region update buttons
	/// <summary>
	/// Records the caller and item, then sets each button from the item's type, where it was
	/// clicked, and the current character; an empty item disables every button.
	/// </summary>
	public void UpdateMenuButton(object caller, ItemInfo itemInfo) {
		updateMenuCaller = caller;
		selectedItemInfo = itemInfo;

		if (itemInfo.itemID != ItemID.Nothing) {
			if (itemInfo.itemType == ItemType.Rune) {
				// A rune clicked in the rune inventory can always be unmounted; a rune clicked
				// elsewhere can be mounted only while the rune inventory has an empty slot, and
				// otherwise the title keeps its last text.
				if (caller is RuneItemSlot) {
					equipButton.isEnabled = true;
					equipTitle.text = Locale.Text ("Unmount");
				}
				else {
					if (SingletonMono<RuneInventory>.Instance.GetEmptyItemSlot () == null) {
						equipButton.isEnabled = false;
					} else {
						equipTitle.text = Locale.Text ("Mount");
						equipButton.isEnabled = true;
					}
				}
			}
			else {
				// Gear and other items need an open character that CanEquip accepts; if the caller
				// is a CharInventoryItem, the button unmounts.
				CharacterData characterData = SingletonMono<PopupCharacter>.Instance.GetCurrentCharacterData ();

				if (characterData != null) {
					if (itemInfo.CanEquip (characterData)) {
						if (caller is CharInventoryItem) {
							equipButton.isEnabled = true;
							equipTitle.text = Locale.Text ("Unmount");
						} else {
							equipTitle.text = Locale.Text ("Mount");
							equipButton.isEnabled = true;
						}
					} else {
						equipButton.isEnabled = false;
					}
				} else {
					equipButton.isEnabled = false;
				}
			}

			// Extract, delete and open are hidden first, so that exactly one of them, or none, is
			// shown again below.
			extractMagicButton.gameObject.SetActive (false);
			deleteButton.gameObject.SetActive (false);
			openButton.gameObject.SetActive (false);

			extractMagicButton.isEnabled = false;
			deleteButton.isEnabled = false;
			openButton.isEnabled = false;

			// Gear and runes can be extracted and upgraded if CanUpgrade allows; consumables can
			// be opened; any other item can only be deleted.
			if (itemInfo.itemType == ItemType.Gear || itemInfo.itemType == ItemType.Rune) {
				upgradeButton.isEnabled = itemInfo.CanUpgrade ();

				extractMagicButton.gameObject.SetActive (true);
				extractMagicButton.isEnabled = true;
			}
			else {
				upgradeButton.isEnabled = false;
				extractMagicButton.isEnabled = false;

				if (itemInfo.itemType == ItemType.Consumeable) {
					openButton.gameObject.SetActive (true);
					openButton.isEnabled = true;
				} else {
					deleteButton.gameObject.SetActive (true);
					deleteButton.isEnabled = true;
				}
			}
		}
		else {
			SetButtonsDisable ();
		}
	}

	/// <summary>
	/// Disables the menu buttons without hiding them; UpdateMenuButton decides which are visible.
	/// </summary>
	public void SetButtonsDisable() {
		equipButton.isEnabled = false;
		upgradeButton.isEnabled = false;
		extractMagicButton.isEnabled = false;
		deleteButton.isEnabled = false;
		openButton.isEnabled = false;
	}

	public void ResetButtons() {
		// Resets only the equip button; the other buttons keep their state.
		equipButton.isEnabled = false;
	}
	#endregion

	#region open character popup
	/// <summary>
	/// Toggles the character popup: closes it if open, opens it otherwise.
	/// </summary>
	public void OnClickOpenCharacter() {
		if (SingletonMono<PopupCharacter>.Instance.IsOpen ()) {
			SingletonMono<PopupCharacter>.Instance.Close ();
		} else {
			SingletonMono<PopupCharacter>.Instance.Open ();
		}
	}
	#endregion
}

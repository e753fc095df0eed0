/*
 * Shows one equipped-item slot of a character panel and keeps the character data and stat display
 * in step with the item it holds. SetParent must run before SetItem or a click, because both use
 * the parent panel. SetItem subscribes to the item's removal event, and when that event fires the
 * slot asks the parent to empty it. A click either selects the slot and has the rune and main
 * inventories refresh their selection and suitability, or, in view-only mode, only shows the
 * tooltip.
 */
using UnityEngine;
using LitJson;

public class CharInventoryItem : MonoBehaviour {

	public GameObject back;
	public UISprite itemSprite;
	public GameObject itemLevel;
	public UILabel level;
	public GameObject select;
	public GameObject suitable;

	private ItemInfo itemInfo;
	private InventoryCharacter parent;
	private EquipmentType equipmentType;
	/// <summary>
	/// When true, clicks skip every selection and inventory update, and SetItem moves the slot onto
	/// the Popup layer after 0.3 seconds.
	/// </summary>
	private bool justView;

	public void OnClickItem() {
		if(!justView) {
			parent.SetUnselectItems();
			parent.SetSuitableItems();
			SetSelect(true);
			
			SingletonMono<RuneInventory>.Instance.SetUnselectSlot();
			SingletonMono<RuneInventory>.Instance.SetUnsuitableItems();
			
			SingletonMono<Inventory>.Instance.SetUnselectSlot();
			SingletonMono<Inventory>.Instance.SetSuitableItems(parent.GetCharacterData(), equipmentType);
			SingletonMono<Inventory>.Instance.UpdateMenuButton(this, itemInfo);
		}
		SingletonMono<ItemTooltip>.Instance.ShowTooltip(transform.position, itemInfo, this, 2f, 20);
	}

	public void SetSelect(bool select) {
		if(this.select != null) {
			this.select.SetActive(select);
		}
	}

	public void SetParent(InventoryCharacter parent, EquipmentType equipmentType) {
		this.parent = parent;
		this.equipmentType = equipmentType;
	}

	public void SetItem(ItemInfo item, bool justView = false) {
		// Detaches from the previous item first, so only the item now shown can empty this slot.
		if(this.itemInfo != null) {
			this.itemInfo.removeItemEvent -= OnRemoveItemEvent;
		}

		this.itemInfo = item;
		this.justView = justView;
		item.removeItemEvent += OnRemoveItemEvent;

		if(itemInfo.itemID == ItemID.None) {
			if(itemSprite != null) {
				itemSprite.gameObject.SetActive(false);
			}

			if(itemLevel != null) {
				itemLevel.gameObject.SetActive(false);
			}

			SetSelect(false);
		}
		else {
			// Unlike the empty branch, this branch uses these references without null checks, so
			// they must be assigned. The item is also written into the character data under its
			// own equipment type.
			itemSprite.gameObject.SetActive(true);
			itemLevel.gameObject.SetActive(true);
			itemSprite.spriteName = itemInfo.sprite;
			level.text = itemInfo.level.ToString();
			this.parent.GetCharacterData().SetItem(item, item.equipmentType);
			this.parent.UpdateStatInfo();
		}

		if(justView) {
			Invoke("SetFocus", 0.3f);
		}
	}

	void OnRemoveItemEvent() {
		itemInfo.removeItemEvent -= OnRemoveItemEvent;
		RemoveItem();
	}

	void SetFocus() {
		Util.SetLayer(transform, LayerType.Popup);
	}

	public void SetSuitable(bool isSuitable) {
		// The marker is shown when the item is not suitable, so its active state is the inverse of
		// the argument.
		if(!isSuitable) {
			suitable.SetActive(true);
		}
		else {
			suitable.SetActive(false);
		}
	}

	public ItemInfo GetItem() {
		return itemInfo;
	}

	public void DoUpgrade() {
		itemInfo.DoUpgrade();
		level.text = itemInfo.level.ToString();
		this.parent.UpdateStatInfo();
	}

	public void ShowTooltip() {
		SingletonMono<ItemTooltip>.Instance.ShowTooltip(transform.position, itemInfo, this, 2f, 7);
	}

	public void RemoveItem() {
		parent.SetEmpty(this);
		parent.UpdateStatInfo();
	}
}

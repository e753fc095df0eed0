/*
 * Drives one shop entry for a random equipment box: either the epic box paid in jewels, or the
 * legend/artifact box sold through the store purchase call. Init fills the labels for the
 * configured itemType, and OnViewInfo opens the matching info popup. OnPurchase draws the concrete
 * item first, and only then checks inventory room and takes payment.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomBoxItem : MonoBehaviour
{
	public RandomBoxItemType itemType;
	public UILabel title;
	public UILabel content;
	public UILabel amount;

	public void Init()
	{
		if (itemType == RandomBoxItemType.Epic) {
			title.text = Locale.Text ("Epic Item Random Box");
			content.text = Locale.Text ("You can get an epic item by random.");
			amount.text = string.Format ("{0:n0}", DataManager.epicRandomItemNeedJewel);
		} else {
			title.text = Locale.Text ("Legend~Artifact Item Random Box");
			content.text = Locale.Text ("You can get a legend item or an artifact item by random.");
			amount.text = Locale.Text ("3.49$");
		}
	}
		
	public void OnViewInfo()
	{
		if (itemType == RandomBoxItemType.Epic) {
			PopupEpicRandomBox.Instance.Show ();
		} else {
			PopupLegendRandomBox.Instance.Show ();
		}
	}

	public void OnPurchase()
	{
		ItemInfo purchaseItem = null;
		if (itemType == RandomBoxItemType.Epic) {
			List<ItemInfo> itemList = ItemData.Instance.GetItemList (ItemType.Equipment, ItemQuality.Epic);
			// The int overload of Random.Range excludes its upper bound, so every index from 0 to
			// Count-1 can be drawn.
			purchaseItem = itemList [Random.Range (0, itemList.Count)].Clone ();
		} else {
			// seed lies in [0,1], and at or below 0.05 the box gives an artifact, about one draw
			// in twenty. For example, seed 0.03 picks Artifact and seed 0.4 picks Legend.
			float seed = Random.Range (0.0f, 1.0f);
			ItemQuality purchaseQuality = ItemQuality.Legend;
			if (seed <= 0.05f) {
				purchaseQuality = ItemQuality.Artifact;
			}
			List<ItemInfo> itemList = ItemData.Instance.GetItemList (ItemType.Equipment, purchaseQuality);
			purchaseItem = itemList [Random.Range (0, itemList.Count)].Clone ();
		}

		// The item is drawn before anything is paid so that the room check tests that exact item.
		// When the inventory cannot take it, nothing is charged.
		if (Inventory.Instance.CheckCanAdd (purchaseItem)) {
			if (itemType == RandomBoxItemType.Epic) {
				if (DataManager.Instance.IsConsumeableAsset (AssetType.Jewel, DataManager.epicRandomItemNeedJewel)) {
					DataManager.Instance.ConsumeAsset (AssetType.Jewel, DataManager.epicRandomItemNeedJewel);
					Inventory.Instance.AddItem (purchaseItem);
					GameTooltip.Instance.Show (GameTooltipType.GetItem, Locale.Text ("You got the item."));
				} else {
					UIManager.Instance.ShowConfirmPopup (ConfirmPopupType.NotEnoughRuby);
				}
			} else {
				// The legend box does not charge jewels here; it hands the already drawn item to
				// the store purchase under product ID itembox1.
				UIAPManager.Instance.DoPurchase ("itembox1", purchaseItem);
			}
		} else {
			GameTooltip.Instance.Show (GameTooltipType.GetItem, Locale.Text("Inventory is full. You have to make\r\nan empty slot on your inventory.")); 
		}
	}
}

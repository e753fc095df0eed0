/*
 * Shows one received gift of gold, jewels or an item, and lets the player claim it. SetData picks
 * the icon and label by asset type. Claiming disables the button, asks WWWManager to delete the
 * gift, credits the asset and reports the result in a GameTooltip. If the item does not fit in the
 * inventory, nothing is claimed and the button is enabled again.
 */
using UnityEngine;

public class GiftBoxItem : MonoBehaviour {
	public UISprite icon;
	public UILabel label;
	
	public UILabel buttonLabel;
	public UIButton button;
	
	GiftInfo giftInfo;
	
	/// <summary>
	/// This is set only for Item gifts.
	/// </summary>
	ItemInfo item;
	
	public void SetData(GiftInfo giftInfo) {
		this.giftInfo = giftInfo;
		
		buttonLabel.text = Locale.Text("Receive");
		
		if (giftInfo.assetType == AssetType.Gold) {
			icon.spriteName = "0063_money_64";
			icon.GetComponent<UIButton>().normalSprite = "0063_money_64";
			
			label.text = string.Format("{0} {1}{2}", Locale.Text("Gold"), giftInfo.amount, Locale.Text("ea"));
		}
		else if (giftInfo.assetType == AssetType.Jewel) {
			icon.spriteName = "Gems_01";
			icon.GetComponent<UIButton>().normalSprite = "Gems_01";
			
			label.text = string.Format("{0} {1}{2}", Locale.Text("Jewel"), giftInfo.amount, Locale.Text("ea"));
		}
		else if (giftInfo.assetType == AssetType.Item) {
			item = Singleton<ItemData>.Instance.GetItem(giftInfo.itemID);
			icon.spriteName = item.sprite;
			icon.GetComponent<UIButton>().normalSprite = item.sprite;
			
			label.text = item.GetItemName();
		}
	}
	
	public void OnClickItemInfo() {
		// Gifts with no item ID open no item tooltip.
		if (giftInfo.itemID == ItemID.None)
			return;
		
		SingletonMono<ItemTooltip>.Instance.ShowTooltip(icon.transform.position, item, this, 1, 7);
	}
	
	public void OnClickGet() {
		if (button.isEnabled) {
			SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
			
			// Disabling the button before GetItem means a second click cannot claim the gift
			// twice.
			button.isEnabled = false;
			GetItem();
		}
	}
		
	public void OnClick() {
		OnClickGet();
	}
	
	public void GetItem() {
		if (giftInfo.assetType == AssetType.Gold) {
			// The gift is deleted on the server before the asset is credited.
			SingletonMono<WWWManager>.Instance.DeleteGift(this, giftInfo.no);
			Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Gold, giftInfo.amount, AssetGainReason.Gift);
			SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Custom, string.Format (Locale.Text("You got the {0} golds."), giftInfo.amount));
		}
		else if (giftInfo.assetType == AssetType.Jewel) {
			SingletonMono<WWWManager>.Instance.DeleteGift(this, giftInfo.no);
			Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, giftInfo.amount, AssetGainReason.Gift);
			SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Custom, string.Format (Locale.Text("You got the {0} jewels."), giftInfo.amount));
		}
		else if (giftInfo.assetType == AssetType.Item) {
			// Space is checked before deleting the gift, so a full inventory leaves the gift in
			// place and re-enables the button for a retry.
			if (SingletonMono<Inventory>.Instance.CheckCanAdd(item)){
				SingletonMono<WWWManager>.Instance.DeleteGift(this, giftInfo.no);
				SingletonMono<Inventory>.Instance.AddItem(item);
				SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Custom, Locale.Text("You got the item."));
			}
			else {
				button.isEnabled = true;
				SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Custom, Locale.Text("Inventory is full. You have to make\r\nan empty slot on your inventory."));
			}
		}
	}
}

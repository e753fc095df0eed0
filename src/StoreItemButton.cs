/*
 * Handles one store button whose amount field selects what it sells. When both asset types are
 * Jewel, amount picks a store product ID, or, for 0 and 5, a one-time 30-minute buff recorded in
 * PlayerPrefs. Otherwise the button trades amount of needAsset for totalAmount of assetType.
 */
using UnityEngine;

public class StoreItemButton : MonoBehaviour {
	public UILabel title;
	public UILabel bonus;
	public UIButton button;

	public int amount = 0;
	public int totalAmount = 0;

	public AssetType assetType = AssetType.Jewel;
	public AssetType needAsset = AssetType.Jewel;

	string purchase;

	void Start() {
		if (amount == 0) {
			// These PlayerPrefs flags keep the 0 and 5 buttons disabled across launches once they
			// have been used.
			if (PlayerPrefs.GetInt ("AutoRestart30Min") == 1) {
				SetButtonDisable ();
			}
		} else if (amount == 5) {
			if (PlayerPrefs.GetInt ("GameSpeedUp30Min") == 1) {
				SetButtonDisable ();
			}
		}
	}

	public void SetButtonDisable()
	{
		if (amount == 0 || amount == 5) {
			button.isEnabled = false;
		}
	}


	public void OnClickPurchase()
	{		
		if (needAsset == AssetType.Jewel && assetType == AssetType.Jewel) {

			if (amount == 0) {
				PlayerPrefs.SetInt ("AutoRestart30Min", 1);
				SetButtonDisable ();
				DataManager.Instance.userData.AddStoreItemBuff (StoreItemType.MagicItemFind30Min);
			} else if (amount < 5) {
				// Amounts 1 to 4 map to product IDs auto1 to auto4, and 6 to 9 map to speed1 to
				// speed4. Other amounts, such as 10, become jewel plus the amount.
				string purchase = "auto" + amount;	
				UIAPManager.Instance.DoPurchase (purchase);
			} else if(amount == 5) {
				PlayerPrefs.SetInt ("GameSpeedUp30Min", 1);
				SetButtonDisable ();
				DataManager.Instance.userData.AddStoreItemBuff (StoreItemType.GameSpeedUp30Min);
			} else if (amount < 10) {
				string purchase = "speed" + (amount - 5);
				UIAPManager.Instance.DoPurchase (purchase);
			} else if (amount == 11) {
				this.purchase = "vip1";
				UIAPManager.Instance.DoPurchase (this.purchase);
			} else if (amount == 12) {
				this.purchase = "vip2";
				UIAPManager.Instance.DoPurchase (this.purchase);
			} else {
				string purchase = "jewel" + amount;
				UIAPManager.Instance.DoPurchase (purchase);
			}
		} else {
			// Trading only happens when needAsset covers amount; otherwise the not-enough popup is
			// shown and nothing changes.
			if(DataManager.Instance.IsConsumeableAsset (needAsset, amount) == true) {
				DataManager.Instance.ConsumeAsset(needAsset, amount);
				DataManager.Instance.IncreaseAsset (assetType, totalAmount, AssetGainReason.ChangeInStore);
			} else {
				UIManager.Instance.ShowConfirmPopup (ConfirmPopupType.NotEnoughRuby);
			}
		}
	}
}

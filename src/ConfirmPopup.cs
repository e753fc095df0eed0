/*
 * Shows one shared confirm or notice popup at a fixed path under "UI Root" and picks its message
 * and button text by ConfirmPopupType. ShowPopup plays the open animation and schedules SetFocus
 * one second later; SetFocus moves input and layers to the popup and pauses the battle. OK and
 * Close play the close animation and report the result through two static events, so every
 * subscriber hears about every popup. Close always cancels the pending SetFocus, and OK does so
 * for every type except GameQuit. After a completed magic extract, UI input is handed back one
 * second after closing.
 */
using UnityEngine;

/// <summary>
/// Raised with no arguments whenever the popup closes through OK or Close, after the confirm result
/// has been reported.
/// </summary>
public delegate void CloseEventHandler();
/// <summary>
/// Receives true from OK and false from Close. The OK of a GameQuit popup raises neither event.
/// </summary>
public delegate void ConfirmEventHandler(bool ok);

public class ConfirmPopup : MonoBehaviour {
	public UILabel content;
	public UILabel buttonTitle;

	private ConfirmPopupType popupType;
	/// <summary>
	/// Extra text for the gift and rare-item messages. The one-argument ShowPopup leaves the last
	/// stored value in place.
	/// </summary>
	private string add;

	/// <summary>
	/// These events are static, so every instance shares the subscribers, and handlers stay
	/// attached until they remove themselves.
	/// </summary>
	public static event CloseEventHandler closePopupEvent;
	public static event ConfirmEventHandler confirmPopupEvent;
	
	void Start () {
		
	}

	void Update () {
		
	}


	public void ShowPopup(ConfirmPopupType cpt, string add) {
		this.add = add;
		ShowPopup(cpt);
	}


	/// <summary>
	/// Runs through Invoke one second after ShowPopup. Input moves to the Popup layer, the whole UI
	/// root is set to the UI layer, the popup panel alone is set to Popup, and the battle is
	/// paused.
	/// </summary>
	private void SetFocus() {
		SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
		Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
		Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupConfirm/Popup").transform, LayerType.Popup);
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
	}
	
	public void ShowPopup(ConfirmPopupType cpt) {
		Invoke("SetFocus", 1f);
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		GameObject panelPopup = GameObject.Find("/UI Root/Popup/PopupConfirm/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(panelPopup, PopupAnimationType.Open);

		// popupType decides what OK does later. A type with no branch below leaves the previous
		// texts on screen.
		popupType = cpt;

		if(cpt == ConfirmPopupType.GameQuit) {
			content.text = Locale.Text("Do you want to quit?");
			buttonTitle.text = Locale.Text("Quit");
		}
		else if(cpt == ConfirmPopupType.AllocateUnit) {
			content.text = Locale.Text("Do you want to assign?");
			buttonTitle.text = Locale.Text("Change formation");
		}
		else if(cpt == ConfirmPopupType.UnallocateUnit) {
			content.text = Locale.Text("Do you want to unassign?");
			buttonTitle.text = Locale.Text("Unassign Unit");
		}
		else if(cpt == ConfirmPopupType.NotEnoughRuby) {
			content.text = Locale.Text("Not enough jewel.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NotEnoughHeart) {
			content.text = Locale.Text("Not enough heart for PvP.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NotEnoughUnitCount1) {
			content.text = Locale.Text("The fewer units placed in the unit slot.\r\n* Require 4 or more units.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NotEnoughUnitCount2) {
			content.text = Locale.Text("The fewer units placed in the unit slot.\r\n* Require 6 or more units.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NotEnoughBattlePower) {
			content.text = Locale.Text("Not enough battle power.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NotEnoughBattleDelay) {
			// Several messages read live values from other singletons when the popup is shown, so
			// those values must be set before ShowPopup. This one reads the remaining PvP wait;
			// later branches read the daily reward, the extracted essence count, the gained asset
			// and amount, upgrade or synthesis success, and the purchased amount.
			content.text = string.Format(Locale.Text("You can PvP after {0}."), Singleton<DataManager>.Instance.userData.GetPvPRemainTime());
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NotFoundOpponent) {
			content.text = Locale.Text("We couldn't find a suitable opponent.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.CantAllSlotEmpty) {
			content.text = Locale.Text("You should assign on the slot at least one more unit.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.DailyQuest) {
			content.text = string.Format(Locale.Text("If you complete a quest, you can get the {0} jewels."), SingletonMono<DailyQuest>.Instance.GetRewardCount());
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.MagicExtract) {
			content.text = Locale.Text("Do you want to extract the magic?");
			buttonTitle.text = Locale.Text("Extract Magic");
		}
		else if(cpt == ConfirmPopupType.MagicExtractComplete) {
			content.text = string.Format(Locale.Text("You got the {0} essences."), SingletonMono<Inventory>.Instance.extractedEssenceCount);
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.ItemDelete) {
			content.text = Locale.Text("Do you want to delete the item?");
			buttonTitle.text = Locale.Text("Delete");
		}
		// 아이템 상자에서 보상을 얻었을때
		else if(cpt == ConfirmPopupType.ItemOpen) {
			// The asset enum name is localized too, and the format puts the amount ({1}) before
			// the name ({0}). For example, amount 3 reads "You got the 3" followed by the
			// translated name.
			string gainAssetText = Locale.Text(SingletonMono<Inventory>.Instance.gainAsset.ToString());
			content.text = string.Format(Locale.Text("You got the {1} {0}."), gainAssetText, SingletonMono<Inventory>.Instance.gainAmount);
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.ItemUpgrade) {
			if(SingletonMono<PopupUpgrade>.Instance.upgradeSuccess) {
				content.text = Locale.Text("The item upgrade was successful.");
			}
			else {
				content.text = Locale.Text("The item upgrade was failed.");
			}

			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.ItemSynthesis) {
			if(SingletonMono<PopupSynthesis>.Instance.synthesisSuccess) {
				content.text = Locale.Text("The synthesis item was successful.");
			}
			else {
				content.text = Locale.Text("The synthesis item was failed.");
			}
			
			buttonTitle.text = Locale.Text("Confirm");
		}
		// 인벤토리에 자리가 없어서 열리지 않을때
		else if(cpt == ConfirmPopupType.InventoryIsFull) {
			content.text = Locale.Text("Inventory is full. You have to make\r\nan empty slot on your inventory.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		// 젬을 구입했을때
		else if(cpt == ConfirmPopupType.Purchased) {
			content.text = string.Format(Locale.Text("You have purchased the {0} jewels."), SingletonMono<UIAPManager>.Instance.purchasedAmount);
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.PurchasedBuff) {
			content.text = Locale.Text("The item purchase was successfully.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.GiftJewel) {
			// Formats add exactly as given, so the caller must pass the amount already as text.
			content.text = string.Format(Locale.Text("You got the {0} jewels."), add);
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.GiftGold) {
			content.text = string.Format(Locale.Text("You got the {0} golds."), add);
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.GiftItem) {
			content.text = Locale.Text("You got the item.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.SendContact) {
			content.text = Locale.Text("We will respond within 24 hours.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NeedToLoginToGPGS) {
			content.text = Locale.Text("The Google Play account login is required.");
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.ConfirmUpgrade) {
			content.text = Locale.Text("Upgrading the item is destroyed when failure.\r\nHowever do you want to upgrade?");
			buttonTitle.text = Locale.Text("Upgrade");
		}
		else if(cpt == ConfirmPopupType.ConfirmSynthesis) {
			content.text = Locale.Text("Do you want to synthesize the item?");
			buttonTitle.text = Locale.Text("Item Synthesis");
		}
		else if(cpt == ConfirmPopupType.GetRareItem) {
			// Appends the item name from add after the localized prefix instead of formatting it
			// into the text.
			content.text = Locale.Text("You have got the item: ") + add;
			buttonTitle.text = Locale.Text("Confirm");
		}
		else if(cpt == ConfirmPopupType.NeedToUpdate) {
			content.text = Locale.Text("You have to update the latest version.");
			buttonTitle.text = Locale.Text("Confirm");
		}
	}

	public void OnClickOK() {
		// After a completed magic extract, the camera event mask returns to UI one second later.
		// This popup does not reset the mask for any other type.
		if(popupType == ConfirmPopupType.MagicExtractComplete) {
			Invoke("SetUIFocus", 1f);
		}

		// A quit request only calls GameQuit: it raises no events and plays no close animation.
		if(popupType == ConfirmPopupType.GameQuit) {
			SingletonMono<GameManager>.Instance.GameQuit();
		}
		else {
			CancelInvoke("SetFocus"); // a popup closed within a second takes no focus later
			if(confirmPopupEvent != null) {
				// The result is reported before the close event and before the close animation
				// starts.
				confirmPopupEvent(true);
			}


			if(closePopupEvent != null) {
				closePopupEvent();
			}

			GameObject panelPopup = GameObject.Find("/UI Root/Popup/PopupConfirm/Popup");
			SingletonMono<UIManager>.Instance.PopupAnimation(panelPopup, PopupAnimationType.Close);
			

		}
		
		
	}

	/// <summary>
	/// Restores UI-layer input after a completed magic extract, and logs each call.
	/// </summary>
	private void SetUIFocus() {
		Debug.Log("SetUIFocus");
		SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.UI);
	}

	public void OnClickClose() {
		// Unlike OK, Close starts the close animation before raising the events, and reports false
		// as the result.
		CancelInvoke("SetFocus");
		if(popupType == ConfirmPopupType.MagicExtractComplete) {
			Invoke("SetUIFocus", 1f);
		}
		
		GameObject panelPopup = GameObject.Find("/UI Root/Popup/PopupConfirm/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(panelPopup, PopupAnimationType.Close);

		if(confirmPopupEvent != null) {
			confirmPopupEvent(false);
		}
		
		if(closePopupEvent != null) {
			closePopupEvent();
		}
	}


}

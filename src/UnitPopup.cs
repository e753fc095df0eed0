/*
 * Runs the formation popup: a row of character slots, one selected at a time, whose units can be
 * emptied, replaced or bought. ShowPopup subscribes to the purchase, confirm and long-touch events
 * and pauses the battle. OnClickClose removes those subscriptions and resumes the battle. It then
 * either restarts the game, when slot changes have set needToRestart, or selects the chosen
 * character button. emptyIndex holds the slot that a pending confirm or purchase popup refers to.
 * UnitItem and UnitSlotItem call back into UpdateSlots, SetEmpty and DoUnselectedSlotItems, each
 * of which refreshes every registered UnitItem.
 */
using UnityEngine;

public class UnitPopup : SingletonMono<UnitPopup> {
	/// <summary>
	/// This is the slot that UnitItem.SetFormation assigns to and that is highlighted. ShowPopup,
	/// DoUnselectedSlotItems and the unassign confirm all set it.
	/// </summary>
	public int selectIndex = 0;
	public UnitSlotItem[] slotItems;
	public GameObject popup;
	/// <summary>
	/// Set once a slot change needs a full restart. While it is set, further changes skip their
	/// confirm popups, and OnClickClose restarts the game and clears it.
	/// </summary>
	public bool needToRestart = false;
	public bool needReposition = false;
	/// <summary>
	/// -1 means no slot is waiting on a confirm or purchase popup.
	/// </summary>
	int emptyIndex = -1;

	void Start () {
	}
	
	void Update () {
	}

	void OnDestroy () {
		// A scene loaded while the popup is open destroys it without OnClickClose.
		DeviceManager.longTouchEvent -= OnLongTouchEvent;
		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		PurchasePopup3.closePopupEvent -= OnClosePopupEvent;
		ConfirmPopup.closePopupEvent -= OnClosePopupEvent;
	}
	
	/// <summary>
	/// After a purchase or confirm popup closes, focus and slots are restored. A slot that was just
	/// bought, and is now open, becomes the selected one.
	/// </summary>
	void OnClosePopupEvent () {
		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		SetFocus(true);
		UpdateSlots();
		if(emptyIndex != -1 && DataManager.Instance.GetCharacterSlotData(emptyIndex).isOpen == true) {
			DoUnselectedSlotItems(slotItems[emptyIndex]);
			slotItems[emptyIndex].SetSelected(true);
		}		
		emptyIndex = -1;
	}

	void OnLongTouchEvent (Vector2 touchPos) {
		Camera camera = SingletonMono<UIManager>.Instance.uiCamera.GetComponent<Camera>();
		Ray ray = camera.ScreenPointToRay(touchPos);
		// Every collider under the touch is checked, and the last hit carrying UIDragScrollView
		// decides the slot.
		RaycastHit[] hit = Physics.RaycastAll(ray);
		int slotIndex = -1;
		
		for(int i=0; i<hit.Length; i++) {
			UIDragScrollView udsv = hit[i].transform.GetComponent<UIDragScrollView>();
			if(udsv != null ) {
				string s = hit[i].transform.name;
				// The slot index is the last character of the hit object's name, so only one digit
				// is read: a name ending in 3 gives slot 3.
				slotIndex = int.Parse(s.Substring(s.Length-1, 1));
			}
		}
		
		if(slotIndex != -1) {
			SetEmpty(slotIndex);
		}
	}
	
	/// <summary>
	/// Finds the first slot holding unitID and handles it as SetEmpty(index). If no slot holds the
	/// unit, nothing happens.
	/// </summary>
	public void SetEmpty(UnitID unitID) {
		for(int i=0; i<Global.MAX_CHARACTER_SLOT; i++) {	
			if(DataManager.Instance.GetCharacterSlotData(i).allocatedUnitID == unitID) {
				SetEmpty(i);
				break;				
			}			
		}
	}
	
	public void SetEmpty(int index) {
		// Recorded before any popup opens, so that OnConfirmPopupEvent or OnClosePopupEvent knows
		// which slot to act on.
		emptyIndex = index;
		if(DataManager.Instance.GetCharacterSlotData(index).isOpen == true) {
			if(DataManager.Instance.GetCharacterSlotData(emptyIndex).allocatedUnitID != UnitID.NONE) {
				// Once a restart is pending, the unassign is applied at once without asking.
				if(needToRestart == false) {
					ConfirmPopup.confirmPopupEvent += OnConfirmPopupEvent;
					SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.UnallocateUnit);
				} else {
					OnConfirmPopupEvent(true);
				}
				
			}
		} else {
			// A closed slot opens the purchase popup for the character button at the same index,
			// so slot and button indices must line up.
			CharacterButton cb = SingletonMono<UIManager>.Instance.characterButtons[index];
			SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, cb);
			PurchasePopup2.closePopupEvent += OnClosePopupEvent;
		}
	}	
	
	void OnConfirmPopupEvent (bool confirm)
	{
		ConfirmPopup.confirmPopupEvent -= OnConfirmPopupEvent;
		if(confirm == true) {			
			// The emptied slot becomes the selected one, so a unit can be assigned to it next.
			selectIndex = emptyIndex;
			DoUnselectedSlotItems(slotItems[selectIndex]);
			DataManager.Instance.GetCharacterSlotData(emptyIndex).allocatedUnitID = UnitID.NONE;
			UpdateSlots();
			slotItems[selectIndex].SetSelected(true);
			// Emptying a slot always forces a restart on close.
			SingletonMono<UnitPopup>.Instance.needToRestart = true;
		}
		emptyIndex = -1;
		// This runs whether or not the player confirmed, matching what SetFocus(true) does.
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);				
	}
	
	public void SetFocus(bool focus) {
		if(focus) {
			// With focus, input is limited to the Popup layer and this popup sits on it. Losing
			// focus moves the popup to the UI layer so another popup can take input.
			SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
			Util.SetLayer(popup.transform, LayerType.Popup);
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
		} else {
			Util.SetLayer(popup.transform, LayerType.UI);
		}
	}
	
	public void UpdateSlots() {
		for(int i=0; i<Global.MAX_CHARACTER_SLOT; i++) {
			SlotData sd = DataManager.Instance.GetCharacterSlotData(i);
			// Closed slots show their lock overlay and skip the rest. Open slots show the portrait
			// only when a unit is allocated.
			if(sd.isOpen == false) {
				slotItems[i].SetOpen(false);
				continue;
			} else {
				slotItems[i].SetOpen(true);
			}
			
			if(sd.allocatedUnitID == UnitID.NONE) {
				slotItems[i].SetEnable(false);
			} else {
				slotItems[i].SetEnable(true);
				slotItems[i].SetPortrait(DataManager.Instance.GetCharacterData(sd.allocatedUnitID).unitPortrait);
			}
		}
		UpdateUnitItems();
	}
	
	public void UpdateUnitItems() {
		for(int i=0; i<SingletonMono<UIManager>.Instance.unitItems.Count; i++) {
			SingletonMono<UIManager>.Instance.unitItems[i].UpdateButton();
		}
	}
	
	public void ShowPopup(int index=-1) {
		// While PopupCharacter is open, this does nothing: no events are subscribed and nothing is
		// paused.
		if(SingletonMono<PopupCharacter>.Instance.IsOpen()) return;
		popup.SetActive(true);
		GameObject popupGo = GameObject.Find("/UI Root/Popup/PopupUnit/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popupGo, PopupAnimationType.Open, 0.05f);
		PurchasePopup2.closePopupEvent += OnClosePopupEvent;
		PurchasePopup3.closePopupEvent += OnClosePopupEvent;
		ConfirmPopup.closePopupEvent += OnClosePopupEvent;
		DeviceManager.longTouchEvent += OnLongTouchEvent;
		UpdateSlots();
		SetFocus(true);
		// Passing null clears every highlight without changing selectIndex.
		DoUnselectedSlotItems(null);
		// -1 means follow the character button selected in the main UI.
		if(index == -1) {
			selectIndex = SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex();
		} else {
			selectIndex = index;
		}
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
		slotItems[selectIndex].SetSelected(true);
	}

	public void DoUnselectedSlotItems(UnitSlotItem item) {
		for(int i=0; i<Global.MAX_CHARACTER_SLOT; i++) {
			slotItems[i].SetSelected(false);
			if(slotItems[i] == item) {
				selectIndex = i;
			}
		}
		UpdateUnitItems();
	}
	
	void OnCloseConfirm () {
		ConfirmPopup.closePopupEvent -= OnCloseConfirm;
		SetFocus(true);
	}
	
	public void OnClickClose(bool selectCharacterButton = true) {
		// The popup cannot close while every slot is empty. A notice is shown instead, and
		// OnCloseConfirm restores focus when it closes.
		if(DataManager.Instance.CheckAllSlotEmpty()) {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.CantAllSlotEmpty);
			ConfirmPopup.closePopupEvent += OnCloseConfirm;
			return;
		}
		SetFocus(false);
		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		PurchasePopup3.closePopupEvent -= OnClosePopupEvent;
		ConfirmPopup.closePopupEvent -= OnClosePopupEvent;
		DeviceManager.longTouchEvent -= OnLongTouchEvent;
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		if(needToRestart == true) {
			needToRestart = false;
			// Slot edits made in the popup are applied by restarting the game and refreshing the
			// view.
			SingletonMono<GameManager>.Instance.DoRestart();
			SingletonMono<UIManager>.Instance.UpdateView();
		} else {
			// The selected slot may be empty (just opened, or left empty); then no button is selected.
			if(selectCharacterButton && DataManager.Instance.GetCharacterData(selectIndex) != null && DataManager.Instance.GetCharacterData(selectIndex).allocatedUnit != null) {
				SingletonMono<UIManager>.Instance.SetSelectCharacterButton(selectIndex);
				SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Stat);
			}
			// UnitItem.SetFormation sets this on any assignment attempt.
			if(this.needReposition) {
				SingletonMono<UnitManager>.Instance.Reposition();
			}
		}
		DataManager.Instance.userData.SetNeedToSave();
		SingletonMono<UIManager>.Instance.SetUpdateSelectCharacterButton();
		GameObject popupGo = GameObject.Find("/UI Root/Popup/PopupUnit/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popupGo, PopupAnimationType.Close, 0f);
	}
}

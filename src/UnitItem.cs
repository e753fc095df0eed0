/*
 * Shows one hireable unit in the unit list and lets the player hire it with jewels or assign it to
 * the slot selected in UnitPopup. SetItem fills the row and registers it in UIManager.unitItems,
 * which UnitPopup and UnitSlotItem walk to call UpdateButton and UpdateItem. Assignment goes
 * through SetFormation. It either writes the slot at once or raises a confirm popup, and a yes
 * answer re-enters SetFormation with check false. Static popup events are subscribed just before
 * each popup opens, and each handler unsubscribes itself when it first runs.
 */
using UnityEngine;

public class UnitItem : MonoBehaviour {
	public UISprite portrait;
	public UISprite unitIcon1;
	public UISprite unitIcon2;
	public GameObject purchaseButton;
	public GameObject setFormationButton;
	public UILabel amount;
	public UILabel unitName;
	public UILabel unitClass;
	public UILabel bonusAttackPower;
	public UILabel totalAttackPower;
	public CharacterData characterData;
	public UILabel itemTitle;
	public UILabel purchaseTitle;
	public UILabel unitInfo;
	// Use this for initialization
	void Start () {		
		Util.AddClickEvent(this.setFormationButton, "OnClickSetFormation");
		Util.AddClickEvent(this.purchaseButton, "OnClickPurchase");
		
		purchaseTitle.text = Locale.Text("Hire") + ":";
		unitInfo.text = Locale.Text("Info");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnClickInfo() {
		// The handler removes itself when the info popup closes, so repeated clicks do not stack
		// handlers once each popup has closed.
		PopupCharacterInfo.closePopupEvent += OnClosePopupEvent;
		SingletonMono<PopupCharacterInfo>.Instance.Show(characterData);
	}       
	
	void OnClosePopupEvent () {
		PopupCharacterInfo.closePopupEvent -= OnClosePopupEvent;
		// SetFocus runs half a second after the close event. It puts the UI Root on the UI layer
		// and the unit popup back on the Popup layer.
		Invoke("SetFocus", 0.5f);
	}
	
	void SetFocus() {
		SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
		Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
		Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupUnit").transform, LayerType.Popup);
	}

	public void OnClickSetFormation() {		
		// The mode is read from the label that UpdateButton writes. "Unassign Unit" means the unit
		// already sits in an open slot, so the press empties that slot instead of assigning.
		if(itemTitle.text == Locale.Text("Unassign Unit")) {			
			SingletonMono<UnitPopup>.Instance.SetEmpty(this.characterData.unitID);
		} else {			
			SetFormation(true);
		}
	}
	
	public void SetFormation(bool check) {
		int index = SingletonMono<UnitPopup>.Instance.selectIndex;
		SlotData sd = DataManager.Instance.GetCharacterSlotData(index);
		// The slot is written at once in three cases: it is empty, this is the confirmed second
		// pass (check false), or a restart is already pending. Replacing an occupied slot
		// otherwise needs confirmation.
		if(sd.allocatedUnitID == UnitID.NONE || check == false || SingletonMono<UnitPopup>.Instance.needToRestart) {			
			sd.SetAllocateUnitID(this.characterData.unitID);
			this.UpdateButton();
			// Only a live assignment (first pass, no restart pending) spawns the unit now.
			// Otherwise the change takes effect through the restart that UnitPopup.OnClickClose
			// runs.
			if(check == true && SingletonMono<UnitPopup>.Instance.needToRestart == false) {
				SingletonMono<UnitManager>.Instance.CreateUnit(this.characterData.unitID, UnitAttribute.Ally, this.characterData.unitType);
				SingletonMono<UIManager>.Instance.UpdateCharacterButtons();
			}
			SingletonMono<UnitPopup>.Instance.UpdateSlots();
		} else {
			ConfirmPopup.confirmPopupEvent += OnConfirmPopupEvent;
			// Moves the unit popup to the UI layer while the confirm popup is up.
			SingletonMono<UnitPopup>.Instance.SetFocus(false);
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.AllocateUnit);
		}		
		// This is set on every call. OnClickClose repositions units with it only when no restart
		// is pending.
		SingletonMono<UnitPopup>.Instance.needReposition = true;
	}
	
	void OnConfirmPopupEvent (bool confirm)
	{
		ConfirmPopup.confirmPopupEvent -= OnConfirmPopupEvent;
		if(confirm == true) {
			// Confirming a replacement forces a restart. The second pass with check false then
			// writes the slot without asking again.
			SingletonMono<UnitPopup>.Instance.needToRestart = true;
			SetFormation(false);			
		}		
	}
	
	public void OnClickPurchase() {
		SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
	}			

	public void DoPurchase () {
		// Hiring costs jewels equal to characterData.needAmount. If there are not enough, the
		// store popup opens instead and nothing is charged.
		if (DataManager.Instance.IsConsumeableAsset (AssetType.Jewel, GetNeedAmount ())) {
			DataManager.Instance.ConsumeAsset (AssetType.Jewel, GetNeedAmount ());		
			this.characterData.purchased = true;			
			UpdateItem();
			UpdateButton();						
		} else {
			PurchasePopup3.confirmPopupEvent += OnStoreConfirmPopupEvent;
			SingletonMono<UIManager>.Instance.ShowPopup (PopupType.Purchase3, null);
		}
	}
	
	void OnStoreConfirmPopupEvent (bool confirm)
	{
		PurchasePopup3.confirmPopupEvent -= OnStoreConfirmPopupEvent;
		if (confirm == true) {
			// Going to the store closes the unit popup without selecting a character button.
			SingletonMono<UnitPopup>.Instance.OnClickClose(false);
		}
	}
	
	public int GetNeedAmount () {
		return characterData.needAmount;
	}
	
	public void SetItem(CharacterData data) {
		this.characterData = data;
		SingletonMono<UIManager>.Instance.unitItems.Add(this);
			
		portrait.spriteName = data.unitPortrait;
		unitIcon1.spriteName = data.unitIcon1;
		unitIcon2.spriteName = data.unitIcon2;
		
		this.unitName.text = data.unitName;
		unitClass.text = data.unitClassName + "(" + data.unitTypeName + ")";
		amount.text = data.needAmount.ToString();				
		
		UpdateItem();
	}
	
	public void UpdateItem() {
		if(characterData.purchased == true) {
			bonusAttackPower.gameObject.SetActive(true);
			totalAttackPower.gameObject.SetActive(true);
			// The bonusAttackPower label carries the total power text and totalAttackPower carries
			// the bonus. Both stay hidden until the unit is purchased.
			bonusAttackPower.text = Locale.Text("Power") + ":" + characterData.GetTotalBattlePowerString();
			totalAttackPower.text = Locale.Text("Bonus Power") + ":" + characterData.GetBounsBattlePowerString();
		} else {
			bonusAttackPower.gameObject.SetActive(false);
			totalAttackPower.gameObject.SetActive(false);
		}
	}
	
	public void UpdateButton() {
		// Both buttons are hidden first so that exactly one ends up shown: purchase before hiring,
		// formation after.
		purchaseButton.gameObject.SetActive(false);
		setFormationButton.gameObject.SetActive(false);
		if(characterData.purchased == false) {
			purchaseButton.gameObject.SetActive(true);
		} else {
			setFormationButton.gameObject.SetActive(true);
			bool allocate = true;
			
			// Closed and empty slots are skipped. Finding this unit in any open slot switches the
			// label to unassign.
			for(int i=0; i<Global.MAX_CHARACTER_SLOT; i++) {
				SlotData sd = DataManager.Instance.GetCharacterSlotData(i);
				if(sd.isOpen == false) continue;
				if(sd.allocatedUnitID == UnitID.NONE) continue;
				if(sd.allocatedUnitID == characterData.unitID) {
					allocate = false;
					break;
				}
			}
			
			if(allocate == false) {				
				itemTitle.text = Locale.Text("Unassign Unit");
			} else {				
				itemTitle.text = Locale.Text("Assign Unit");
			}
		}
	}
}

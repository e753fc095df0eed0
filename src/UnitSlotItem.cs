/*
 * Draws one slot in the formation popup: a lock overlay, a portrait and a selection border.
 * Clicking an open slot lets UnitPopup clear the other highlights and record this index, then
 * selects this slot. Selecting a slot refreshes the power labels of every UnitItem.
 */
using UnityEngine;

public class UnitSlotItem : MonoBehaviour {
	public UnitID unitID;
	public UISprite portrait;
	public GameObject background;
	public GameObject selectBorder;
	public bool isSelected;
	public GameObject close;
	public int index;

	void Start () {		
	}
	
	void Update () {
	}
	
	void OnEnable() {
		// Reapplies the stored selection each time the slot becomes active.
		SetSelected(this.isSelected);
	}
	
	public void SetPortrait(string s) {
		portrait.spriteName = s;
	}
	
	public void SetSelected(bool selected) {
		this.isSelected = selected;
		selectBorder.gameObject.SetActive(this.isSelected);
		
		if(selected == true) {
			for(int i=0; i<SingletonMono<UIManager>.Instance.unitItems.Count; i++) {
				SingletonMono<UIManager>.Instance.unitItems[i].UpdateItem();
			}
		}
	}
	
	public void OnClickSlot() {
		// Closed slots ignore clicks here.
		if(DataManager.Instance.GetCharacterSlotData(this.index).isOpen == false) return;
		SingletonMono<UnitPopup>.Instance.DoUnselectedSlotItems(this);
		SetSelected(true);
		
	}	
		
	public void SetEnable(bool enable) {
		background.SetActive(enable);
		this.portrait.gameObject.SetActive(enable);
	}
	
	public void SetOpen(bool open) {
		close.SetActive(!open);		
	}
}

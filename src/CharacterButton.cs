/*
 * Drives one character slot button in the party bar and draws one of three states from slot data:
 * locked with a jewel price, open but empty ("Assign Unit"), or holding a unit. The state lives in
 * DataManager's slot data rather than in the button, so UpdateButton reads it again on each call.
 * UIManager coordinates selection, so selecting one button unselects the others. Once data has
 * loaded, Update runs every frame to refresh localized labels and to swap the name for the revive
 * cost while the unit is dead. Clicks branch on selected, open, empty, dead and PvP mode.
 */
using UnityEngine;

public class CharacterButton : MonoBehaviour {
	public int needJewel = 100;

	public UILabel name;
	public UIButton button;
	public UISprite portrait;
	public UISprite background;
	public UILabel add;
	public GameObject icon;
	public UILabel amount;
	public bool isSelected;
	public GameObject addUnit;
	public int index;
	public GameObject revive;
	public UILabel needJewelForRevive;
	public UILabel addUnitLabel;
	public UILabel reviveLabel;


	void Start () {
	}
	
	void Update() {
		if(SingletonMono<GameManager>.Instance == null) {
			return;
		}

		if(!SingletonMono<GameManager>.Instance.loadDataComplete) {
			return;
		}

		// The labels are localized again on every frame, so a language change appears without
		// rebuilding the button.
		add.text = Locale.Text("Add");
		reviveLabel.text = Locale.Text("Revival:");
		addUnitLabel.text = Locale.Text("Assign Unit");

		if(DataManager.language == SystemLanguage.Japanese) {
			reviveLabel.fontSize = 14;
		}

		// None of the code below runs for empty slots or for characters with no allocated unit, so
		// the name and revive objects keep their last state.
		if(GetCharacterData() == null) {
			return;
		}

		if(GetCharacterData().allocatedUnit == null) {
			return;
		}

		if(!IsDead()) {
			name.gameObject.SetActive(true);
			revive.SetActive(false);
		}
		else {
			name.gameObject.SetActive(false);
			revive.SetActive(true);
		}
	}

	private Unit GetUnit() {
		if(Singleton<DataManager>.Instance.GetCharacterData(index) == null) {
			return null;
		}

		return Singleton<DataManager>.Instance.GetCharacterData(index).allocatedUnit;
	}

	/// <summary>
	/// A missing unit counts as dead. Update calls this every frame, so a selected button whose
	/// unit is dead passes the selection to the next button through UIManager.
	/// </summary>
	private bool IsDead() {
		if(GetUnit() != null && GetUnit().IsAlive()) {
			return false;
		}
		else {
			if(isSelected) {
				SingletonMono<UIManager>.Instance.SelectNextCharacterButton();
			}

			return true;
		}
	}

	private void ReviveUnit() {
		if(GetUnit() != null) {
			GetUnit().DoRevive(SingletonMono<UnitManager>.Instance.GetUnitInitPosition(UnitTeam.Ally, index));
		}
	}

	public void InitButton(int index) {
		this.index = index;

		// Only the first non-empty slot starts out selected. Its highlight is applied later
		// through SetInfo and UpdateButton.
		if(index == Singleton<DataManager>.Instance.GetNonEmptySlotIndex()) {
			isSelected = true;
		}

		SetInfo();
	}

	/// <summary>
	/// Reads the price back from the label, which UpdateButton fills from needJewel only for locked
	/// slots. Text that is not a number makes int.Parse throw a FormatException.
	/// </summary>
	public int GetNeedAmount() {
		return int.Parse(this.amount.text);
	}

	public int GetNeedAmountForRevive() {
		return int.Parse(needJewelForRevive.text);
	}

	public void SetSelect(bool selected) {
		if(selected) {
			// Selecting first asks UIManager to unselect the other buttons, so only one button
			// stays highlighted.
			SingletonMono<UIManager>.Instance.UnselectedCharacterButtons(this);
		}

		isSelected = selected;

		if(selected) {
			button.defaultColor = new Color(0.6627451f, 0.6627451f, 0.6627451f, 1f);
			portrait.color = new Color(1f, 1f, 1f, 0.8784314f);

			SingletonMono<UIManager>.Instance.UpdateStatUpgradeButton(this);

			GameMenu curGameMenu = SingletonMono<UIManager>.Instance.GetCurGameMenu();

			// Switches to the Stat menu unless Skill or Stat is already showing, and never in PvP
			// mode.
			if(curGameMenu != GameMenu.Skill && curGameMenu != GameMenu.Stat) {
				if(!SingletonMono<GameManager>.Instance.isPvPMode) {
					SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Stat);
				}
			}
		}
		else {
			button.defaultColor = new Color(1f, 1f, 1f, 0.58431375f);
			portrait.color = new Color(1f, 1f, 1f, 0.4862745f);
		}
	}

	/// <summary>
	/// Marks the slot open, then forces the empty "Assign Unit" look after UpdateButton, even when
	/// a unit is assigned.
	/// </summary>
	public void SetOpen() {
		SetOpen(true);
		UpdateButton();
		name.gameObject.SetActive(false);
		portrait.gameObject.SetActive(false);
		add.gameObject.SetActive(false);
		this.icon.SetActive(false);
		amount.gameObject.SetActive(false);
		addUnit.SetActive(true);
	}

	/// <summary>
	/// Resolves the slot's allocatedUnitID and returns null when the slot itself is missing.
	/// </summary>
	public CharacterData GetCharacterData() {
		SlotData slotData = Singleton<DataManager>.Instance.GetCharacterSlotData(index);

		if(slotData == null) {
			return null;
		}

		return Singleton<DataManager>.Instance.GetCharacterData(slotData.allocatedUnitID);
	}

	public void SetInfo() {
		SlotData slotData = Singleton<DataManager>.Instance.GetCharacterSlotData(index);

		// 배치장소에 해금된 유닛이 배치가 되어 있으면
		if(slotData.allocatedUnitID != UnitID.None) {
			name.text = GetCharacterData().unitName;
			portrait.spriteName = GetCharacterData().unitPortrait;

			// 해당 슬롯을 열음
			SetOpen(true);
		}

		UpdateButton();
	}

	void SetOpen(bool open) {
		Singleton<DataManager>.Instance.GetCharacterSlotData(index).SetOpen(open);
	}

	bool IsOpen() {
		return Singleton<DataManager>.Instance.GetCharacterSlotData(index).isOpen;
	}


	public void UpdateButton() {
		// 열려 있는 슬롯이면
		if(IsOpen()) {
			// 열려있는 슬롯이나 유닛이 배치가 안되어 있으면 
			if(GetCharacterData() == null) {
				name.gameObject.SetActive(false);
				portrait.gameObject.SetActive(false);
				add.gameObject.SetActive(false);
				this.icon.SetActive(false);
				amount.gameObject.SetActive(false);
				addUnit.SetActive(true);
				addUnitLabel.text = Locale.Text("Assign Unit");
			}
			// 유닛이 할당이 되어 있으면
			else {
				// If an allocated character's IsAllocatedSlot is false, every object keeps its
				// last state. OnButtonClick handles that case the same way as an empty slot.
				if(GetCharacterData().IsAllocatedSlot()) {
					name.gameObject.SetActive(true);
					portrait.gameObject.SetActive(true);
					add.gameObject.SetActive(false);
					this.icon.SetActive(false);
					amount.gameObject.SetActive(false);
					addUnit.SetActive(false);
				}
			}
		}
		else {
			name.gameObject.SetActive(false);
			portrait.gameObject.SetActive(false);
			add.gameObject.SetActive(true);
			this.icon.SetActive(true);
			amount.gameObject.SetActive(true);
			addUnit.SetActive(false);
			amount.text = needJewel.ToString();
		}

		// 선택 업데이트
		SetSelect(isSelected);
	}

	public void OnButtonClick() {
		// Every click is ignored while the character popup is open. PvP mode blocks every branch
		// except selecting a living unit.
		if(SingletonMono<PopupCharacter>.Instance.IsOpen()) {
			return;
		}

		// 선택되지 않은 상태면
		if(!isSelected) {
			// 해금된 슬롯이면
			if(IsOpen()) {
				// 빈 슬롯이면
				if(GetCharacterData() == null) {
					if(SingletonMono<GameManager>.Instance.isPvPMode) {
						return;
					}

					SingletonMono<UnitPopup>.Instance.ShowPopup(index);
				}
				// non 슬롯이면
				else if(!GetCharacterData().IsAllocatedSlot()) {
					if(SingletonMono<GameManager>.Instance.isPvPMode) {
						return;
					}
					SingletonMono<UnitPopup>.Instance.ShowPopup(index);
					UpdateButton();
				}
				else {
					// 죽어있으면
					if(IsDead()) {
						if(SingletonMono<GameManager>.Instance.isPvPMode) {
							return;
						}

						// Revival costs the number shown in needJewelForRevive, paid in Heart
						// assets. Without enough Hearts, the purchase popup opens instead.
						if(Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Heart, GetNeedAmountForRevive())) {
							Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Heart, GetNeedAmountForRevive());
							ReviveUnit();
							SingletonMono<UIManager>.Instance.SetSelectCharacterButton(this);
							SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Stat);
						}
						else {
							SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2);
						}
					}
					else {
						SingletonMono<UIManager>.Instance.ResetReservedCastingSkill();
						SetSelect(true);
					}
				}
			}
			// 미해금된 슬롯이면
			else {
				if(SingletonMono<GameManager>.Instance.isPvPMode) {
					return;
				}

				SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
			}
		}
		// 선택된 상태면
		else {
			if(SingletonMono<GameManager>.Instance.isPvPMode) {
				return;
			}

			// Clicking a button that is already selected opens the character popup and applies a
			// different button tint.
			SingletonMono<PopupCharacter>.Instance.Open();
			button.defaultColor = new Color(0.6627451f, 0.6627451f, 0.58431375f, 1f);
			portrait.color = new Color(1f, 1f, 1f, 0.8784314f);
		}
	}

	public void UpdateUnselected() {
		// Locked slots keep their look; only open slots lose the highlight.
		if(IsOpen()) {
			SetSelect(false);
		}
	}
}

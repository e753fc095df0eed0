/*
 * Drives one stat upgrade button. It shows the current and next value for its StatType and the
 * gold price, and it buys the next level. UpdateLabel reads the stored upgrade level from
 * DataManager and picks percentage or integer display by stat. It also writes the price into
 * needAssetAmount, which GetNeedAmount parses back. Update refreshes the Attack and Spell Power
 * text every 30 frames, but only after UpdateLabel has run once and cached the UIButton.
 * OnClickUpgrade charges gold unless the level is already paid, raises the level, refreshes the
 * labels and saves.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {
	public StatType upgradeType;
	public UILabel title;
	public UILabel level;
	public UILabel detail;
	public AssetType needAssetType;
	public UILabel needAssetAmount;
	public UISprite icon;
	/// <summary>
	/// This stays null until UpdateLabel runs, and Update waits for it.
	/// </summary>
	UIButton button;
	public UILabel upgradeLabel;

	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {		
		if(SingletonMono<GameManager>.Instance.loadDataComplete  == false) {
			return;
		}
		// The labels refresh only on every 30th frame, for example frames 30, 60 and 90.
		if(Time.frameCount % 30 != 0) {
			return;
		}
		if(button == null) {
			return;
		}
		UpdateAttackLabel();
	}
	
	public int GetNeedAmount () {
		// This parses the price label, so it is valid only after UpdateLabel has filled it.
		return int.Parse(needAssetAmount.text);
	}
	
	string GetUpgradeTypeTitle() {
		switch(upgradeType) {
		case StatType.Attack:
			return Locale.Text("Attack");
		case StatType.SpellPower:
			return Locale.Text("Spell Power");
		case StatType.Vitility:
			return Locale.Text("Stamina");
		case StatType.Defence:
			return Locale.Text("Defence");
		case StatType.Evade:
			return Locale.Text("Evade");
		case StatType.Critical:
			return Locale.Text("Critical");
		case StatType.Regen:
			return Locale.Text("HP Regen");
		case StatType.Haste:
			return Locale.Text("Attack Speed");
		case StatType.Cooltime:
			return Locale.Text("Skill CoolTime");
		default:
			return string.Empty;
		}
	}
	
	string GetUpgradeTypeIcon () {
		if(DataManager.Instance.GetCharacterData() == null) return string.Empty;
		switch(upgradeType) {
		case StatType.Attack:
			// The Attack icon depends on the current character: melee gets the sword sprite, and
			// every other class gets the other sprite.
			if(DataManager.Instance.GetCharacterData().unitClass == UnitClass.Melee) {
				return "Heavy Sword1_4";
			} else {
				return "Windshot";
			}			
		case StatType.SpellPower:
			return "Wand2_4";
		case StatType.Vitility:
			return "Heavy Armor_4";
		case StatType.Defence:
			return "Shield2_4";
		case StatType.Evade:
			return "Heavy Boots_4";
		case StatType.Critical:
			return "Heavy Belt_4";
		case StatType.Regen:
			return "herbs2_64";
		case StatType.Haste:
			return "Leather Glove_4";
		case StatType.Cooltime:
			return "Book_00";
		default:
			return string.Empty;
		}
	}
	
	public void UpdateIcon () {
		icon.spriteName = GetUpgradeTypeIcon();
	}
	
	public void UpdateLabel(bool check=true) {		
		// Caching the button here is what lets Update start refreshing.
		button = this.gameObject.GetComponent<UIButton>();		
		if(upgradeLabel != null) {			
			upgradeLabel.text = Locale.Text("Upgrade") + ":";
		}		
		// With check true and no selected character, only the upgrade caption is set and the rest
		// keeps its old text.
		if(check == true && SingletonMono<UnitManager>.Instance.GetSelectedCharacter() == null) return;
		// Stored levels start at 0 but are shown from 1. A stored 0 gives level 1, compared
		// against level 2, and plusValue is the gain between them.
		int lv = DataManager.Instance.GetUpgradeLevel((int)upgradeType) + 1;				
		int targetLv = lv + 1;
		// These four stats are percentages held as floats and capped by GetMaxValue. The rest are
		// integers with no cap here.
		if(this.upgradeType == StatType.Evade || this.upgradeType == StatType.Critical || this.upgradeType == StatType.Haste || this.upgradeType == StatType.Cooltime) {
			float nowValue = DataManager.GetLevelValueFloat(upgradeType, lv);
			float nextValue = DataManager.GetLevelValueFloat(upgradeType, targetLv);
			float plusValue = nextValue - nowValue;
			
			// At the cap, only the maximum is shown and the button is disabled.
			if(nowValue >= DataManager.GetMaxValue(upgradeType)) {
				title.text = GetUpgradeTypeTitle();				
				detail.text = DataManager.GetMaxValue(upgradeType) + "%";
				button.isEnabled = false;
			} else {
				button.isEnabled = true;
				// Cooldown is shown as a reduction, with minus signs before the gain and the next
				// value.
				if(upgradeType == StatType.Cooltime) {
					title.text = GetUpgradeTypeTitle() + " -" + Util.ToString(plusValue) + "%";
					detail.text = Locale.Text("Now") + ":" + Util.ToString(nowValue) + "%-> -" + Util.ToString(nextValue) + "%";
				} else {
					title.text = GetUpgradeTypeTitle() + " +" + Util.ToString(plusValue) + "%";
					detail.text = Locale.Text("Now") + ":" + Util.ToString(nowValue) + "%-> " + Util.ToString(nextValue) + "%";
				}
			}
		} else {
			button.isEnabled = true;
			int nowValue = DataManager.GetLevelValue(upgradeType, lv);
			int nextValue = DataManager.GetLevelValue(upgradeType, targetLv);
			int plusValue = nextValue - nowValue;
			
			title.text = GetUpgradeTypeTitle() + " +" + plusValue.ToString();
			
			// Without current character data, the detail, level and price labels are left as they
			// were.
			if(DataManager.Instance.GetCharacterData() == null) return;
			UnitType type = UnitType.Dealer;
			if(DataManager.Instance.GetCharacterData() != null && DataManager.Instance.GetCharacterData().allocatedUnit != null) {
				type = DataManager.Instance.GetCharacterData().allocatedUnit.unitType;
			}
			// The bonus in parentheses shows on Stamina for tankers, and on Attack or Spell Power
			// for other unit types. With no allocated unit, the type counts as Dealer.
			if(type == UnitType.Tanker) {
				if(upgradeType == StatType.Vitility) {
					detail.text = Locale.Text("Now") + ":" + nowValue.ToString() + " (+" + DataManager.Instance.GetCharacterData().GetStatBonus() + ")-> " + nextValue.ToString();
				} else {
					detail.text = Locale.Text("Now") + ":" + nowValue.ToString() + "-> " + nextValue.ToString();
				}
			} else {
				if(upgradeType == StatType.Attack || upgradeType == StatType.SpellPower) {
					detail.text = Locale.Text("Now") + ":" + nowValue.ToString() + " (+" + DataManager.Instance.GetCharacterData().GetStatBonus() + ")-> " + nextValue.ToString();
				} else {
					detail.text = Locale.Text("Now") + ":" + nowValue.ToString() + "-> " + nextValue.ToString();
				} 
			}
		}
		level.text = Locale.Text("Level") + ":" + lv.ToString();
		needAssetAmount.text = DataManager.GetNeedAssetAmount(upgradeType, lv).ToString();
	}
	
	/// <summary>
	/// Repeats the integer branch of UpdateLabel for Attack and Spell Power only. It shows
	/// bonusAttackPower instead of GetStatBonus and leaves a tanker's detail untouched.
	/// </summary>
	void UpdateAttackLabel() {		
		if(upgradeType == StatType.Attack || upgradeType == StatType.SpellPower) {
			int lv = DataManager.Instance.GetUpgradeLevel((int)upgradeType) + 1;					
			int targetLv = lv + 1;
			int nowValue = DataManager.GetLevelValue(upgradeType, lv);
			int nextValue = DataManager.GetLevelValue(upgradeType, targetLv);
			int plusValue = nextValue - nowValue;

			title.text = GetUpgradeTypeTitle() + " +" + plusValue.ToString();
			
			if(DataManager.Instance.GetCharacterData() == null) return;
			UnitType type = UnitType.Dealer;
			if(DataManager.Instance.GetCharacterData() != null && DataManager.Instance.GetCharacterData().allocatedUnit != null) {
				type = DataManager.Instance.GetCharacterData().allocatedUnit.unitType;
			}
			
			if(type != UnitType.Tanker) {			
				detail.text = Locale.Text("Now") + ":" + nowValue.ToString() + " (+" + DataManager.Instance.GetCharacterData().bonusAttackPower + ")-> " + nextValue.ToString();
			}
		}
	}
	
	public void OnClickUpgrade(bool paid=false) {
		int lv = DataManager.Instance.GetUpgradeLevel((int)upgradeType) + 1;
		int needAssetAmount = DataManager.GetNeedAssetAmount(upgradeType, lv);
		
		// paid true skips the gold check and the charge.
		if(paid == false) {
			if(DataManager.Instance.IsConsumeableAsset(AssetType.Gold, needAssetAmount) == true) {
				DataManager.Instance.ConsumeAsset(AssetType.Gold, needAssetAmount);
			} else {					
				// If gold is short, the purchase popup opens with this button and the level is not
				// raised.
				SingletonMono<UIManager>.Instance.ShowPopup (PopupType.Purchase2, this);
				return;
			}		
			
		}		
		
		// The level is raised before UpdateLabel so that the labels and price show the new next
		// step. SaveToPrefab then persists it.
		DataManager.Instance.IncreaseUpgradeLevel(this.upgradeType);
		DataManager.Instance.userData.UpdateData();
	   
		UpdateLabel(true);
		DataManager.Instance.SaveToPrefab();
	}
}

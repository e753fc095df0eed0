/*
 * Shows one learnable skill and handles its learn/upgrade button by paying jewels and raising the
 * skill level. When jewels are short, it subscribes to the shared PurchasePopup3 confirm event and
 * opens that popup. It unsubscribes once the answer arrives and opens the store if the answer is
 * yes.
 */
using UnityEngine;

public class SkillItemButton : MonoBehaviour {

	public UISprite icon;
	public UILabel title;
	public UILabel damage;
	public UILabel cooltime;
	public UISprite setAuto;

	public UILabel buttonLabel;
	public UILabel amount;

	public SkillDataInfo skillData;

	public UILabel upgradeLabel;
	void Start()
	{
		Util.AddClickEventToUIManager (gameObject, "OnClickSkillItem");
	}

	public void SetSkillData(SkillDataInfo data)
	{
		skillData = data;
		UpdateItem ();
	}

	public void UpdateItem ()
	{
		icon.spriteName = skillData.detailInfo.icon;
		title.text = skillData.detailInfo.title;
		damage.text = skillData.detailInfo.valueText;
		cooltime.text = skillData.detailInfo.coolTime;
		// Level 0 means the skill is not learned yet, so the button reads Learn instead of
		// Upgrade.
		if (skillData.level == 0) {
			buttonLabel.text = Locale.Text("Learn");
		} else {
			buttonLabel.text = Locale.Text("Upgrade");
		}
		amount.text = skillData.detailInfo.neeedAmount.ToString();
	}

	/// <summary>
	/// The price is read back from the label that UpdateItem wrote, so that label must hold a plain
	/// integer or int.Parse throws.
	/// </summary>
	public int GetNeedAmount()
	{
		return int.Parse (amount.text);
	}
	public void OnClickUpgrade()
	{
		if (DataManager.Instance.IsConsumeableAsset (AssetType.Jewel, GetNeedAmount ())) {
			DataManager.Instance.ConsumeAsset(AssetType.Jewel, GetNeedAmount());
			DoPurchase ();	
		} else {
			PurchasePopup3.confirmPopupEvent += new ConfirmEventHandler (OnStoreConfirmPopupEvent);
			UIManager.Instance.ShowPopup (PopupType.Purchase3);
		}
	}

	public void DoPurchase()
	{
		skillData.IncreaseLevel ();
		UpdateItem ();
		UIManager.Instance.UpdateSkillSlot();
	}

	void OnStoreConfirmPopupEvent (bool confirm)
	{
		Util.SetLayer (transform, LayerType.Popup);
		PurchasePopup3.confirmPopupEvent -= new ConfirmEventHandler (OnStoreConfirmPopupEvent);
		if (confirm) {
			UIManager.Instance.ShowMenu(GameMenu.Store);
		}	
	}
}

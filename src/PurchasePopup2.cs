/*
 * Confirms a jewel purchase for whichever object opened the popup. ShowPopup pauses the battle,
 * stores the caller, and picks the jewel cost and question text from the caller's runtime type.
 * OnClickPurchase later tests that same type again to decide what to do. Unit purchases are handed
 * straight to the UnitItem, while for other callers the jewels are spent here and the caller's
 * action then runs. When jewels fall short, this popup closes and PopupType.Purchase3 opens
 * instead.
 */
using UnityEngine;

public class PurchasePopup2 : MonoBehaviour {

   public static event CloseEventHandler closePopupEvent;
    
    /// <summary>
    /// The object that opened the popup; a null caller stands for buying one heart.
    /// </summary>
    private Object caller;
	public UILabel title;
	public UILabel content;
		
	public UISprite assetType;
	public UILabel amount;

	private int needAmount = 0;
	private int heartAmount = 0;

    /// <summary>
    /// Gold held when the popup opened. For an UpgradeButton caller it is consumed along with the
    /// jewels, so all existing gold goes into the upgrade.
    /// </summary>
    private int needToConsumeGold = 0;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void OnClickPurchase()
	{
		// No jewels are checked or taken in this method for a UnitItem; the popup closes before
		// UnitItem.DoPurchase runs.
		if(caller is UnitItem)
		{
            OnClickClose();
			GetUnitItem().DoPurchase();
		}
		else if(Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Jewel, needAmount))
		{
			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, needAmount);
			if(caller is CharacterButton)
			{
				GetCharacterButton().SetOpen();
			}
			else if(caller is UpgradeButton)
			{	
                // Example: the upgrade costs 1,000 gold and the player holds 600. ShowPopup priced
                // the missing 400 gold in jewels, so here those jewels and then all 600 gold are
                // consumed before the upgrade runs with true.
                Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Gold, needToConsumeGold);
                GetUpgradeButton().OnClickUpgrade(true);
			}
			else if(caller is SkillItemButton)
			{
				GetSkillItem().DoPurchase();
			}
			else if(caller is PopupUpgrade)
			{	
				SingletonMono<PopupUpgrade>.Instance.DoPurchase();
			}
			else if(caller is PopupSynthesis)
			{	
				SingletonMono<PopupSynthesis>.Instance.DoPurchase();
			}
			else if(caller is Inventory)
			{
				SingletonMono<Inventory>.Instance.DoExpand();
			}
			else if(caller is RuneInventory)
			{
				SingletonMono<RuneInventory>.Instance.DoExpand();
			}
			else if(caller == null)
			{
				Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Heart, heartAmount, AssetGainReason.ChangeInStore);
			}
            OnClickClose();
		}
		else
		{
            OnClickClose();
			// A GameOverPopup caller has SetFocus(false) called on it before the not-enough-jewel
			// popup opens.
			if(caller is GameOverPopup)
			{
				GetGameOverPopup().SetFocus(false);
			}
            SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase3);
		}
	}

	public void OnClickClose()
	{
        // For a PopupUpgrade caller, the UI camera mask and battle pause are left unchanged. Every
        // other caller gets input back on the UI layer and the battle unpaused.
        if (!(caller is PopupUpgrade))
        {
            SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.UI);
            SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
        }

        GameObject go = GameObject.Find("/UI Root/Popup/PopupPurchase2/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);
        if (closePopupEvent != null)
        {
            closePopupEvent();
        }
	}

	public void ShowPopup(Object caller)
	{
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);

        this.caller = caller;
        if(caller is CharacterButton)
		{
			needAmount = GetCharacterButton().GetNeedAmount();
			content.text = Locale.Text("Do you want to buy the slot?");
		}
		else if(caller is UpgradeButton)
		{
			// Only the gold the player lacks is priced in jewels, through
			// DataManager.GetJewelAmountByAsset, and that shortfall is shown in the question.
			int needAmountForBuy = GetUpgradeButton().GetNeedAmount() - Singleton<DataManager>.Instance.GetAsset(AssetType.Gold);
			needAmount = DataManager.GetJewelAmountByAsset(AssetType.Gold, needAmountForBuy);
			content.text = string.Format(Locale.Text("Do you want to buy the {0} gold?"), needAmountForBuy);

            needToConsumeGold = Singleton<DataManager>.Instance.GetAsset(AssetType.Gold);
		}
		else if(caller is UnitItem)
		{
            needAmount = GetUnitItem().GetNeedAmount();
            content.text = Locale.Text("Do you want to buy the character?");
		}
		else if(caller is SkillItemButton)
		{
            needAmount = GetSkillItem().GetNeedAmount();
            content.text = Locale.Text("Do you want to upgrade the skill?");
		}
		else if(caller is PopupUpgrade)
		{
			needAmount = SingletonMono<PopupUpgrade>.Instance.jewelAmountForBuy;
			content.text = Locale.Text("You have not enough items for the item upgrade.\r\nDo you want to buy them?");
		}
		else if(caller is PopupSynthesis)
		{
			needAmount = SingletonMono<PopupSynthesis>.Instance.jewelAmountForBuy;
			content.text = Locale.Text("You have not enough items for the item upgrade.\r\nDo you want to buy them?");
		}
		else if(caller is Inventory)
		{
			needAmount = SingletonMono<Inventory>.Instance.GetJewelAmountForSlotExpand();
			content.text = Locale.Text("Do you want to expand your inventory?");
		}
		else if(caller is RuneInventory)
		{
			needAmount = SingletonMono<RuneInventory>.Instance.GetJewelAmountForSlotExpand();
			content.text = Locale.Text("Do you want to expand your rune slot?");
		}
		else if(caller == null)
		{
			heartAmount = 1;
			needAmount = DataManager.GetJewelAmountByAsset(AssetType.Heart, heartAmount);
			content.text = Locale.Text("Do you want to buy the 1 heart?");
		}

		// If the caller matches no branch above, needAmount keeps its value from the previous
		// ShowPopup call.
		assetType.spriteName = "jewel";
		amount.text = needAmount.ToString();

        GameObject go = GameObject.Find("/UI Root/Popup/PopupPurchase2/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open, 0.05f);

	}

	private CharacterButton GetCharacterButton()
	{
		return ((CharacterButton)caller);
	}	

	private UpgradeButton GetUpgradeButton()
	{
		return ((UpgradeButton)caller);
	}

	private GameOverPopup GetGameOverPopup()
	{
		return ((GameOverPopup)caller);
	}	
	
	private UnitItem GetUnitItem()
	{
		return ((UnitItem)caller);
	}		

	private SkillItemButton GetSkillItem()
	{
		return ((SkillItemButton)caller);
	}		
}

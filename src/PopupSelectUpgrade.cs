using UnityEngine;

/// <summary>
/// Opened by the inventory's upgrade button: the player chooses to enchant the selected item
/// (PopupUpgrade) or to synthesize it into its upper tier (PopupSynthesis). Each choice is enabled
/// only when the item allows it.
/// </summary>
public class PopupSelectUpgrade : SingletonMono<PopupSelectUpgrade>
{
    public UISprite itemIcon;
    public UILabel itemName;
    public UIButton enchantButton;
    public UILabel enchantTitle;
    public UIButton synthesisButton;
    public UILabel synthesisTitle;

    ItemInfo itemInfo;

    #region Public Methods
    public void Show(ItemInfo item)
    {
        itemInfo = item;

        itemIcon.spriteName = item.sprite;
        itemName.text = string.Format("{0}({1})", item.GetItemName(), item.GetCountText());
        enchantTitle.text = Locale.Text("Enchant Item");
        synthesisTitle.text = Locale.Text("Item Synthesis");

        enchantButton.isEnabled = item.CanEnchant();
        synthesisButton.isEnabled = item.CanSynthesize();

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSelectUpgrade/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    /// <summary>
    /// Inventory.OnConfirmUpgrade listens for PopupUpgrade's answer and unsubscribes itself on
    /// either answer; removing it first keeps a single subscription. This popup closes before the
    /// next opens, because closing hands input back to the UI layer.
    /// </summary>
    public void OnClickEnchant()
    {
        Close();

        PopupUpgrade.confirmPopupEvent -= SingletonMono<Inventory>.Instance.OnConfirmUpgrade;
        PopupUpgrade.confirmPopupEvent += SingletonMono<Inventory>.Instance.OnConfirmUpgrade;
        SingletonMono<PopupUpgrade>.Instance.Open(itemInfo);
    }

    public void OnClickSynthesis()
    {
        Close();

        SingletonMono<PopupSynthesis>.Instance.Show(itemInfo);
    }

    public void Close()
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSelectUpgrade/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }
    #endregion
}

using UnityEngine;

/// <summary>
/// One row of the camp's production list: the item it produces and how often. Init sets the row's
/// labels (item name and icon, the production interval and the "Produce" button title) in the
/// player's language. itemID and produceMinutes are set in the scene; 0 minutes means once a day.
/// </summary>
public class ProductItem : MonoBehaviour
{
    public ItemID itemID = ItemID.None;
    public int produceMinutes = 0;

    public UILabel title;
    public UISprite icon;
    public UILabel content;
    public UILabel buttonTitle;

    public void Init()
    {
        ItemInfo item = Singleton<ItemData>.Instance.GetItemLink(itemID);
        if (item != null)
        {
            title.text = Locale.Text(item.name);
            icon.spriteName = item.sprite;
        }

        if (produceMinutes > 0)
        {
            content.text = string.Format(Locale.Text("It will be produced every {0} minutes."), produceMinutes);
        }
        else
        {
            content.text = Locale.Text("It will be produced every day.");
        }
        buttonTitle.text = Locale.Text("Produce");
    }
}

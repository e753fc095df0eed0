/*
 * Shows one item's icon and name, and on click opens the shared item tooltip at the icon for the
 * item stored by SetData.
 */
using UnityEngine;

public class RandomItemInfo : MonoBehaviour {

	public UISprite icon;
	public UILabel title;
	ItemInfo item;

	public void SetData(ItemInfo item)
	{
		this.item = item;

		icon.spriteName = item.sprite;
		title.text = item.GetItemName ();
	}

	void OnClick()
	{
		ItemTooltip.Instance.ShowTooltip (icon.transform.position, item, this);
	}
}

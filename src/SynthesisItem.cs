/*
 * One selectable row in the synthesis item picker. SetData fills the icon, name and count, and a
 * click selects the row, closes PopupSelectItem and hands the item to PopupSynthesis.
 */
using UnityEngine;

public class SynthesisItem : MonoBehaviour {
	public UISprite selectBG;
	public UISprite icon;
	public UILabel name;
	public UILabel level;
	
	public ItemInfo item;
	
	public void SetData(ItemInfo item) {
		this.item = item;
		icon.spriteName = item.sprite;
		name.text = item.GetItemName();
		// The level label shows the item count followed by the localized word for level.
		level.text = string.Format("{0} {1}", item.GetItemCount(), Locale.Text("Level"));				
		SetSelected(false);
	}
	
	public void SetSelected(bool selected) {
		// When selected, the background is shown at full opacity; when not, at about 28% opacity.
		if( selected ) {
			selectBG.color = new Color(1f, 1f, 1f, 1.00f);
		} else {
			selectBG.color = new Color(1f, 1f, 1f, 0.2784314f);
		}
	}
	
	public void OnClick() {
		SingletonMono<PopupSelectItem>.Instance.SetUnselect();
		SetSelected(true);
		SingletonMono<PopupSelectItem>.Instance.Close();
		SingletonMono<PopupSynthesis>.Instance.SetSelectedItem(this.item);
	}
}

/*
 * Shows one character's icon, greyed and mostly transparent until purchased. Clicking it opens
 * PopupUserCharacter for that character.
 */
using UnityEngine;

public class UserCharacterItem : MonoBehaviour {
	public UISprite portrait;
	CharacterData data;
	
	public void SetData(CharacterData data) {
		this.data = data;
		portrait.spriteName = data.unitIcon1;
		if(data.purchased == false) {
			portrait.color = new Color(0.7372549f, 0.7372549f, 0.7372549f, 0.15686275f);
		} else {
			portrait.color = Color.white;
		}
	}
	
	public void OnClick() {
		SingletonMono<PopupUserCharacter>.Instance.Show(data);
	}
}

using UnityEngine;

/// <summary>
/// Collection grid entry; heroes not yet hired are drawn dimmed and translucent.
/// </summary>
public class UserCharacterItem : MonoBehaviour {
	public UISprite portrait;
	CharacterData data;
	
	public void SetData(CharacterData data) {
		this.data = data;
		portrait.spriteName = data.unitIcon1;
		// The tint is never reset, so a reused entry stays dimmed after showing an unhired hero.
		if(data.purchased == false) {
			portrait.color = new Color(0.7372549f, 0.7372549f, 0.7372549f, 0.15686275f);
		}
	}
	
	public void OnClick() {
		SingletonMono<PopupUserCharacter>.Instance.Show(data);
	}
}

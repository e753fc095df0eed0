/*
 * Displays one row of a ranking list and opens the user-info popup for that row's user when
 * clicked. Its frame color marks the viewer's own row, or a top-three row in a global rating list.
 */
using UnityEngine;

public class RankingItem : MonoBehaviour {
	public UITexture portrait;
	public UILabel ranking;
	public UILabel userName;
	public UILabel rating;

	public UserRankingData userData;
	public UISprite frame;

	bool clicked;

	// Update is called once per frame
	void Update () {
		// clicked blocks repeated taps until the next frame whose number is a multiple of 40, so
		// the lockout lasts at most 40 frames.
		if (clicked) {
			if (Time.frameCount % 40 == 0) {
				clicked = false;
			}
		}
	}
	public void SetData(UserRankingData userData, PvPType pvpType, bool gloabl = false)
	{
		this.userData = userData;
		ranking.text = userData.ranking.ToString();
		userName.text = userData.userName;
		rating.text = userData.rating.ToString();

		// The own-row check comes first, so the viewer's row keeps its own color even when it is
		// also in the global top three.
		if(userData.userID == DataManager.Instance.userData.userID) {
			frame.color = new Color(98.0f / 255, 255.0f / 255, 242.0f / 255);	
		} else if(userData.ranking <= 3 && gloabl && pvpType == PvPType.Rating) {
			frame.color = new Color(1, 246.0f / 255 , 120.0f / 255);
		}
	}

	public void SetPortrait(Texture2D texture)
	{
		portrait.mainTexture = texture;
	}

	public void OnClick()
	{
		if (!clicked) {
			clicked = true;
			PopupUserInfo.Instance.Show (userData.userID);
		}
	}
}

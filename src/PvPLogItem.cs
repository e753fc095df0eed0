/*
 * Shows one PvP history entry and opens that player's profile when clicked. SetData fills the
 * labels from PvPLogData and maps the mode string to display text, with Season Ladder for any
 * unmatched value. It also requests the portrait.
 */
using UnityEngine;

public class PvPLogItem : MonoBehaviour {

	public UITexture portrait;
	public UILabel userName;
	public UILabel date;
	public UILabel winLose;
	public UILabel score;
	public PvPLogData data;
	private bool clicked = false;
	
	void Update()
	{
		if(!clicked)
		{
			return;
		}

		// Debounce: after a click, further clicks are ignored until the next frame whose count is
		// a multiple of 40, at most 40 frames later.
		if(Time.frameCount % 40 == 0)
		{
			clicked = false;
		}
	}

	public void SetData(PvPLogData data)
	{
		this.data = data;
		userName.text = data.userName;
		// The score label is a fixed +3 or -3 chosen by the result, not read from the data.
		if(data.result)
		{
			winLose.text = "W";
			score.text = "+3";
		}
		else
		{
			winLose.text = "L";
			score.text = "-3";
		}
		
		string pvpTypeText = "Season Ladder";
		if(data.pvpType == "PVP3")
		{
			pvpTypeText = "PvP 3vs3";
		}
		else if(data.pvpType == "PVP5")
		{
			pvpTypeText = "PvP 5vs5";
		}
		else if(data.pvpType == "PVP8")
		{
			pvpTypeText = "PvP 8vs8";
		}	

		date.text = string.Format("{0}({1})", pvpTypeText, data.date);
		
		SingletonMono<WWWManager>.Instance.GetImage(data.userPortrait, this);
	}	

	public void SetPortrait(Texture2D texture)
	{
		portrait.mainTexture = texture;
	}

	public void OnClick()
	{
		if(!clicked)
		{
			clicked = true;
			SingletonMono<PopupUserInfo>.Instance.Show(data.userID);
		}
	}
}

/*
 * Shows a single shared tooltip whose text, position, font size and lifetime depend on its type.
 * Update adds frame time to sumTime and hides the tooltip once sumTime reaches duration. For the
 * one-time hints, Show displays them only while their PlayerPrefs key is 0. DisappearTooltip sets
 * that key to 1, and dismissing the skill hint chains straight into the gift-box hint.
 */
using UnityEngine;

public class GameTooltip : SingletonMono<GameTooltip> {
	public GameObject tooltip;
	public UILabel content;
	/// <summary>
	/// Lifetime in seconds. Each Show branch sets its own value, and DisappearTooltip sets it to 0.
	/// </summary>
	float duration = 10;
	float sumTime;
	
	public GameObject up;
	public GameObject down;
	GameTooltipType tooltipType;
	
	public UISprite frame;
	
	// Update is called once per frame
	void Update () {
		if (!IsShow())
			return;
		
		// For example, SkillAutoSet has a duration of 1, so it hides on the first frame after
		// about one second has accumulated.
		if (sumTime < duration)
			sumTime += Time.deltaTime;
		else
			DisappearTooltip();
	}
	
	public bool IsShow() {
		return tooltip.activeSelf;
	}

	/// <summary>
	/// The text parameter is used only by the Custom and GetItem types.
	/// </summary>
	public void Show(GameTooltipType tooltipType, string text = "") {
		this.tooltipType = tooltipType;
		content.fontSize = 12;
		
		HideAllPivot();
		
		frame.width = 191;
		
		sumTime = 0;
		if (tooltipType == GameTooltipType.Skill) {
			duration = 10;
			
			// PlayerPrefs.GetInt returns 0 for a missing key, so a hint shows until it has been
			// dismissed once.
			if (PlayerPrefs.GetInt("ShowSkillTooltip") == 0) {
				down.SetActive(true);
				tooltip.SetActive(true);
				tooltip.transform.localPosition = new Vector3(-58.21f, 117.21f, 0);
				
				content.text = Locale.Text(" When you long touch the skill\r\nbutton, you can use to skill\r\nautomatically set the On/Off.");
			}
		}
		else if (tooltipType == GameTooltipType.GiftBox) {
			duration = 10;
			
			if (PlayerPrefs.GetInt("ShowGiftBoxTooltip") == 0) {
				down.SetActive(true);
				tooltip.SetActive(true);
				if (!Global.FREE_VERSION)
					tooltip.transform.localPosition = new Vector3(-85.6f, -297.8f, 0);
				else
					tooltip.transform.localPosition = new Vector3(-85.6f, -235.09f, 0);
				
				content.text = Locale.Text("Check out the gift box\r\nin the inventory menu.");
			}
		}
		else if (tooltipType == GameTooltipType.Pause) {
			// The Pause tooltip effectively lasts until something dismisses it.
			duration = 999999;
			content.fontSize = 15;
			
			tooltip.SetActive(true);
			tooltip.transform.localPosition = new Vector3(-56.1f, 245.9f, 0);
			
			content.text = Locale.Text("Game Paused");
		}
		else if (tooltipType == GameTooltipType.SkillAutoSet || tooltipType == GameTooltipType.SkillAutoUnset) {
			duration = 1;
			content.fontSize = 13;
			
			tooltip.SetActive(true);
			tooltip.transform.localPosition = new Vector3(-56.1f, 245.9f, 0);
			
			if (tooltipType == GameTooltipType.SkillAutoSet)
				content.text = Locale.Text("Set Auto");
			else
				content.text = Locale.Text("Unset Auto");
		}
		else if (tooltipType == GameTooltipType.Custom) {
			duration = 1.5f;
			
			frame.width = 263;
			
			tooltip.SetActive(true);
			tooltip.transform.localPosition = new Vector3(-56.1f, 283.31f, 0);
			
			content.text = text;
		}
		else if (tooltipType == GameTooltipType.GetItem) {
			duration = 2f;
			
			frame.width = 263;
			
			tooltip.SetActive(true);
			tooltip.transform.localPosition = new Vector3(-56.1f, 228.08f, 0);
			
			content.text = text;
		}
		else {
			// This branch handles Restart and any type not listed above.
			duration = 999;
			if (PlayerPrefs.GetInt("ShowRestartTooltip") == 0) {
				up.SetActive(true);
				tooltip.SetActive(true);
				tooltip.transform.localPosition = new Vector3(-51.9f, -40.7f, 0);
				
				content.text = Locale.Text("You can purchase the auto\r\nrestart item in the store.");
			}
		}
	}
	
	void HideAllPivot() {
		up.SetActive(false);
		down.SetActive(false);
	}
		
	public void OnClick() {
		DisappearTooltip();
	}
	
	public void DisappearTooltip() {
		duration = 0;
		tooltip.SetActive(false);
		
		// Dismissing the skill hint immediately shows the gift-box hint, which in turn shows only
		// if its own key is still 0.
		if (tooltipType == GameTooltipType.Skill) {
			PlayerPrefs.SetInt("ShowSkillTooltip", 1);
			Show (GameTooltipType.GiftBox);
		}
		else if (tooltipType == GameTooltipType.GiftBox) {
			PlayerPrefs.SetInt("ShowGiftBoxTooltip", 1);
		}
		else if (tooltipType == GameTooltipType.Restart) {
			PlayerPrefs.SetInt("ShowRestartTooltip", 1);
		}
	}
}

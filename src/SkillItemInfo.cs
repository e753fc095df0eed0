/*
 * Read-only display of a skill's icon, title, value text and cool time, filled from the
 * SkillDataInfo passed to SetSkillData.
 */
using UnityEngine;

public class SkillItemInfo : MonoBehaviour {

	public UISprite icon;
	public UILabel title;
	public UILabel damage;
	public UILabel cooltime;

	public SkillDataInfo skillData;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSkillData(SkillDataInfo data)
	{
		skillData = data;
		icon.spriteName = skillData.detailInfo.icon;
		title.text = skillData.detailInfo.title;
		damage.text = skillData.detailInfo.valueText;
		cooltime.text = skillData.detailInfo.coolTime;
	}
}

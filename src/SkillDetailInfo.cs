/// <summary>
/// Holds a skill's display strings, value, cost and accumulated cooldown seconds, which
/// ResetSkillCooltime zeroes.
/// </summary>
public class SKillDetailInfo
{
	public string icon ;
	public string title ;
	public string valueText ;
	public float value ;
	public string coolTime ;
	public float sumCoolTime ;
	public int neeedAmount ;

	public void ResetSkillCooltime() {
		sumCoolTime = 0.0f ;
	}
}

using UnityEngine;

/// <summary>
/// One skill definition as SkillManager.GetSkill builds it: how its bullet is launched, how long it
/// lasts and what it changes. Units turn it into a BulletInfo when they cast it.
/// </summary>
public class Skill {
	public SkillType skillType = SkillType.None;
	public BulletType bulletType = BulletType.Direct;
	/// <summary>
	/// Damage unless GetSkill says otherwise (GetSkill sets it only for heals, buffs and debuffs).
	/// </summary>
	public SkillValueType valueType = SkillValueType.Damage;
	public FactorValueType factorValueType = FactorValueType.Attack;
	public string attackMotion = string.Empty;
	/// <summary>
	/// Base cooldown in seconds; SkillDataInfo shortens it by the unit's cooldown stat.
	/// </summary>
	public float coolTime;
	/// <summary>
	/// How long the effect stays (seconds); for buffs the buff length.
	/// </summary>
	public float finishTime;
	/// <summary>
	/// Radius around the impact point that is hit as well; 0 hits the target only.
	/// </summary>
	public float affectRange;
	public float value;
	public bool canRotate;
	public bool realTimeRotate;
	public bool destroyWhenTargetDead;
	public bool needMoveToUseSkill;
	/// <summary>
	/// Seconds the caster holds still after casting.
	/// </summary>
	public float stayDelayForUseSkill;
	public float initAngleY;
	public Vector3 initPos = Vector3.zero;
	public Vector3 initRotate = Vector3.zero;
	public Vector3 initScale = Vector3.zero;
}

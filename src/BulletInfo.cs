/*
 * Holds the settings for one bullet spawn: prefab kind, animations, start and goal positions,
 * speed, angles, attacker and target units, skill values, range and timing. It has no behaviour of
 * its own. Any field a caller leaves unset keeps its default, such as speed 1, initAngle 90 and
 * maxFlyDistance 20.
 */
using UnityEngine;

public class BulletInfo {
	public GamePrefabType gpt = GamePrefabType.Bullet;
	public BulletType bt;	
	public string ani = string.Empty;
	public Vector2 initPos = Vector2.zero;	
	public Vector3 initRotate = Vector3.zero;
	public Vector2 goalPos = Vector2.zero;	
	public string finishAni = string.Empty;
	public float speed = 1f;
	public float initAngle = 90f;	
	public Unit attacker;
	public Unit target;
	public bool canRotate = false;
	public float maxFlyDistance = 20f;
	public Vector2 flyDirection = Vector2.zero;
	public FactorValueType factorValueType = FactorValueType.Attack;
	public SkillType skillType;
	public float finishTime;
	public float affectRange;
	public Vector3 initScale = Vector3.zero;
	public Transform parentTranform;
	public float value;
	public SkillValueType valueType;
	public float inRangeTargetValue;
	public bool realTimeRotate = false;
	public bool destroyWhenTargetDead = false;
	public float startDelayTime = 0f;
	public float sumTimeForStartDelay = 0f;
	public float initAngleY = 0f;
	public Skill finishEffect = null;
}

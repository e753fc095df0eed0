/*
 * Turns a skill type into a filled-in Skill settings object, and picks which skill types a unit
 * gets. GetSkill makes a new Skill on every call and sets its fields in one if/else chain keyed on
 * the type. Fields a branch does not set keep the Skill defaults. GetSkillList builds an ordered
 * list of types from the unit's class and type, and can cut it short based on the current
 * GameManager stage. The list holds only types, which GetSkill can then turn into settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : SingletonMono<SkillManager> {

	#region Method	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}	
    
    /// <summary>
    /// Each call returns a fresh Skill, so a caller can change it without touching other callers'
    /// copies. Any SkillType not tested below falls through every branch and comes back with even
    /// skillType left at its default rather than the requested value.
    /// </summary>
    public static Skill GetSkill(SkillType skillType) {
        Skill result = new Skill();

		// FireBreath is a Direct bullet that turns in real time toward its target. It lasts 2 with
		// a cooldown of 15, and the unit must move first and then wait 1.5 before using it. Its
		// initAngleY of 90 is twice the 45 used by Fire30 and Fire31.
		if (skillType == SkillType.FireBreath) {
			result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.canRotate = true;
			result.coolTime = 15; // 위쪽 드레곤 스킬
			result.finishTime = 2;
			result.affectRange = 0.5f; // 몬스터 충돌 지점과의 편차값
			result.realTimeRotate = true;
			result.destroyWhenTargetDead = true;
			result.initAngleY = 90;
		
            result.needMoveToUseSkill = true;
			result.stayDelayForUseSkill = 1.5f;
		} else if (skillType == SkillType.Fire30) {
			result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.canRotate = true;
			result.coolTime = 15; // 이펙트 Fire30
			result.finishTime = 0.7f;
			result.affectRange = 0.5f; // 몬스터 충돌 지점과의 편차값
			result.realTimeRotate = true;
			result.destroyWhenTargetDead = true;
			result.initAngleY = 45;
		
			result.needMoveToUseSkill = true;
			result.stayDelayForUseSkill = 1.5f;
		} else if (skillType == SkillType.Fire31) {
			result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.canRotate = true;
			result.coolTime = 15; // 이펙트 Fire31
			result.finishTime = 0.7f;
			result.affectRange = 0.5f; // 몬스터 충돌 지점과의 편차값
			result.realTimeRotate = true;
			result.destroyWhenTargetDead = true;
			result.initAngleY = 45;
		
			result.needMoveToUseSkill = true;
			result.stayDelayForUseSkill = 1.5f;
		} else if (skillType == SkillType.HolyDefenseBase) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.initScale = new Vector3(0.66f, 1f, 1f);
            result.destroyWhenTargetDead = true;
            result.finishTime = 10;
            result.coolTime = 50;

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.DamageReduce;
        } else if (skillType == SkillType.ShieldSphere) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.destroyWhenTargetDead = true;
            result.initScale = new Vector3(1.2f, 1f, 1.3f);
            result.coolTime = 40;

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.Unbeatable;
        } else if (skillType == SkillType.GroundImpact) {
            result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.initScale = new Vector3(1.2f, 1f, 1.3f);
			result.coolTime = 25;
            result.attackMotion = "SE";
            result.finishTime = 0.2f;
        } else if (skillType == SkillType.BlackHole) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.coolTime = 15;
            result.finishTime = 2;
        } else if (skillType == SkillType.DeathExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.coolTime = 35;
            result.finishTime = 0.2f;
            result.affectRange = 1.0f;
        } else if (skillType == SkillType.Blind) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.coolTime = 30;
			result.initPos = new Vector3(0f, 0.52f, 0);
			result.initScale = new Vector3(1f, 1f, 1f);
            
            result.valueType = SkillValueType.Debuff;
            result.factorValueType = FactorValueType.Abnormal;
        } else if (skillType == SkillType.Virtical17) {
            result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.initPos = new Vector3(0f, -0.33f, 0);
	        result.finishTime = 0.5f;
            result.affectRange = 1.0f;
            result.coolTime = 20; // 수직 기둥
        } else if (skillType == SkillType.HeailngRitual) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
			result.initPos = new Vector3(0f, -0.73f, 0);
			result.initRotate = new Vector3(45f, -1.92f, 1f);
            result.finishTime = 0.5f;
            result.coolTime = 20; 

            result.valueType = SkillValueType.Heal;
            result.factorValueType = FactorValueType.Attack;
        } else if (skillType == SkillType.FireRain) {
            result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.finishTime = 1.5f;
            result.affectRange = 1.0f;
            result.coolTime = 30; // 이펙트 AOE
            result.initPos = new Vector3(-0.27f, 9.36f, 0f);
            result.initRotate = new Vector3(62.7f, 2.2f, 15.9f);
	    } else if (skillType == SkillType.Multishot) {
            result.skillType = skillType;
            result.coolTime = 30; 
        } else if (skillType == SkillType.LightningBolt) {
            result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.initPos = new Vector3(0f, 1.54f, 0);
	        result.finishTime = 0.5f;
            result.affectRange = 1.0f;
            result.coolTime = 25; // 이펙트 전기 AOE
        } else if (skillType == SkillType.HelixHealing) {
            result.skillType = skillType;

			result.bulletType = BulletType.Direct;
			result.initPos = new Vector3(0f, -1.52f, 0);
	        result.finishTime = 0.5f;
            result.coolTime = 8;
        } else if (skillType == SkillType.RapidRecovery) {
            result.skillType = skillType;
            
            result.bulletType = BulletType.Direct;
            result.coolTime = 13;
            result.attackMotion = "SE2";
        } else if (skillType == SkillType.BloodEffect1Flash) {
            result.skillType = skillType;

			result.bulletType = BulletType.Direct;
            result.finishTime = 0.02f;
            result.coolTime = 10;
			result.needMoveToUseSkill = true;
			result.stayDelayForUseSkill = 0.8f;
        } else if (skillType == SkillType.CFX3_LightBall_A) {
            result.skillType = skillType;

			result.bulletType = BulletType.FlyToGoal;
			result.finishTime = 0.5f;
            result.coolTime = 10;
        } else if (skillType == SkillType.CFX3_IceBall_A) {
            result.skillType = skillType;

			result.bulletType = BulletType.FlyToGoal;
            result.affectRange = 1.0f;
			result.finishTime = 0.5f;
            result.coolTime = 10;
        } else if (skillType == SkillType.ArcaneFlash || skillType == SkillType.ArcaneFlash2) {
            result.skillType = skillType;

			result.bulletType = BulletType.FlyToGoal;
			result.finishTime = 0.5f;
            result.coolTime = 12;
        } else if (skillType == SkillType.Trail1) { // 유도 스킬
            result.skillType = skillType;

			result.bulletType = BulletType.FlyToGoal;
            result.coolTime = 3;
        } else if (skillType == SkillType.HitEffect4Flash) {
            result.skillType = skillType;
			
			result.bulletType = BulletType.Direct;
            result.needMoveToUseSkill = true;
            result.attackMotion = "SE2";
            result.stayDelayForUseSkill = 0.5f;
            result.coolTime = 7;
            // This is the only branch that sets value, to -1. Apart from that, it matches
            // LightningExplosion below.
            result.value = -1;
        } else if (skillType == SkillType.LightningExplosion) {
            result.skillType = skillType;
			
			result.bulletType = BulletType.Direct;
            result.needMoveToUseSkill = true;
            result.attackMotion = "SE2";
            result.stayDelayForUseSkill = 0.5f;
            result.coolTime = 7;
        } else if (skillType == SkillType.VisionBuff) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 8;
            result.coolTime = 40; 

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.Critical;
        } else if (skillType == SkillType.AttackSpeedBuff) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 8;
            result.coolTime = 40; 

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.AttackSpeed;
        } else if (skillType == SkillType.RegenBuff) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 15;
            result.coolTime = 50; 

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.Regen;
        } else if (skillType == SkillType.AttackDebuff) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 10;
            result.coolTime = 50; 

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.Attack;
        } else if (skillType == SkillType.DefenceBuff) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 15;
            result.coolTime = 50; 

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.Defence;
        } else if (skillType == SkillType.FireExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.ArcaneFlashExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.IceExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.GreenFireExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.RainbowExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
		}else if (skillType == SkillType.FireballExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.LightningFlashExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.LightningFlash) {
            result.skillType = skillType;

            result.bulletType = BulletType.FlyToGoal;
            result.affectRange = 1.0f;
            result.coolTime = 35;
        } else if (skillType == SkillType.BigFireBall) {
            result.skillType = skillType;

            result.bulletType = BulletType.FlyToGoal;
            result.affectRange = 1.0f;
            result.coolTime = 23;
        } else if (skillType == SkillType.BigFireBallExplosion) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
        } else if (skillType == SkillType.ExplosionArrow) {
            result.skillType = skillType;

            result.bulletType = BulletType.FlyToGoal;
            result.coolTime = 10;
        } else if (skillType == SkillType.DieEffect || skillType == SkillType.DieEffect2) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 1;
        } else if (skillType == SkillType.HolyFlash) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 3;
            result.coolTime = 7;
        } else if (skillType == SkillType.Flare26) {
            result.skillType = skillType;

            result.bulletType = BulletType.Direct;
            result.finishTime = 10;
            result.coolTime = 30;

            result.valueType = SkillValueType.Buff;
            result.factorValueType = FactorValueType.Defence;
            result.attackMotion = "SE";
        }

        return result;
    }    

    /// <summary>
    /// The order of the list matters, because the stage cut below keeps only the first entries.
    /// Melee monsters, unlisted mage types and any other unit class get an empty list.
    /// </summary>
    public static List<SkillType> GetSkillList(UnitClass unitClass, UnitType unitType, bool applyStageLevel = false) {
        List<SkillType> result = new List<SkillType>();

        if (unitClass == UnitClass.Melee) {
            if (unitType == UnitType.Monster) {
                
            } else {
                if (unitType == UnitType.DrakeMeleeDealer) {
                    // The int overload of Random.Range leaves out the upper bound, so 0, 1 and 2
                    // are equally likely. A DrakeMeleeDealer therefore gets exactly one of the
                    // three fire skills, at the front of its list.
                    int randFire = Random.Range(0, 3);

                    if (randFire == 0) {
                        result.Add(SkillType.Fire30);
                    } else if (randFire == 1) {
                        result.Add(SkillType.Fire31);
                    } else {
                        result.Add(SkillType.FireBreath);
                    }
                }
                // Every non-monster melee type gets these three skills, in this order.
                result.Add(SkillType.LightningExplosion);
                result.Add(SkillType.BloodEffect1Flash);
                result.Add(SkillType.HitEffect4Flash);

                // Tankers get Flare26 and RapidRecovery instead of GroundImpact. That gives five
                // skills for a Tanker, five for a DrakeMeleeDealer (one fire, three shared,
                // GroundImpact) and four for other melee types.
                if (unitType == UnitType.Tanker) {
                    result.Add(SkillType.Flare26);
                    result.Add(SkillType.RapidRecovery);
                } else {
                    result.Add(SkillType.GroundImpact);
                }
            }
        } else if (unitClass == UnitClass.Mage) {
            if (unitType == UnitType.MageDealer) {
                result.Add(SkillType.LightningBolt);
                result.Add(SkillType.Virtical17);
                result.Add(SkillType.LightningFlash);
                result.Add(SkillType.BigFireBall);  
            } else if (unitType == UnitType.Buffer) {
                result.Add(SkillType.RegenBuff);
                result.Add(SkillType.AttackSpeedBuff);
                result.Add(SkillType.LightningBolt);
                result.Add(SkillType.DefenceBuff);
                result.Add(SkillType.BigFireBall);
            } else if (unitType == UnitType.DarkMageDealer) {
                result.Add(SkillType.BlackHole);
                result.Add(SkillType.DeathExplosion);
                result.Add(SkillType.BigFireBall);  
                result.Add(SkillType.Blind);  
                result.Add(SkillType.AttackDebuff);
            } else if (unitType == UnitType.Healer) {
                result.Add(SkillType.ArcaneFlash);
                result.Add(SkillType.HeailngRitual);
                result.Add(SkillType.HolyDefenseBase);  
                result.Add(SkillType.ShieldSphere); 
            }
        } else if (unitClass == UnitClass.Range) {
            // Ranged units get the same four skills whatever their unitType.
            result.Add(SkillType.Multishot);  
            result.Add(SkillType.FireExplosion);
            result.Add(SkillType.FireRain);
            result.Add(SkillType.VisionBuff);
        }

        // The cut applies only when asked for and while the stage is below 100. From stage 100 on,
        // the full list is returned.
        if (applyStageLevel && SingletonMono<GameManager>.Instance.stage < 100) {
            // One more skill opens every 20 stages: stage 1 gives ceil(0.05) = 1, stage 21 gives
            // 2, stage 41 gives 3, and stage 99 gives ceil(4.95) = 5, which is then capped at the
            // list's size. Stage 0 gives 0, which the clamp raises to 1.
            int length = Mathf.Clamp(Mathf.CeilToInt(SingletonMono<GameManager>.Instance.stage / 20f), 1, result.Count);
            result = result.GetRange(0, length);
        }

        return result;
    }



	#endregion 
}

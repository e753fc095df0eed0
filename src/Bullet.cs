using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One projectile or skill effect started by BulletManager. A Direct bullet appears on its target
/// and applies its BulletInfo at once; a FlyToGoal bullet flies to its target (or goalPos when the
/// target is gone) and applies it on arrival. The object stays for finishTime seconds of battle
/// time for the effect to show, then destroys itself. Buffs and debuffs were already applied by
/// BulletManager.CreateBullet, so for them the bullet is only the visible effect.
/// </summary>
public class Bullet : MonoBehaviour {

	/// <summary>
	/// A homing bullet whose target died looks for a new one within this distance (chosen).
	/// </summary>
	const float RETARGET_DISTANCE = 2f;

	/// <summary>
	/// A flying bullet arrives when it is closer than this to its goal (chosen).
	/// </summary>
	const float ARRIVE_DISTANCE = 0.1f;

	BulletInfo bi;
	bool arrived = false;
	float sumTime = 0f;
	float flownDistance = 0f;

	void Update () {
		if(bi == null) return;

		float deltaTime = GameManager.GetDeltaTime();
		if(deltaTime <= 0f) return;

		if(arrived) {
			// Direct effects follow a living target while they last.
			if(bi.bt == BulletType.Direct && IsTargetAlive()) {
				SetPos(bi.target.GetCurPos() + bi.initPos);
			}

			if(bi.realTimeRotate) UpdateRotation();

			sumTime += deltaTime;

			if(sumTime >= bi.finishTime || (bi.destroyWhenTargetDead && !IsTargetAlive())) {
				DestroyBullet();
			}
			return;
		}

		Fly(deltaTime);
	}

	public void SetBullet(BulletInfo bi) {
		this.bi = bi;

		if(bi.initScale != Vector3.zero) {
			transform.localScale = bi.initScale;
		}

		if(bi.bt == BulletType.FlyToGoal) {
			// Starts at the attacker (plus the skill's offset) and flies from there.
			Vector2 start = bi.attacker != null ? bi.attacker.GetCurPos() : bi.goalPos;
			SetPos(start + bi.initPos);
			if(IsTargetAlive()) bi.goalPos = bi.target.GetCurPos();
		}
		else {
			// Appears on the target (or the goal position) and takes effect at once.
			Vector2 at = IsTargetAlive() ? bi.target.GetCurPos() : bi.goalPos;
			bi.goalPos = at;
			SetPos(at + bi.initPos);
		}

		UpdateRotation();

		if(bi.bt != BulletType.FlyToGoal) {
			Arrive();
		}
	}

	public Vector2 GetCurPos() {
		return transform.position;
	}

	void SetPos(Vector2 pos) {
		transform.position = new Vector3(pos.x, pos.y, 0f);
	}

	bool IsTargetAlive() {
		return bi.target != null && bi.target.IsAlive();
	}

	void Fly(float deltaTime) {
		if(IsTargetAlive()) {
			bi.goalPos = bi.target.GetCurPos();
		}
		else if(!bi.destroyWhenTargetDead && bi.attacker != null && bi.valueType == SkillValueType.Damage) {
			// A homing shot whose target died turns to the nearest enemy close by.
			Unit newTarget = SingletonMono<UnitManager>.Instance.GetInDistanceEnemy(bi.attacker, this, RETARGET_DISTANCE);
			if(newTarget != null && newTarget.IsAlive()) {
				bi.target = newTarget;
				bi.goalPos = newTarget.GetCurPos();
			}
		}
		else if(bi.destroyWhenTargetDead) {
			DestroyBullet();
			return;
		}

		Vector2 pos = GetCurPos();
		float distance = Vector2.Distance(pos, bi.goalPos);
		float step = bi.speed * deltaTime;

		if(distance <= ARRIVE_DISTANCE || distance <= step) {
			SetPos(bi.goalPos);
			Arrive();
			return;
		}

		float rate = step / distance;
		SetPos(new Vector2(pos.x + (bi.goalPos.x - pos.x) * rate, pos.y + (bi.goalPos.y - pos.y) * rate));
		flownDistance += step;

		if(bi.canRotate) UpdateRotation();

		// A bullet that never reaches its goal is dropped after maxFlyDistance.
		if(flownDistance > bi.maxFlyDistance) {
			DestroyBullet();
		}
	}

	/// <summary>
	/// Faces the bullet along its flight (canRotate) on top of the skill's own start rotation.
	/// </summary>
	void UpdateRotation() {
		Vector3 euler = new Vector3(bi.initRotate.x, bi.initRotate.y + bi.initAngleY, bi.initRotate.z);

		if(bi.canRotate) {
			Vector2 from = bi.attacker != null ? bi.attacker.GetCurPos() : GetCurPos();
			Vector2 to = IsTargetAlive() ? bi.target.GetCurPos() : bi.goalPos;
			double angle = System.Math.Atan2(to.y - from.y, to.x - from.x) * 180.0 / System.Math.PI;
			euler = new Vector3(euler.x, euler.y, euler.z + (float)angle);
		}

		Quaternion rotation = Quaternion.identity;
		rotation.eulerAngles = euler;
		transform.rotation = rotation;
	}

	/// <summary>
	/// Applies the bullet's value: damage to the target (and to every enemy of the attacker within
	/// affectRange of the impact point when it is set), or a heal. Then starts the finish effect.
	/// </summary>
	void Arrive() {
		arrived = true;
		sumTime = 0f;

		if(bi.valueType == SkillValueType.Damage && bi.value > 0f) {
			if(bi.affectRange > 0f && bi.attacker != null) {
				List<Unit> enemies = SingletonMono<UnitManager>.Instance.GetEnemyList(bi.attacker.unitAttribute);
				Vector2 pos = GetCurPos();
				// A copy, since a death inside the loop must not change the list being walked.
				enemies = new List<Unit>(enemies);
				for(int i = 0; i < enemies.Count; i++) {
					Unit enemy = enemies[i];
					if(enemy == null || !enemy.IsAlive()) continue;
					if(enemy != bi.target && Vector2.Distance(pos, enemy.GetCurPos()) > bi.affectRange) continue;
					enemy.BeAttacked(bi.attacker, bi.value);
				}
			}
			else if(IsTargetAlive()) {
				bi.target.BeAttacked(bi.attacker, bi.value);
			}
		}
		else if(bi.valueType == SkillValueType.Heal && bi.value > 0f) {
			if(IsTargetAlive()) {
				bi.target.OnBeHit(bi.attacker, Mathf.RoundToInt(bi.value), true);
			}
		}

		if(bi.finishEffect != null) {
			BulletInfo effect = new BulletInfo();
			effect.bt = BulletType.Direct;
			effect.skillType = bi.finishEffect.skillType;
			effect.finishTime = bi.finishEffect.finishTime;
			effect.initPos = bi.finishEffect.initPos;
			effect.initScale = bi.finishEffect.initScale;
			effect.attacker = bi.attacker;
			effect.goalPos = GetCurPos();
			// The explosion is only shown; its damage was dealt above.
			effect.value = 0f;
			SingletonMono<BulletManager>.Instance.CreateBullet(effect);
		}

		// A flying bullet is done once it hits; a Direct effect stays for finishTime.
		if(bi.bt == BulletType.FlyToGoal) {
			DestroyBullet();
		}
	}

	void DestroyBullet() {
		bi = null;
		Destroy(gameObject);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighter on the battlefield. UnitManager adds one subclass per unit (Melee, Range and Mage are
/// the generic ones, the named classes derive from them), sets its team, type and index, calls
/// Init and then DoUpdate every frame. A unit walks to the nearest living enemy, attacks it in its
/// class's way, casts its ready skills, takes hits and buffs, and dies. Allies take their stats
/// from their CharacterData; stage enemies from the stage number (bosses multiplied by the boss
/// power); PvP enemies from the opponent's CharacterData. All timing uses
/// GameManager.GetDeltaTime(), so a paused battle stands still.
/// </summary>
public class Unit : MonoBehaviour {

	#region Chosen numbers

	/// <summary>
	/// Seconds a dying unit lies on the field before IsDead (the DieEffect's finishTime).
	/// </summary>
	protected const float DIE_TIME = 1f;

	/// <summary>
	/// Chance of a critical hit for units without a Critical stat, in percent (chosen).
	/// </summary>
	protected const float BASE_CRITICAL = 5f;

	/// <summary>
	/// A critical hit deals this many times the damage (chosen).
	/// </summary>
	protected const float CRITICAL_DAMAGE = 1.5f;

	/// <summary>
	/// Defence d lets 100/(100+d) of a hit through, e.g. 50 defence takes a third off (chosen).
	/// </summary>
	protected const float DEFENCE_BASE = 100f;

	/// <summary>
	/// Team buffs and heals reach teammates within this distance of the caster (chosen: the whole
	/// formation).
	/// </summary>
	protected const float TEAM_SKILL_RANGE = 10f;

	/// <summary>
	/// A healer heals a teammate whose HP is below this share instead of attacking (chosen).
	/// </summary>
	protected const float HEAL_BELOW_RATE = 0.7f;

	/// <summary>
	/// Multishot fires at up to this many enemies (chosen).
	/// </summary>
	protected const int MULTISHOT_COUNT = 3;

	/// <summary>
	/// Flying bullets move this many world units per second (chosen; the formations are about four
	/// units wide).
	/// </summary>
	protected const float BULLET_SPEED = 5f;

	/// <summary>
	/// Allies re-read their stats this often, so upgrades and gear count in the running battle
	/// (chosen, seconds).
	/// </summary>
	protected const float STAT_REFRESH_TIME = 1f;

	#endregion

	#region Fields

	public UnitID unitID = UnitID.NONE;
	public UnitTeam unitTeam = UnitTeam.Ally;
	public UnitType unitType = UnitType.Dealer;
	public UnitAttribute unitAttribute = UnitAttribute.Ally;
	public int unitIndex;
	public int maxHp = 1;

	/// <summary>
	/// The data the stats come from: the player's character for allies, the opponent's in PvP,
	/// null for stage enemies.
	/// </summary>
	public CharacterData characterData;

	/// <summary>
	/// Distance at which the unit stops walking and attacks; set by Melee, Range and Mage.
	/// </summary>
	protected float attackRange = 0.6f;
	/// <summary>
	/// World units per second.
	/// </summary>
	protected float moveSpeed = 1f;
	/// <summary>
	/// Seconds between two attacks before Haste and buffs.
	/// </summary>
	protected float attackInterval = 1.2f;

	protected float curHp = 1f;
	protected float attack;
	protected float defence;
	protected float regen;
	protected float evade;
	protected float critical = BASE_CRITICAL;
	protected float haste;
	protected float coolTime;

	protected Unit target;
	protected List<SkillDataInfo> skillList = new List<SkillDataInfo>();

	bool isDie = false;
	bool isDead = false;
	bool isEnable = true;
	float dieTime = 0f;
	float attackTimer = 0f;
	float stayTime = 0f;
	float statRefreshTime = 0f;

	class Buff {
		public float remainTime;
		public float value;
	}

	Dictionary<FactorValueType, Buff> buffs = new Dictionary<FactorValueType, Buff>();

	#endregion

	#region Set up

	protected virtual void Awake() {
	}

	public void SetUnitAttribute(UnitAttribute unitAttribute) {
		this.unitAttribute = unitAttribute;
	}

	/// <summary>
	/// Called once by UnitManager.CreateUnit after team, type and attribute are set: reads the
	/// stats, fills the HP, prepares the skills and, for allies, links the character to this unit.
	/// </summary>
	public virtual void Init() {
		characterData = GetSourceCharacterData();

		SetUnitData();
		curHp = maxHp;
		isDie = false;
		isDead = false;
		isEnable = true;
		target = null;
		buffs.Clear();
		attackTimer = 0f;
		stayTime = 0f;

		InitSkills();

		if(unitAttribute == UnitAttribute.Ally && characterData != null) {
			characterData.allocatedUnit = this;
		}
	}

	CharacterData GetSourceCharacterData() {
		if(unitAttribute == UnitAttribute.Ally) {
			return Singleton<DataManager>.Instance.GetCharacterData(unitID, true);
		}

		if(SingletonMono<GameManager>.Instance.isPvPMode) {
			return Singleton<DataManager>.Instance.GetOpponentCharacterData(unitID);
		}

		return null;
	}

	/// <summary>
	/// Reads the stats: from the character data when there is one (DataManager.GetStatValue already
	/// holds levels, gear, runes and the hero's bonus), otherwise from the stage. HP keeps its
	/// current value, capped at the new maximum.
	/// </summary>
	public virtual void SetUnitData() {
		if(characterData != null) {
			StatType attackStat = UnitManager.GetUnitClass(this) == UnitClass.Mage ? StatType.SpellPower : StatType.Attack;
			attack = DataManager.GetStatValue(attackStat, characterData);
			maxHp = DataManager.GetStatValue(StatType.Vitility, characterData);
			defence = DataManager.GetStatValue(StatType.Defence, characterData);
			regen = DataManager.GetStatValue(StatType.Regen, characterData);
			haste = DataManager.GetStatValueFloat(StatType.Haste, characterData);
			evade = DataManager.GetStatValueFloat(StatType.Evade, characterData);
			critical = DataManager.GetStatValueFloat(StatType.Critical, characterData);
			coolTime = DataManager.GetStatValueFloat(StatType.Cooltime, characterData);
			// The hero's own bonus goes on top of its main stat (CharacterData.GetStatBonus).
			if(characterData.GetMainStatType() == StatType.Vitility) maxHp += characterData.bonusAttackPower;
			else attack += characterData.bonusAttackPower;
		}
		else {
			SetStageEnemyData();
		}

		if(maxHp < 1) maxHp = 1;
		if(curHp > maxHp) curHp = maxHp;
	}

	/// <summary>
	/// Stage enemies grow with the stage (chosen: attack 4 + 1 per stage, HP 50 + 10 per stage,
	/// defence 1 per two stages, so a starting team beats the first waves and upgrades keep pace). A boss multiplies HP and
	/// attack by UnitManager.GetBossPower(), and its attack also by the server's
	/// DataManager.bossAttackPower when that is set.
	/// </summary>
	void SetStageEnemyData() {
		int stage = Mathf.Clamp(SingletonMono<GameManager>.Instance.GetCurrentStage(), 1, int.MaxValue);

		attack = 4 + (stage - 1);
		maxHp = 50 + 10 * (stage - 1);
		defence = (stage - 1) / 2;
		regen = 0;
		haste = 0;
		evade = 0;
		critical = BASE_CRITICAL;
		coolTime = 0;

		if(SingletonMono<UnitManager>.Instance.IsBossStage()) {
			float bossPower = SingletonMono<UnitManager>.Instance.GetBossPower();
			maxHp = Mathf.RoundToInt(maxHp * bossPower);
			attack *= bossPower;
			if(DataManager.bossAttackPower > 0f) {
				attack *= DataManager.bossAttackPower;
			}
		}
	}

	/// <summary>
	/// Allies and PvP opponents use their character's skills (GetSkillList), so the battle HUD's
	/// buttons and auto-cast drive them; they start charging from zero. Stage enemies get their
	/// class's list trimmed to the stage, at a level that rises one per 20 stages (chosen).
	/// </summary>
	void InitSkills() {
		skillList.Clear();

		if(characterData != null) {
			if(characterData.skillList == null) return;

			for(int i = 0; i < characterData.skillList.Count; i++) {
				if(characterData.skillList[i] != null) characterData.skillList[i].ResetSkillCooltime();
			}
			return;
		}

		int level = SingletonMono<GameManager>.Instance.GetCurrentStage() / 20;
		List<SkillType> types = SkillManager.GetSkillList(UnitManager.GetUnitClass(this), unitType, true);

		for(int i = 0; i < types.Count; i++) {
			SkillDataInfo skill = new SkillDataInfo();
			skill.skillType = types[i];
			skill.level = level;
			skill.UpdateSkillDetailInfo();
			skillList.Add(skill);
		}
	}

	/// <summary>
	/// The skills the unit can use now: a character's learned skills (level 0 means not learned,
	/// read each time so a skill learned mid-battle counts at once), or a stage enemy's own list.
	/// </summary>
	List<SkillDataInfo> GetSkillList() {
		if(characterData == null) return skillList;

		skillList.Clear();
		if(characterData.skillList == null) return skillList;

		for(int i = 0; i < characterData.skillList.Count; i++) {
			SkillDataInfo skill = characterData.skillList[i];
			if(skill != null && skill.level > 0) skillList.Add(skill);
		}
		return skillList;
	}

	#endregion

	#region State

	public bool IsDie() {
		return isDie;
	}

	/// <summary>
	/// True once a fallen unit's death has played out (DIE_TIME after its HP reached 0).
	/// </summary>
	public bool IsDead() {
		return isDead;
	}

	public bool IsAlive() {
		return !isDie;
	}

	/// <summary>
	/// A disabled unit (a wave still spawning) neither moves nor acts.
	/// </summary>
	public void SetEnable(bool enable) {
		isEnable = enable;
	}

	public int GetCurHP() {
		return Mathf.CeilToInt(curHp);
	}

	public Vector2 GetCurPos() {
		return transform.position;
	}

	public void SetCurPos(Vector3 pos) {
		transform.position = pos;
	}

	/// <summary>
	/// Stops the attack in progress: target, wind-up and skill hold are dropped, so the unit starts
	/// over from where it is put.
	/// </summary>
	public void StopCoStartAttack() {
		target = null;
		attackTimer = 0f;
		stayTime = 0f;
	}

	/// <summary>
	/// Brings a fallen unit back at pos with full HP and no buffs.
	/// </summary>
	public void DoRevive(Vector3 pos) {
		isDie = false;
		isDead = false;
		isEnable = true;
		dieTime = 0f;
		buffs.Clear();
		StopCoStartAttack();
		SetCurPos(pos);
		curHp = maxHp;
	}

	#endregion

	#region Stats

	/// <summary>
	/// Attack (spell power for mages); with applyBuff an Attack buff or debuff scales it by 1 +
	/// its value (Weakness carries a negative value).
	/// </summary>
	public float GetAttack(bool applyBuff) {
		float value = attack;
		if(applyBuff) {
			value *= 1f + GetBuffValue(FactorValueType.Attack);
			if(value < 0f) value = 0f;
		}
		return value;
	}

	/// <summary>
	/// Defence; with applyBuff a Defence buff adds its value.
	/// </summary>
	public float GetDefence(bool applyBuff) {
		float value = defence;
		if(applyBuff) {
			value += GetBuffValue(FactorValueType.Defence);
		}
		return value;
	}

	float GetCritical() {
		return critical * (1f + GetBuffValue(FactorValueType.Critical));
	}

	/// <summary>
	/// Seconds between attacks: Haste (percent) shortens the interval and an AttackSpeed buff of
	/// value v makes attacks 1 + v times as fast.
	/// </summary>
	float GetAttackInterval() {
		float interval = attackInterval * (1f - Mathf.Clamp(haste, 0f, 90f) / 100f);
		return interval / (1f + GetBuffValue(FactorValueType.AttackSpeed));
	}

	#endregion

	#region Buffs

	/// <summary>
	/// Puts a buff (or debuff) on the unit for finishTime seconds of battle time; a new one of the
	/// same kind replaces the old. What value means depends on the kind: Attack, Critical,
	/// AttackSpeed and Regen multiply by 1 + value, Defence adds value, DamageReduce takes value
	/// percent off each hit, Unbeatable blocks all damage and Abnormal (blind) makes attacks miss.
	/// </summary>
	public void SetBuff(FactorValueType factorValueType, float finishTime, float value) {
		if(isDie) return;

		Buff buff = new Buff();
		buff.remainTime = finishTime;
		buff.value = value;
		buffs[factorValueType] = buff;
	}

	bool HasBuff(FactorValueType factorValueType) {
		return buffs.ContainsKey(factorValueType);
	}

	float GetBuffValue(FactorValueType factorValueType) {
		Buff buff;
		if(buffs.TryGetValue(factorValueType, out buff)) return buff.value;
		return 0f;
	}

	void UpdateBuffs(float deltaTime) {
		if(buffs.Count == 0) return;

		List<FactorValueType> ended = null;
		foreach(KeyValuePair<FactorValueType, Buff> pair in buffs) {
			pair.Value.remainTime -= deltaTime;
			if(pair.Value.remainTime <= 0f) {
				if(ended == null) ended = new List<FactorValueType>();
				ended.Add(pair.Key);
			}
		}

		if(ended == null) return;
		for(int i = 0; i < ended.Count; i++) buffs.Remove(ended[i]);
	}

	#endregion

	#region Hits

	/// <summary>
	/// A hit of value points from attacker: the attacker may strike critically, this unit may
	/// evade, then defence and damage reduction lower it (at least 1 point gets through).
	/// </summary>
	public void BeAttacked(Unit attacker, float value) {
		if(isDie) return;

		bool isCritical = false;
		if(attacker != null) {
			if(attacker.HasBuff(FactorValueType.Abnormal)) {
				ShowCombatText(0, false, CombatTextType.Evade);
				return;
			}

			if(UnityEngine.Random.Range(0f, 100f) < attacker.GetCritical()) {
				isCritical = true;
				value *= CRITICAL_DAMAGE;
			}
		}

		if(UnityEngine.Random.Range(0f, 100f) < evade) {
			ShowCombatText(0, false, CombatTextType.Evade);
			return;
		}

		value *= DEFENCE_BASE / (DEFENCE_BASE + Mathf.Clamp(GetDefence(true), 0f, float.MaxValue));
		value *= 1f - Mathf.Clamp(GetBuffValue(FactorValueType.DamageReduce), 0f, 100f) / 100f;

		int damage = Mathf.RoundToInt(value);
		if(damage < 1) damage = 1;

		TakeDamage(attacker, damage, isCritical);
	}

	/// <summary>
	/// isHeal true heals damage points (UnitManager.HealAllyForClearStage gives 30% of maxHp this
	/// way, skills heal through it too); false takes damage points as they are.
	/// </summary>
	public void OnBeHit(Unit attacker, int damage, bool isHeal) {
		if(isDie) return;

		if(isHeal) {
			curHp = Mathf.Clamp(curHp + damage, 0f, maxHp);
			ShowCombatText(damage, false, CombatTextType.Heal);
			return;
		}

		TakeDamage(attacker, damage, false);
	}

	void TakeDamage(Unit attacker, int damage, bool isCritical) {
		if(HasBuff(FactorValueType.Unbeatable)) {
			ShowCombatText(0, false, CombatTextType.Evade);
			return;
		}

		curHp -= damage;
		ShowCombatText(damage, isCritical, CombatTextType.Normal);

		if(curHp <= 0f) {
			curHp = 0f;
			Die();
		}
	}

	/// <summary>
	/// Falls: plays the die effect, and an enemy's death counts for the daily quest.
	/// </summary>
	protected virtual void Die() {
		isDie = true;
		dieTime = 0f;
		buffs.Clear();
		target = null;

		Skill dieSkill = SkillManager.GetSkill(SkillType.DieEffect);
		BulletInfo bi = new BulletInfo();
		bi.bt = BulletType.Direct;
		bi.skillType = dieSkill.skillType;
		bi.finishTime = dieSkill.finishTime;
		bi.attacker = this;
		bi.goalPos = GetCurPos();
		bi.value = 0f;
		SingletonMono<BulletManager>.Instance.CreateBullet(bi);

		if(unitTeam == UnitTeam.Enemy) {
			SingletonMono<DailyQuest>.Instance.IncreaseKillCount();
		}
	}

	/// <summary>
	/// A floating number above the unit (CombatText prefab as a child, so the manager can push
	/// overlapping numbers apart).
	/// </summary>
	protected void ShowCombatText(int value, bool isCritical, CombatTextType type) {
		GameObject go = Util.CreateGameObject(GamePrefabType.UI, "CombatText");
		go.transform.parent = transform;
		CombatText ct = go.GetComponent<CombatText>();
		ct.ShowCombatText(value, isCritical, type);
	}

	#endregion

	#region Battle

	/// <summary>
	/// One frame of battle: dying, buffs, regeneration, skill cooldowns, then walking to the
	/// nearest enemy and attacking or casting when in range.
	/// </summary>
	public void DoUpdate() {
		float deltaTime = GameManager.GetDeltaTime();
		if(deltaTime <= 0f) return;

		if(isDie) {
			if(!isDead) {
				dieTime += deltaTime;
				if(dieTime >= DIE_TIME) isDead = true;
			}
			return;
		}

		if(!isEnable) return;

		RefreshStats(deltaTime);
		UpdateBuffs(deltaTime);

		if(regen > 0f && curHp < maxHp) {
			// Regen is HP per second, scaled by a Regen buff.
			curHp = Mathf.Clamp(curHp + regen * (1f + GetBuffValue(FactorValueType.Regen)) * deltaTime, 0f, maxHp);
		}

		List<SkillDataInfo> skills = GetSkillList();
		for(int i = 0; i < skills.Count; i++) {
			skills[i].UpdateCoolTime(deltaTime, coolTime);
		}

		if(attackTimer > 0f) attackTimer -= deltaTime;

		if(stayTime > 0f) {
			stayTime -= deltaTime;
			return;
		}

		if(target == null || !target.IsAlive()) {
			target = SingletonMono<UnitManager>.Instance.GetNearestInAttackRangeEnemy(this);
		}
		if(target == null) return;

		if(Vector2.Distance(GetCurPos(), target.GetCurPos()) > attackRange) {
			MoveTo(target.GetCurPos(), deltaTime);
			return;
		}

		if(attackTimer > 0f) return;
		attackTimer = GetAttackInterval();

		SkillDataInfo skill = GetReadySkill();
		if(skill != null) {
			CastSkill(skill);
			return;
		}

		if(unitType == UnitType.Healer && TryHeal()) return;

		Attack(target);
	}

	void RefreshStats(float deltaTime) {
		if(characterData == null || unitAttribute != UnitAttribute.Ally) return;

		statRefreshTime += deltaTime;
		if(statRefreshTime < STAT_REFRESH_TIME) return;
		statRefreshTime = 0f;
		SetUnitData();
	}

	void MoveTo(Vector2 goal, float deltaTime) {
		Vector2 pos = GetCurPos();
		float distance = Vector2.Distance(pos, goal);
		float step = moveSpeed * deltaTime;
		// Stops at attack range rather than on top of the target.
		float rest = distance - attackRange;
		if(step > rest) step = rest;
		if(step <= 0f || distance <= 0f) return;

		float rate = step / distance;
		SetCurPos(new Vector3(pos.x + (goal.x - pos.x) * rate, pos.y + (goal.y - pos.y) * rate, 0f));
	}

	/// <summary>
	/// The first skill that is ready and reserved for casting (auto-cast reserves it when ready; a
	/// player's tap reserves a manual one).
	/// </summary>
	SkillDataInfo GetReadySkill() {
		List<SkillDataInfo> skills = GetSkillList();
		for(int i = 0; i < skills.Count; i++) {
			SkillDataInfo skill = skills[i];
			if(skill.CanUseSkill() && skill.isReservedCasting) return skill;
		}
		return null;
	}

	/// <summary>
	/// Heals the most hurt teammate when one is below HEAL_BELOW_RATE of its HP; returns whether it
	/// did. The heal is one attack's worth.
	/// </summary>
	bool TryHeal() {
		Unit hurt = SingletonMono<UnitManager>.Instance.GetMinHPMyTeam(this);
		if(hurt == null) return false;
		if((float)hurt.GetCurHP() / (float)hurt.maxHp >= HEAL_BELOW_RATE) return false;

		BulletInfo bi = CreateBulletInfo(SkillManager.GetSkill(SkillType.HolyFlash), hurt);
		bi.bt = BulletType.Direct;
		bi.valueType = SkillValueType.Heal;
		bi.value = 1f;
		SingletonMono<BulletManager>.Instance.CreateBullet(bi);
		return true;
	}

	/// <summary>
	/// The normal attack; Melee strikes directly, Range and Mage override it to shoot.
	/// </summary>
	protected virtual void Attack(Unit enemy) {
		enemy.BeAttacked(this, GetAttack(true));
	}

	/// <summary>
	/// Shoots a flying bullet of skillType at enemy that deals one attack's worth.
	/// </summary>
	protected void Shoot(Unit enemy, SkillType skillType) {
		Skill skill = SkillManager.GetSkill(skillType);
		BulletInfo bi = CreateBulletInfo(skill, enemy);
		bi.bt = BulletType.FlyToGoal;
		bi.valueType = SkillValueType.Damage;
		bi.factorValueType = FactorValueType.Attack;
		bi.value = 1f;
		bi.finishTime = 0f;
		bi.affectRange = 0f;
		SingletonMono<BulletManager>.Instance.CreateBullet(bi);
	}

	/// <summary>
	/// A BulletInfo for skill aimed at target, launched by this unit.
	/// </summary>
	protected BulletInfo CreateBulletInfo(Skill skill, Unit target) {
		BulletInfo bi = new BulletInfo();
		bi.bt = skill.bulletType;
		bi.skillType = skill.skillType;
		bi.attacker = this;
		bi.target = target;
		bi.goalPos = target != null ? target.GetCurPos() : GetCurPos();
		bi.initPos = skill.initPos;
		bi.initRotate = skill.initRotate;
		bi.initScale = skill.initScale;
		bi.initAngleY = skill.initAngleY;
		bi.canRotate = skill.canRotate;
		bi.realTimeRotate = skill.realTimeRotate;
		bi.destroyWhenTargetDead = skill.destroyWhenTargetDead;
		bi.finishTime = skill.finishTime;
		bi.affectRange = skill.affectRange;
		bi.valueType = skill.valueType;
		bi.factorValueType = skill.factorValueType;
		bi.speed = BULLET_SPEED;
		bi.finishEffect = GetFinishEffect(skill.skillType);
		return bi;
	}

	/// <summary>
	/// The explosion a flying skill ends in (chosen by name: each ball has its matching explosion).
	/// </summary>
	static Skill GetFinishEffect(SkillType skillType) {
		switch(skillType) {
		case SkillType.BigFireBall: return SkillManager.GetSkill(SkillType.BigFireBallExplosion);
		case SkillType.LightningFlash: return SkillManager.GetSkill(SkillType.LightningFlashExplosion);
		case SkillType.ArcaneFlash:
		case SkillType.ArcaneFlash2: return SkillManager.GetSkill(SkillType.ArcaneFlashExplosion);
		case SkillType.CFX3_IceBall_A: return SkillManager.GetSkill(SkillType.IceExplosion);
		case SkillType.ExplosionArrow: return SkillManager.GetSkill(SkillType.FireballExplosion);
		}
		return null;
	}

	/// <summary>
	/// Casts a ready skill through BulletManager, with the skill level's value (SkillDataInfo's
	/// detail value): damage skills hit the target (Multishot up to MULTISHOT_COUNT enemies), heals
	/// and buffs go to this unit and its teammates in range, Blind and Weakness to every living
	/// enemy. Skills whose only number is a duration (Blind, Divine Shield) last that long.
	/// Afterwards the caster holds for the skill's stay delay.
	/// </summary>
	protected virtual void CastSkill(SkillDataInfo skillData) {
		Skill skill = skillData.GetSkill();
		float value = skillData.detailInfo.value;

		skillData.UseSkill();
		stayTime = skill.stayDelayForUseSkill;

		if(skill.skillType == SkillType.RapidRecovery) {
			// Rapid Recovery heals the caster by value times its max HP.
			OnBeHit(this, Mathf.RoundToInt(maxHp * value), true);
			return;
		}

		if(skill.valueType == SkillValueType.Buff || skill.valueType == SkillValueType.Debuff) {
			float finishTime = skill.finishTime;
			float buffValue = value;
			if(finishTime <= 0f) {
				finishTime = value;
				buffValue = 0f;
			}
			// Provocation shows "Defence +value%": it adds that share of the caster's defence.
			if(skill.skillType == SkillType.Flare26) {
				buffValue = GetDefence(false) * value;
			}

			bool onEnemies = skill.valueType == SkillValueType.Debuff || skill.skillType == SkillType.AttackDebuff;
			List<Unit> targets = onEnemies ? GetLivingEnemies() : GetTeamInRange();
			for(int i = 0; i < targets.Count; i++) {
				BulletInfo bi = CreateBulletInfo(skill, targets[i]);
				bi.finishTime = finishTime;
				bi.value = buffValue;
				SingletonMono<BulletManager>.Instance.CreateBullet(bi);
			}
			return;
		}

		if(skill.valueType == SkillValueType.Heal) {
			List<Unit> targets = GetTeamInRange();
			for(int i = 0; i < targets.Count; i++) {
				BulletInfo bi = CreateBulletInfo(skill, targets[i]);
				bi.value = value;
				SingletonMono<BulletManager>.Instance.CreateBullet(bi);
			}
			return;
		}

		if(skill.skillType == SkillType.Multishot) {
			List<Unit> shot = new List<Unit>();
			for(int i = 0; i < MULTISHOT_COUNT; i++) {
				Unit enemy = SingletonMono<UnitManager>.Instance.GetNearestInAttackRangeEnemy(this, shot);
				if(enemy == null) break;
				shot.Add(enemy);

				BulletInfo bi = CreateBulletInfo(skill, enemy);
				bi.bt = BulletType.FlyToGoal;
				bi.value = value;
				SingletonMono<BulletManager>.Instance.CreateBullet(bi);
			}
			return;
		}

		if(target == null || !target.IsAlive()) return;

		BulletInfo damage = CreateBulletInfo(skill, target);
		damage.value = value;
		SingletonMono<BulletManager>.Instance.CreateBullet(damage);
	}

	List<Unit> GetTeamInRange() {
		List<Unit> list = SingletonMono<UnitManager>.Instance.GetInRangeSameTeamUnit(this, TEAM_SKILL_RANGE);
		list.Insert(0, this);
		return list;
	}

	List<Unit> GetLivingEnemies() {
		List<Unit> list = new List<Unit>();
		List<Unit> enemies = SingletonMono<UnitManager>.Instance.GetEnemyList(unitAttribute);
		for(int i = 0; i < enemies.Count; i++) {
			if(enemies[i].IsAlive()) list.Add(enemies[i]);
		}
		return list;
	}

	#endregion
}

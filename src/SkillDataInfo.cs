/*
 * Tracks one skill's runtime state: cooldown progress, readiness, reserved casting, the auto-cast
 * preference and display text built from its level. UpdateCoolTime is meant to be called
 * repeatedly with elapsed time. It adds time to detailInfo.sumCoolTime until the sum reaches
 * GetCoolTime(). Then it marks the skill ready, reserves casting when autoCast is on, zeroes the
 * sum, stamps readyTime and raises readySkillEvent. UseSkill or ResetSkillCooltime clears
 * readiness so time builds up again. SetCharData must come before UpdateSkillDetailInfo for the
 * saved auto-cast preference to load, and before SetInverseAutoCast, which builds its PlayerPrefs
 * key from charData.unitID.
 */
using UnityEngine;

public class SkillDataInfo {

	/// <summary>
	/// Becomes true when a cooldown completes and stays true until UseSkill or ResetSkillCooltime.
	/// While it is true, UpdateCoolTime adds no time and both remaining-time getters return 0.
	/// </summary>
	private bool canUseSkill ;
	/// <summary>
	/// Set when a cooldown completes with autoCast on. While it is set, UpdateCoolTime stops adding
	/// time. UseSkill and ResetSkillCooltime clear it.
	/// </summary>
	public bool isReservedCasting;
	/// <summary>
	/// Starts true, and SetAutoCast overwrites it from PlayerPrefs once charData is set.
	/// </summary>
	public bool autoCast = true;
	/// <summary>
	/// Zero-based. GetLevel adds one for display, and GetAmount uses the raw value.
	/// </summary>
	public int level;
	public event ReadySkillEventHandler readySkillEvent ;
	/// <summary>
	/// Supplies unitID for the PlayerPrefs key. While it is null, SetAutoCast leaves autoCast
	/// unchanged.
	/// </summary>
	private CharacterData charData ;
	/// <summary>
	/// Set to Util.Now() each time a cooldown completes, and empty before the first completion.
	/// </summary>
	public string readyTime = string.Empty;
	public SkillType skillType ;
	/// <summary>
	/// A fraction, stored by UpdateCoolTime from a percentage (20 becomes 0.2). It stays 0 until
	/// the first UpdateCoolTime call.
	/// </summary>
	private float coolTimeRate = 0.0f ;

	public SKillDetailInfo detailInfo = new SKillDetailInfo() ;

	/// <summary>
	/// Base cool time minus the rate's share of it. Example: base 10 s with rate 0.2 gives 10 - 2 =
	/// 8 s.
	/// </summary>
	public float GetCoolTime() {
		return SkillManager.GetSkill(skillType).coolTime - SkillManager.GetSkill(skillType).coolTime * this.coolTimeRate ;
	}

	/// <summary>
	/// Takes half of the base cool time, not of the reduced one. Example: base 10 s and reduced 8 s
	/// gives sumCoolTime 5, so 3 s remain.
	/// </summary>
	public void SetCoolTimeHalf() {
		detailInfo.sumCoolTime = SkillManager.GetSkill(skillType).coolTime / 2 ;
	}

	/// <summary>
	/// Besides zeroing the accumulated time, this drops readiness and any reservation, so a full
	/// cooldown must elapse again.
	/// </summary>
	public void ResetSkillCooltime() {
		this.canUseSkill = false ;
		this.SetReservedCasting(false) ;
		this.detailInfo.ResetSkillCooltime() ;
	}

	/// <summary>
	/// Leaves sumCoolTime untouched because it was already zeroed when the skill became ready, so
	/// the next cooldown starts from 0.
	/// </summary>
	public void UseSkill() {
		this.canUseSkill = false ;
		this.SetReservedCasting(false) ;
	}

	public bool CanUseSkill() {
		return canUseSkill ;
	}

	public Skill GetSkill() {
		return SkillManager.GetSkill(this.skillType) ;
	}

	/// <summary>
	/// The tooltip is shown only while battle is not paused, but the new setting is saved to
	/// PlayerPrefs either way.
	/// </summary>
	public void SetInverseAutoCast() {
		this.autoCast = !this.autoCast ;
		if(SingletonMono<GameManager>.Instance.IsPauseBattle() == false) {
			if(this.autoCast) {
				SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.SkillAutoSet, string.Empty) ;
			}
			else {
				SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.SkillAutoUnset, string.Empty) ;
			}
		}
		// 0 means auto-cast on and 1 means off, so a key never written reads as 0 and defaults to
		// on. The key is the unit ID joined with the skill type, which no level or language changes.
		PlayerPrefs.SetInt(charData.unitID + skillType.ToString(), autoCast == true ? 0 : 1) ;
	}

	/// <summary>
	/// Uses the reduced cool time. Example: cool time 8 s with 3 s accumulated returns 5. A ready
	/// skill returns 0.
	/// </summary>
	public float GetRemainCoolTime() {
		if(CanUseSkill() == true) {
			return 0.0f ;
		}
		return (this.GetCoolTime() - detailInfo.sumCoolTime) ;
	}

	/// <summary>
	/// Returns the elapsed share, not the remaining one. Example: 2 s of 8 s gives 0.25. It falls
	/// to 0 once the skill is ready.
	/// </summary>
	public float GetRemainCoolTimeRatio() {
		if(CanUseSkill() == true) {
			return 0.0f ;
		}
		return detailInfo.sumCoolTime / GetCoolTime() ;
	}

	/// <summary>
	/// coolTimeRate is taken as a percentage. It is stored before the early returns, so GetCoolTime
	/// reflects it even while the skill is ready or reserved.
	/// </summary>
	public void UpdateCoolTime(float deltaTime, float coolTimeRate) {
		this.coolTimeRate = coolTimeRate * 0.01f ;
		// 이미 스킬 사용가능 하다면 끝냄
		if(this.canUseSkill == true) {
			return ;
		}
		// 예약되었다면 굳이 시간을 더하지 않는다.
		if(this.isReservedCasting == true) {
			return ;
		}
		// The call that crosses the threshold only adds time, and readiness comes on the next
		// call. Example: cool time 1.0, sum 0.98, delta 0.05 gives 1.03, and the skill becomes
		// ready on the following update.
		if(detailInfo.sumCoolTime < GetCoolTime()) {
			detailInfo.sumCoolTime += deltaTime ;
		}
		// 쿨타임
		else {
			// 초기화
			this.canUseSkill = true ;
			// With auto-cast off, the skill just sits ready without a reservation until UseSkill
			// is called.
			if(this.autoCast == true) {
				this.SetReservedCasting(true) ;
			}
			// The sum is zeroed here, at the moment of readiness, which is why UseSkill does not
			// need to zero it.
			detailInfo.sumCoolTime = 0.0f ;
			this.readyTime = Util.Now();
			// 스킬 사용가능 이벤트.
			if(readySkillEvent != null) {
				// Fires once per completed cooldown, because canUseSkill blocks this branch until
				// the skill is used or reset.
				readySkillEvent() ;
			}
		}
	}

	public void SetReservedCasting(bool reserved) {
		this.isReservedCasting = reserved ;
	}

	/// <summary>
	/// Rebuilds the display fields so the title, value and needed amount match the new level.
	/// </summary>
	public void IncreaseLevel() {
		this.level++ ;
		UpdateSkillDetailInfo() ;
	}

	private int GetLevel() {
		return level + 1 ;
	}

	public void SetCharData(CharacterData charData) {
		this.charData = charData ;
	}

	private void SetAutoCast() {
		if(this.charData == null) {
			return ;
		}
		// Any stored value other than 0 turns auto-cast off.
		if(PlayerPrefs.GetInt(charData.unitID + skillType.ToString()) == 0) {
			this.autoCast = true ;
		}
		else {
			this.autoCast = false ;
		}
	}

	/// <summary>
	/// Rebuilds all display fields for the current level. A skill type with no case keeps its old
	/// text and still gets its cool time and auto-cast refreshed.
	/// </summary>
	public void UpdateSkillDetailInfo() {
		switch(skillType) {
			case SkillType.BloodEffect1Flash :
				this.detailInfo.icon = "0045_swordstrike_64" ;
				this.detailInfo.title = Locale.Text("Sword Strike") + " lv" + GetLevel() ;
				// The value scales with the one-based level. Example: level 0 gives 1.0 + 0.3 × 1
				// = 1.3, shown as about +130%.
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				// Factor 1 here. Skills using factor 2 cost twice as much at the same level.
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.LightningExplosion :
				this.detailInfo.icon = "Ball Lightning 01" ;
				this.detailInfo.title = Locale.Text("Lightning") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.HitEffect4Flash :
				this.detailInfo.icon = "0046_breakweapon_64" ;
				this.detailInfo.title = Locale.Text("Smash") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.GroundImpact :
				this.detailInfo.icon = "Seismic Slam 01" ;
				this.detailInfo.title = Locale.Text("Ground Impact") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.Flare26 :
				this.detailInfo.icon = "0075_human_howl_64" ;
				this.detailInfo.title = Locale.Text("Provocation") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Defence") + ": " + Locale.Text("Defence") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.LightningBolt :
				this.detailInfo.icon = "0070_lightning_64" ;
				this.detailInfo.title = Locale.Text("Lightning") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.HeailngRitual :
				this.detailInfo.icon = "0044_holyhand_64" ;
				this.detailInfo.title = Locale.Text("Team Heal") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Heal") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.Virtical17 :
				this.detailInfo.icon = "0001_starfall_64" ;
				this.detailInfo.title = Locale.Text("Starfall") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.BigFireBall :
				this.detailInfo.icon = "Meteor 01" ;
				this.detailInfo.title = Locale.Text("Fireball") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.BlackHole :
				this.detailInfo.icon = "Eclipse" ;
				this.detailInfo.title = Locale.Text("Blackhole") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.LightningFlash :
				this.detailInfo.icon = "Ball Lightning 01" ;
				this.detailInfo.title = Locale.Text("Lightning Ball") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.DeathExplosion :
				this.detailInfo.icon = "Raise Undead" ;
				this.detailInfo.title = Locale.Text("Corpse Explosion") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.Blind :
				this.detailInfo.icon = "Force Push 02" ;
				this.detailInfo.title = Locale.Text("Blind") + " lv" + GetLevel() ;
				// Example: level 0 gives 5 + 1 × 1 = 6, shown as "+6" seconds.
				this.detailInfo.value = 5.0f + 1.0f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Debuff") + ": " +  Locale.Text("Duration") + " +" + Mathf.CeilToInt(detailInfo.value) + " " + Locale.Text("Sec") ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.ArcaneFlash :
				this.detailInfo.icon = "Ice Barrier" ;
				this.detailInfo.title = Locale.Text("Magical Arrow") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Spell Power") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.HolyDefenseBase :
				this.detailInfo.icon = "Coin_03" ;
				this.detailInfo.title = Locale.Text("Holy Defense") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				// The value is printed through Util.ToString without scaling by 100, so about 1.1
				// at level 0 appears before the "%".
				this.detailInfo.valueText = Locale.Text("Team Damage Decrease") + " +" + Util.ToString(detailInfo.value) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.ShieldSphere :
				this.detailInfo.icon = "Divine Aura 02" ;
				this.detailInfo.title = Locale.Text("Divine Shield") + " lv" + GetLevel() ;
				this.detailInfo.value = 5.0f + 0.2f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Divine") + ": " +  Locale.Text("Duration") + " +" + Util.ToString(detailInfo.value) + " " + Locale.Text("Sec") ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.Multishot :
				this.detailInfo.icon = "Multishot" ;
				this.detailInfo.title = Locale.Text("Multishot") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.FireRain :
				this.detailInfo.icon = "Burning Arrow" ;
				this.detailInfo.title = Locale.Text("Burning Arrow") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.FireExplosion :
				this.detailInfo.icon = "Windshot" ;
				this.detailInfo.title = Locale.Text("Explosion Arrow") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Damage") + ": " + Locale.Text("Attack") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.VisionBuff :
				this.detailInfo.icon = "Dispel" ;
				this.detailInfo.title = Locale.Text("Critical Buff") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.3f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Buff") + ": " + Locale.Text("Team Critical") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.RapidRecovery :
				this.detailInfo.icon = "offal2_64" ;
				this.detailInfo.title = Locale.Text("Rapid Recovery") + " lv" + GetLevel() ;
				this.detailInfo.value = 0.1f + 0.02f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Heal") + ": " + Locale.Text("Vitility") + " +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 1) ;
			break ;
			case SkillType.AttackSpeedBuff :
				this.detailInfo.icon = "0032_demon_64" ;
				this.detailInfo.title = Locale.Text("Attack Speed Buff") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Team Attack Speed") + ": +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.RegenBuff :
				this.detailInfo.icon = "venomdrops_64" ;
				this.detailInfo.title = Locale.Text("HP Regen Buff") + " lv" + GetLevel() ;
				this.detailInfo.value = 1.0f + 0.1f*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Team HP Regen") + ": +" + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.DefenceBuff :
				this.detailInfo.icon = "shield_charge_64" ;
				this.detailInfo.title = Locale.Text("Defence Buff") + " lv" + GetLevel() ;
				// Integer product stored as a float. Example: level 0 gives 20 × 1 = 20, shown as
				// "+20".
				this.detailInfo.value = 20*GetLevel() ;
				this.detailInfo.valueText = Locale.Text("Team Defence") + ": +" + Mathf.CeilToInt(detailInfo.value) ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
			case SkillType.AttackDebuff :
				this.detailInfo.icon = "0031_undead_64" ;
				this.detailInfo.title = Locale.Text("Weakness") + " lv" + GetLevel() ;
				// The value is negative, and CeilToInt rounds negatives toward zero when it
				// converts the value for display.
				this.detailInfo.value = -(0.1f + 0.01f*GetLevel()) ;
				this.detailInfo.valueText = Locale.Text("Enemies Weakness") + ": " + Mathf.CeilToInt(detailInfo.value * 100) + "%" ;
				this.detailInfo.neeedAmount = GetAmount(level, 2) ;
			break ;
		}
		// Shows the base cool time, not the reduced one from GetCoolTime. This and the next line
		// run for every skill type, including those without a case.
		this.detailInfo.coolTime = Locale.Text("Cool Time") + ": " + Util.ToString(SkillManager.GetSkill(skillType).coolTime) + " " + Locale.Text("Sec") ;
		// Reloads the saved preference on each rebuild. It has no effect until SetCharData has
		// been called.
		this.SetAutoCast() ;
	}

	/// <summary>
	/// Example with factor 2: level 0 gives 1000, level 1 gives 200 and level 5 gives 1000. Levels
	/// 1 through 4 therefore cost less than level 0.
	/// </summary>
	private int GetAmount(int level, int factor = 1) {
		if(level == 0) {
			return 500 * factor ;
		}
		return level * 100 * factor ;
	}
}

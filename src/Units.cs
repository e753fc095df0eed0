/*
 * Gives the unit classes their fighting behaviour through inheritance. Each of the three generic
 * classes runs Unit.Awake first, then sets its own reach, walking speed and time between attacks.
 * The two ranged classes also override Attack, so every attack goes to Shoot with a fixed
 * SkillType. Every named unit derives from one of those three and adds only an Awake that runs the
 * chain above it and then writes its unitID. A change to a generic class therefore reaches every
 * named unit under it, and a named unit can only have other stats if it sets them after its
 * base.Awake call.
 */
using UnityEngine;

// The unit classes UnitManager.CreateUnit adds. Melee, Range and Mage are the generic ones (ids
// without a class of their own are sorted into them by number, and UnitManager.GetUnitClass tells
// a unit's class by them); every named unit derives from one of the three and only fixes its own
// UnitID, which CreateUnit does not set for named units. Which named unit fights in which class
// is chosen from its name.

#region Generic classes

/// <summary>
/// Walks up to its target and strikes it directly.
/// </summary>
public class Melee : Unit {
	/// <summary>
	/// Calling base.Awake first lets these assignments replace anything Unit.Awake puts in the same
	/// fields. Melee overrides no Attack, so its strikes are whatever Unit's own Attack does.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Chosen: range 0.6, 1 unit per second, an attack every 1.2 s.
		attackRange = 0.6f;
		// At 1 unit per second, a Melee unit 3.6 units from its target needs 3 s to close to its
		// 0.6 range.
		moveSpeed = 1f;
		attackInterval = 1.2f;
	}
}

/// <summary>
/// Shoots arrows from afar.
/// </summary>
public class Range : Unit {
	/// <summary>
	/// Same order as Melee: base first, then Range's own values. Its reach of 3 is five times
	/// Melee's 0.6, but it walks 0.8 units per second against Melee's 1.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Chosen: range 3, 0.8 units per second, a shot every 1.5 s.
		attackRange = 3f;
		moveSpeed = 0.8f;
		attackInterval = 1.5f;
	}

	/// <summary>
	/// Every attack is handed to Shoot with the chosen enemy and SkillType.Trail1. The base
	/// Unit.Attack is not called.
	/// </summary>
	protected override void Attack(Unit enemy) {
		Shoot(enemy, SkillType.Trail1);
	}
}

/// <summary>
/// Casts magic balls from a middle distance.
/// </summary>
public class Mage : Unit {
	/// <summary>
	/// Mage sits between the other two. Its reach of 2.5 is below Range's 3 and far above Melee's
	/// 0.6, it walks at Range's speed, and it has the longest wait between attacks: 1.8 s against
	/// 1.5 and 1.2.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Chosen: range 2.5, 0.8 units per second, a cast every 1.8 s.
		attackRange = 2.5f;
		moveSpeed = 0.8f;
		attackInterval = 1.8f;
	}

	/// <summary>
	/// Like Range, every attack goes to Shoot, here with SkillType.CFX3_LightBall_A. Only this
	/// skill type and the numbers in Awake tell Mage from Range.
	/// </summary>
	protected override void Attack(Unit enemy) {
		Shoot(enemy, SkillType.CFX3_LightBall_A);
	}
}

#endregion

#region Melee units

/// <summary>
/// All named units follow one line. base.Awake runs Unit's and the generic class's setup, then
/// unitID is set, so it is the last value written when the object wakes. The class a unit fights as
/// comes from its base class alone; the region it sits in decides nothing.
/// </summary>
public class Clasher : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.CLASHER; } }
public class Glider : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.GLIDER; } }
public class Direwolver : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Direwolver; } }
public class Impaler : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Impaler; } }
public class Knight : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Knight; } }
public class Pillager : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Pillager; } }
public class Rouser : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Rouser; } }
public class Spearman : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Spearman; } }
public class WolfRider : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.WolfRider; } }
public class Blademaster : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Blademaster; } }
public class Enforcer : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Enforcer; } }
public class Fighter : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Fighter; } }
public class Warrior : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Warrior; } }
public class Peasant : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Peasant; } }
public class Sergeant : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Sergeant; } }
public class Steelclad : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Steelclad; } }
public class Thunderguard : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Thunderguard; } }
public class Highlord : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Highlord; } }
public class Hero : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Hero; } }
public class Champion : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Champion; } }
public class Captain : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Captain; } }
public class Avenger : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Avenger; } }
public class Fencer : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Fencer; } }
public class Master : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Master; } }
public class Spearmanx : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Spearmanx; } }
public class Elfmarshal : Melee { protected override void Awake() { base.Awake(); unitID = UnitID.Elfmarshal; } }

#endregion

#region Range units

/// <summary>
/// These inherit Range's reach, speed, interval and Trail1 shot; within this group only unitID
/// tells them apart.
/// </summary>
public class Archer : Range { protected override void Awake() { base.Awake(); unitID = UnitID.ARCHER; } }
public class Bowman : Range { protected override void Awake() { base.Awake(); unitID = UnitID.Bowman; } }
public class Marksman : Range { protected override void Awake() { base.Awake(); unitID = UnitID.Marksman; } }
public class Ranger : Range { protected override void Awake() { base.Awake(); unitID = UnitID.Ranger; } }
public class Elfranger : Range { protected override void Awake() { base.Awake(); unitID = UnitID.Elfranger; } }
public class Sylph : Range { protected override void Awake() { base.Awake(); unitID = UnitID.Sylph; } }
public class Thunderer : Range { protected override void Awake() { base.Awake(); unitID = UnitID.Thunderer; } }

#endregion

#region Mage units

/// <summary>
/// These inherit Mage's reach, speed, interval and light-ball cast; within this group only unitID
/// tells them apart.
/// </summary>
public class Adept : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.ADEPT; } }
public class Armageddon : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Armageddon; } }
public class Burner : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Burner; } }
public class Fire : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Fire; } }
public class Flameheart : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Flameheart; } }
public class Flare : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Flare; } }
public class Hurricane : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Hurricane; } }
public class Inferno : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Inferno; } }
public class Sky : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Sky; } }
public class Whitemage : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Whitemage; } }
public class Sorceress : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Sorceress; } }
public class Shyde : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Shyde; } }
public class Shaman : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Shaman; } }
public class Enchantress : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Enchantress; } }
public class Druid : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Druid; } }
public class Archmagef : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Archmagef; } }
public class Greatmagef : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Greatmagef; } }
public class Necromancer : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Necromancer; } }
public class Redmage : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Redmage; } }
public class Whitecleric : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Whitecleric; } }
public class Elflord : Mage { protected override void Awake() { base.Awake(); unitID = UnitID.Elflord; } }

#endregion

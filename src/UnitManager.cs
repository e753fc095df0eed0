/*
 * Owns every battle unit: it builds them from slot data or generated enemy lists, places them in
 * fixed formations, drives their per-frame updates and answers target and ally queries for them.
 * Each frame Update checks stage clear and game over in normal mode, or the win condition in PvP
 * mode, then calls DoUpdate on each unit. The units list holds every unit, and allyUnits and
 * enemyUnits hold the same objects split by team, so additions and removals have to keep all three
 * in step. Stage flow runs through flags and coroutines: a cleared stage starts coRespawn, which
 * generates the next wave, while coRestart and coRevive turn the checks off and back on around
 * their work.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UnitManager : SingletonMono<UnitManager> {

	public GameObject unitContainer;
	/// <summary>
	/// Every live unit in creation order; CreateUnit sets unitIndex from its count, and RemoveUnit
	/// takes units out of this list only, leaving the team lists to the caller.
	/// </summary>
	public List<Unit> units = new List<Unit>();
	public List<Unit> allyUnits = new List<Unit>();
	public List<Unit> enemyUnits = new List<Unit>();

	/// <summary>
	/// Stays false until Init or coRestart has spawned enemies, because an empty enemyUnits list
	/// would otherwise count as a cleared stage.
	/// </summary>
	bool canCheckStageClear = false;
	/// <summary>
	/// Set when a clear is found and reset only at the end of coRespawn or in coRestart, so it
	/// blocks repeat clears for the whole respawn, including the moment enemyUnits is empty.
	/// </summary>
	bool stageCleared = false;

	/// <summary>
	/// Raised by coInitPvP only after both sides exist, and lowered once a winner is reported, so
	/// PvPOver fires once per match.
	/// </summary>
	bool beganPvP = false;

	/// <summary>
	/// Boss pools for GetRandomBoss, picked by stage: this one below 50, the next one below 100,
	/// and bossList from 100 up.
	/// </summary>
	List<UnitID> weakBossList1 = new List<UnitID>();
	List<UnitID> weakBossList2 = new List<UnitID>();
	List<UnitID> bossList = new List<UnitID>();

	/// <summary>
	/// Holds the running coRespawn; CheckStageClear treats a non-null value as a respawn in
	/// progress and will not clear again.
	/// </summary>
	IEnumerator ieRespawn;
	IEnumerator ieRevive;

	bool canCheckGameOver = true;

	/// <summary>
	/// Scratch reference shared by several loops; CreateUnit declares its own local of the same
	/// name.
	/// </summary>
	Unit unit;

	/// <summary>
	/// Fills the three boss pools; GetRandomBoss indexes them, so they must be filled before any
	/// boss stage is built.
	/// </summary>
	void Start()
	{
		bossList.Add(UnitID.GLIDER);
		bossList.Add(UnitID.CLASHER);

		bossList.Add(UnitID.Greatmagef);
		bossList.Add(UnitID.Bowman);
		bossList.Add(UnitID.Armageddon);
		bossList.Add(UnitID.Blademaster);
		bossList.Add(UnitID.Burner);
		bossList.Add(UnitID.Enforcer);
		bossList.Add(UnitID.Fighter);
		bossList.Add(UnitID.Fire);
		bossList.Add(UnitID.Flameheart);
		bossList.Add(UnitID.Flare);
		bossList.Add(UnitID.Hurricane);
		bossList.Add(UnitID.Inferno);
		bossList.Add(UnitID.Sky);
		bossList.Add(UnitID.Ancientlich);
		bossList.Add(UnitID.Lich);
		bossList.Add(UnitID.General);
		bossList.Add(UnitID.Silvermage);
		bossList.Add(UnitID.Darksorcerer);
		bossList.Add(UnitID.Eldermage);
		bossList.Add(UnitID.Greatmage);

		weakBossList1.Add(UnitID.Wraith);
		weakBossList1.Add(UnitID.Spectre);
		weakBossList1.Add(UnitID.Ghast);
		weakBossList1.Add(UnitID.Ghost);
		weakBossList1.Add(UnitID.Yeti);


		weakBossList2.Add(UnitID.Mwarrior);
		weakBossList2.Add(UnitID.Mfighter);
		weakBossList2.Add(UnitID.Myrmidon);
		weakBossList2.Add(UnitID.Shyde);
	}

	void Update()
	{
		if(SingletonMono<GameManager>.Instance.isPvPMode)
		{
			CheckPvPOver();
		}
		else
		{
			CheckStageClear();
			CheckGameOver();			
		}

		// Units get their update from this loop, in list order, after the checks for this frame.
		for(int i=0; i<units.Count; i++)
		{
			units[i].DoUpdate();
		}
	}

	/// <summary>
	/// Allies are created first, then enemies, and only then is clear checking turned on, so a
	/// frame with no enemies yet is never read as a clear.
	/// </summary>
	public void Init()
	{
		CreateAllyUnits();

		List<UnitID> enemys = GetToCreateEnemyList();
		for(int i=0; i<enemys.Count; i++){
			CreateUnit(enemys[i], UnitAttribute.Enemy, UnitType.Dealer);			
		}

		canCheckStageClear = true;
	}

	/// <summary>
	/// Ally loss is tested first, so if both sides are dead in the same frame the enemy team is
	/// reported as the winner.
	/// </summary>
	void CheckPvPOver()
	{
		if(!beganPvP) return;

		if(CheckUnitsDead(allyUnits))
		{
			SingletonMono<GameManager>.Instance.PvPOver(UnitTeam.Enemy);

			beganPvP = false;
		}
		else if(CheckUnitsDead(enemyUnits))
		{
			SingletonMono<GameManager>.Instance.PvPOver(UnitTeam.Ally);

			beganPvP = false;
		}
	}

	/// <summary>
	/// Destroys every unit and empties all three lists; it leaves flags and coroutines as they are.
	/// </summary>
	public void Clear()
	{
		for(int i=0; i<units.Count; i++)
		{
			unit = units[i];

			Destroy(unit.gameObject);
		}

		units.Clear();
		allyUnits.Clear();
		enemyUnits.Clear();

		SingletonMono<CombatTextManager>.Instance.Clear();
	}

	/// <summary>
	/// Only stops the coroutine; ieRespawn keeps its reference, so CheckStageClear still treats a
	/// respawn as pending until coRestart sets it to null.
	/// </summary>
	public void StopStageBattle()
	{
		if(ieRespawn != null)
			StopCoroutine(ieRespawn);
	}
		

	/// <summary>
	/// Goes through GetBoss, which can pick a random boss, but only whether the result is NONE
	/// matters here.
	/// </summary>
	public bool IsBossStage()
	{
		if(GetBoss() != UnitID.NONE) return true;

		return false;
	}

	/// <summary>
	/// Multiplier for boss stages, 1 otherwise. Past stage 100 it grows with the log base 1.3:
	/// stage 100 gives ln100/ln1.3 ≈ 17.55, times 1.2 ≈ 21.06.
	/// </summary>
	public float GetBossPower()
	{
		int stage = SingletonMono<GameManager>.Instance.GetCurrentStage();

		if(stage<50)
		{
			if(IsBossStage()) return 3f;
		}
		else if(stage<100)
		{
			if(IsBossStage()) return 4f;
		}
		else
		{
			if(IsBossStage()) return Mathf.Log(stage, 1.3f)*1.2f;
		}

		return 1;
	}

	UnitID GetRandomBoss()
	{
		// This first pick is kept only from stage 100 up; below that it is overwritten with an
		// index into a weak pool.
		int index = UnityEngine.Random.Range(0, bossList.Count);

		// Reads the stage field directly, while GetBoss and GetBossPower use GetCurrentStage().
		if(SingletonMono<GameManager>.Instance.stage<50)
		{
			index = UnityEngine.Random.Range(0, weakBossList1.Count);

			return weakBossList1[index];
		}
		else if(SingletonMono<GameManager>.Instance.stage<100)
		{
			index = UnityEngine.Random.Range(0, weakBossList2.Count);

			return weakBossList2[index];
		}

		return bossList[index];
	}

	/// <summary>
	/// A boss appears on the last stage of each block of cleared stages, and the block grows with
	/// the stage: 5 below stage 10 (count 4, 9, 14…), then 10, 20 and 30. For example, at stage 30
	/// with clearedStageCount 19, 19 % 10 == 9 gives a random boss.
	/// </summary>
	UnitID GetBoss()
	{
		int stage = SingletonMono<GameManager>.Instance.GetCurrentStage();
		int currentAreaStage = SingletonMono<GameManager>.Instance.clearedStageCount;

		if(stage<10)
		{
			// Below stage 10 the boss is always Ogre, not one from the pools.
			if(currentAreaStage%5 == 4) return UnitID.Ogre;
		}
		else if(stage<50)
		{
			if(currentAreaStage%10 == 9)
				return GetRandomBoss();
		}
		else if(stage<100)
		{
			if(currentAreaStage%20 == 19)
				return GetRandomBoss();
		}
		else
		{
			if(currentAreaStage%30 == 29)
				return GetRandomBoss();
		}
			
		return UnitID.NONE;
	}

	/// <summary>
	/// A running respawn is stopped first so it cannot spawn a stage wave into the PvP match.
	/// </summary>
	public void InitPvP()
	{
		if(ieRespawn != null)
			StopCoroutine(ieRespawn);

		StartCoroutine(coInitPvP());
	}

	IEnumerator coInitPvP()
	{
		// The second wait keeps beganPvP false until both sides are placed, because CheckUnitsDead
		// reports an empty team list as all dead.
		yield return new WaitForSeconds(0.5f);

		// Both sides are capped by the same per-type unit count.
		CreateAllyUnits(Singleton<DataManager>.Instance.GetMaxPvPUnitCount(SingletonMono<GameManager>.Instance.pvpType));

		CreatePvPEnemys(Singleton<DataManager>.Instance.GetMaxPvPUnitCount(SingletonMono<GameManager>.Instance.pvpType));

		yield return new WaitForSeconds(0.5f);

		beganPvP = true;
	}

	/// <summary>
	/// True only when at least two enemies are alive.
	/// </summary>
	public bool CanPvPNow()
	{
		if(GetEnemyAliveCount()>1)
			return true;

		return false;
	}

	/// <summary>
	/// A maxCreateCount of -1 means no cap. Empty slots are skipped before the cap test, so they do
	/// not count: with a cap of 3 and slots A, empty, B, C, D, the units A, B and C are created.
	/// </summary>
	void CreateAllyUnits(int maxCreateCount=-1)
	{
		int createdCount = 0;

		for(int i=0; i<Global.MAX_CHARACTER_SLOT; i++)
		{
			SlotData slotData = Singleton<DataManager>.Instance.GetCharacterSlotData(i, true);

			if(slotData.allocatedUnitID == UnitID.NONE) continue;

			if(maxCreateCount != -1 && createdCount >= maxCreateCount) return;

			CreateUnit(slotData.allocatedUnitID, UnitAttribute.Ally, Singleton<DataManager>.Instance.GetCharacterData(slotData.allocatedUnitID, true).unitType);

			createdCount++;
		}
	}

	/// <summary>
	/// Mirrors CreateAllyUnits but reads the opponent's slots and character data and spawns them as
	/// enemies.
	/// </summary>
	void CreatePvPEnemys(int maxCreateCount=-1)
	{
		int createdCount = 0;

		Debug.Log("maxCreateCount:"+maxCreateCount);

		for(int i=0; i<Global.MAX_CHARACTER_SLOT; i++)
		{
			SlotData slotData = Singleton<DataManager>.Instance.GetOpponentSlotData(i, true);

			if(slotData.allocatedUnitID == UnitID.NONE) continue;

			if(maxCreateCount != -1 && createdCount >= maxCreateCount) return;

			CreateUnit(slotData.allocatedUnitID, UnitAttribute.Enemy, Singleton<DataManager>.Instance.GetOpponentCharacterData(slotData.allocatedUnitID).unitType);

			createdCount++;
		}
	}

	public Unit CreateUnit(UnitID unitID, UnitAttribute unitAttribute, UnitType unitType = UnitType.Dealer)
	{
		
		Unit unit = null;

		GameObject unitObject = Util.CreateGameObject(GamePrefabType.Unit, string.Empty);
		unitObject.transform.position = Vector3.zero;
		unitObject.transform.parent = unitContainer.transform;
		// The suffix is units.Count at creation, so two units with the same ID get different
		// names.
		unitObject.name = unitID.ToString()+units.Count;

		// IDs with their own class get that component; every other ID falls to the numeric ranges
		// below, which also set unitID and shrink the object to 0.85 scale.
		if (unitID == UnitID.CLASHER) {unit = unitObject.AddComponent<Clasher>();}
		else if (unitID == UnitID.GLIDER) {unit = unitObject.AddComponent<Glider>();}
		else if (unitID == UnitID.ARCHER) {unit = unitObject.AddComponent<Archer>();}
		else if (unitID == UnitID.ADEPT) {unit = unitObject.AddComponent<Adept>();}
		else if (unitID == UnitID.Direwolver) {unit = unitObject.AddComponent<Direwolver>();}
		else if (unitID == UnitID.Impaler) {unit = unitObject.AddComponent<Impaler>();}
		else if (unitID == UnitID.Knight) {unit = unitObject.AddComponent<Knight>();}
		else if (unitID == UnitID.Pillager) {unit = unitObject.AddComponent<Pillager>();}
		else if (unitID == UnitID.Rouser) {unit = unitObject.AddComponent<Rouser>();}
		else if (unitID == UnitID.Spearman) {unit = unitObject.AddComponent<Spearman>();}
		else if (unitID == UnitID.WolfRider) {unit = unitObject.AddComponent<WolfRider>();}
		else if (unitID == UnitID.Armageddon) {unit = unitObject.AddComponent<Armageddon>();}
		else if (unitID == UnitID.Blademaster) {unit = unitObject.AddComponent<Blademaster>();}
		else if (unitID == UnitID.Burner) {unit = unitObject.AddComponent<Burner>();}
		else if (unitID == UnitID.Enforcer) {unit = unitObject.AddComponent<Enforcer>();}
		else if (unitID == UnitID.Fighter) {unit = unitObject.AddComponent<Fighter>();}
		else if (unitID == UnitID.Fire) {unit = unitObject.AddComponent<Fire>();}
		else if (unitID == UnitID.Flameheart) {unit = unitObject.AddComponent<Flameheart>();}
		else if (unitID == UnitID.Flare) {unit = unitObject.AddComponent<Flare>();}
		else if (unitID == UnitID.Hurricane) {unit = unitObject.AddComponent<Hurricane>();}
		else if (unitID == UnitID.Inferno) {unit = unitObject.AddComponent<Inferno>();}
		else if (unitID == UnitID.Sky) {unit = unitObject.AddComponent<Sky>();}
		else if (unitID == UnitID.Warrior) {unit = unitObject.AddComponent<Warrior>();}
		else if (unitID == UnitID.Peasant) {unit = unitObject.AddComponent<Peasant>();}
		else if (unitID == UnitID.Sergeant) {unit = unitObject.AddComponent<Sergeant>();}
		else if (unitID == UnitID.Whitemage) {unit = unitObject.AddComponent<Whitemage>();}
		else if (unitID == UnitID.Steelclad) {unit = unitObject.AddComponent<Steelclad>();}
		else if (unitID == UnitID.Thunderer) {unit = unitObject.AddComponent<Thunderer>();}
		else if (unitID == UnitID.Thunderguard) {unit = unitObject.AddComponent<Thunderguard>();}
		else if (unitID == UnitID.Sylph) {unit = unitObject.AddComponent<Sylph>();}
		else if (unitID == UnitID.Sorceress) {unit = unitObject.AddComponent<Sorceress>();}
		else if (unitID == UnitID.Shyde) {unit = unitObject.AddComponent<Shyde>();}
		else if (unitID == UnitID.Shaman) {unit = unitObject.AddComponent<Shaman>();}
		else if (unitID == UnitID.Marksman) {unit = unitObject.AddComponent<Marksman>();}
		else if (unitID == UnitID.Highlord) {unit = unitObject.AddComponent<Highlord>();}
		else if (unitID == UnitID.Hero) {unit = unitObject.AddComponent<Hero>();}
		else if (unitID == UnitID.Enchantress) {unit = unitObject.AddComponent<Enchantress>();}
		else if (unitID == UnitID.Elfmarshal) {unit = unitObject.AddComponent<Elfmarshal>();}
		else if (unitID == UnitID.Elflord) {unit = unitObject.AddComponent<Elflord>();}
		else if (unitID == UnitID.Druid) {unit = unitObject.AddComponent<Druid>();}
		else if (unitID == UnitID.Champion) {unit = unitObject.AddComponent<Champion>();}
		else if (unitID == UnitID.Captain) {unit = unitObject.AddComponent<Captain>();}
		else if (unitID == UnitID.Avenger) {unit = unitObject.AddComponent<Avenger>();}
		else if (unitID == UnitID.Fencer) {unit = unitObject.AddComponent<Fencer>();}
		else if (unitID == UnitID.Archmagef) {unit = unitObject.AddComponent<Archmagef>();}
		else if (unitID == UnitID.Bowman) {unit = unitObject.AddComponent<Bowman>();}
		else if (unitID == UnitID.Elfranger) {unit = unitObject.AddComponent<Elfranger>();}
		else if (unitID == UnitID.Greatmagef) {unit = unitObject.AddComponent<Greatmagef>();}
		else if (unitID == UnitID.Master) {unit = unitObject.AddComponent<Master>();}
		else if (unitID == UnitID.Necromancer) {unit = unitObject.AddComponent<Necromancer>();}
		else if (unitID == UnitID.Ranger) {unit = unitObject.AddComponent<Ranger>();}
		else if (unitID == UnitID.Redmage) {unit = unitObject.AddComponent<Redmage>();}
		else if (unitID == UnitID.Spearmanx) {unit = unitObject.AddComponent<Spearmanx>();}
		else if (unitID == UnitID.Whitecleric) {unit = unitObject.AddComponent<Whitecleric>();}

		else
		{
			// Classified by the enum's numeric value: 45–54 and 66–113 become Melee, 114–125 Mage,
			// 126–129 Range, and anything else Melee.
			int unitIDValue = (int)unitID;

			if(45<=unitIDValue && unitIDValue<=54)
			{
				unit = unitObject.AddComponent<Melee>();
				unit.unitID = unitID;
				unitObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			}
			else if(66<=unitIDValue && unitIDValue<=113)
			{
				unit = unitObject.AddComponent<Melee>();
				unit.unitID = unitID;
				unitObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			}
			//마법
			else if(114<=unitIDValue && unitIDValue<=125)
			{
				unit = unitObject.AddComponent<Mage>();
				unit.unitID = unitID;
				unitObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			}
			//원거리
			else if(126<=unitIDValue && unitIDValue<=129)
			{
				unit = unitObject.AddComponent<Range>();
				unit.unitID = unitID;
				unitObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			}
			else
			{
				unit = unitObject.AddComponent<Melee>();
				unit.unitID = unitID;
				unitObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);				
			}
		}


		if(unitAttribute == UnitAttribute.Enemy)
		{
			unit.unitTeam = UnitTeam.Enemy;

			// The formation slot is the team's count before the add, so the first enemy takes slot
			// 0.
			unitObject.transform.position = GetUnitInitPosition(unit.unitTeam, enemyUnits.Count);
			enemyUnits.Add(unit);
		}
		else if(unitAttribute == UnitAttribute.Ally)
		{
			unit.unitTeam = UnitTeam.Ally;

			unitObject.transform.position = GetUnitInitPosition(unit.unitTeam, allyUnits.Count);
			allyUnits.Add(unit);
		}

		// unitIndex matches the unit's place in units only until RemoveUnit shifts the list.
		// SetUnitAttribute runs before Init, and the unit joins units only after Init.
		unit.unitType = unitType;
		unit.unitIndex = units.Count;
		unit.SetUnitAttribute(unitAttribute);
		unit.Init();
		units.Add(unit);

		return unit;
	}
		
	/// <summary>
	/// Picks the formation from how many units the team will spawn (capped in PvP): three or fewer
	/// use a 3-slot layout, more use an 8-slot one. Allies sit at negative x and enemies at
	/// positive x. An index with no slot, such as 3 in the small layout or 8 and up, falls through
	/// to Vector3.zero.
	/// </summary>
	public Vector3 GetUnitInitPosition(UnitTeam team, int index)
	{
		if(team == UnitTeam.Ally)
		{
			int toSpawnAllyCount = Singleton<DataManager>.Instance.GetToSpawnAllyCount();

			if(SingletonMono<GameManager>.Instance.isPvPMode)
			{
				int maxCount = Singleton<DataManager>.Instance.GetMaxPvPUnitCount(SingletonMono<GameManager>.Instance.pvpType);

				if(toSpawnAllyCount>maxCount)
					toSpawnAllyCount = maxCount;
			}

			if(toSpawnAllyCount<=3)
			{
				if(index==0)
				{
					return new Vector3(-0.6025143f, 3.173773f, 0);
				}
				else if(index==1)
				{
					return new Vector3(-1.426208f, 2.673773f, 0);
				}
				else if(index==2)
				{
					return new Vector3(-1.436208f, 3.423773f, 0);
				}			
			}
			else
			{
				if(index==0)
				{
					return new Vector3(-0.57f, 2.94f, 0);
				}
				else if(index==1)
				{
					return new Vector3(-0.6025143f, 2.38f, 0);
				}
				else if(index==2)
				{
					return new Vector3(-0.6025143f, 3.556257f, 0);
				}
				else if(index==3)
				{
					return new Vector3(-1.35f, 2.966257f, 0);
				}
				else if(index==4)
				{
					return new Vector3(-1.36f, 2.36f, 0);
				}
				else if(index==5)
				{
					return new Vector3(-1.32f, 3.6f, 0);
				}
				else if(index==6)
				{
					return new Vector3(-2.1f, 3.32f, 0);
				}
				else if(index==7)
				{
					return new Vector3(-2.1f, 2.68f, 0);
				}
			}
		}
		else
		{
			int toSpawnEnemyCount = Singleton<DataManager>.Instance.GetToSpawnEnemyCount();

			if(SingletonMono<GameManager>.Instance.isPvPMode)
			{
				// In PvP the enemy count comes from the opponent's data, not the stage's enemy
				// count.
				toSpawnEnemyCount = Singleton<DataManager>.Instance.GetToSpawnOppenentCount();
				int maxCount = Singleton<DataManager>.Instance.GetMaxPvPUnitCount(SingletonMono<GameManager>.Instance.pvpType);

				if(toSpawnEnemyCount>maxCount)
					toSpawnEnemyCount = maxCount;
			}

			if(toSpawnEnemyCount<=3)
			{
				if(index==0)
				{
					return new Vector3(0.6257144f, 3.203773f, 0);
				}
				else if(index==1)
				{
					return new Vector3(1.48f, 2.72f, 0);
				}
				else if(index==2)
				{
					return new Vector3(1.47f, 3.61f, 0);
				}			
			}
			else
			{
				if(index==0)
				{
					return new Vector3(0.6257144f, 3.203773f, 0);
				}
				else if(index==1)
				{
					return new Vector3(0.65f, 2.57f, 0);
				}
				else if(index==2)
				{
					return new Vector3(0.65f, 3.78f, 0);
				}
				else if(index==3)
				{
					return new Vector3(1.44f, 3.2f, 0);
				}
				else if(index==4)
				{
					return new Vector3(1.46f, 3.82f, 0);
				}
				else if(index==5)
				{
					return new Vector3(1.44f, 2.55f, 0);
				}
				else if(index==6)
				{
					return new Vector3(2.24f, 2.89f, 0);
				}
				else if(index==7)
				{
					return new Vector3(2.24f, 3.53f, 0);
				}
			}
		}

		return Vector3.zero;
	}

	/// <summary>
	/// The attack coroutine is stopped before each ally moves back, and each ally goes to the slot
	/// for its place in allyUnits.
	/// </summary>
	public void Reposition()
	{
		for(int i=0; i<allyUnits.Count; i++)
		{
			allyUnits[i].StopCoStartAttack();
			allyUnits[i].SetCurPos(GetUnitInitPosition(UnitTeam.Ally, i));
		}
	}

	/// <summary>
	/// A clear needs every enemy dead (an empty list passes) and no pending respawn or revive. Unit
	/// data is saved on each frame that reaches the end, and that includes frames that are still
	/// waiting on a pending coroutine.
	/// </summary>
	void CheckStageClear()
	{
		if(!canCheckStageClear) return;

		if(stageCleared) return;

		for(int i=0; i<enemyUnits.Count; ++i)
		{
			if(!enemyUnits[i].IsDead())
				return;
		}

		if(ieRespawn == null && ieRevive == null)
		{
			stageCleared = true;
			DoClearStage();
		}

		UpdateUnitsData();
	}

	public void UpdateUnitsData()
	{
		for(int i=0; i<allyUnits.Count; ++i)
			Singleton<DataManager>.Instance.UpdateUnitData(allyUnits[i], true);

		Singleton<DataManager>.Instance.userData.UpdateData();
	}

	/// <summary>
	/// The coroutine is kept in ieRespawn so it can be stopped and so CheckStageClear sees it as
	/// pending.
	/// </summary>
	void DoClearStage()
	{
		ieRespawn = coRespawn();
		StartCoroutine(ieRespawn);
	}

	/// <summary>
	/// Fires once; canCheckGameOver is turned back on only by coRevive or coRestart.
	/// </summary>
	void CheckGameOver()
	{
		if(!canCheckGameOver) return;

		if(CheckUnitsDead(allyUnits))
		{
			canCheckGameOver = false;

			SingletonMono<GameManager>.Instance.GameOver();			
		}
	}

	/// <summary>
	/// Returns false when no units exist at all, so nothing ends before spawning. Otherwise it
	/// returns true when no unit in checkUnits is alive, which also holds for an empty list.
	/// </summary>
	bool CheckUnitsDead(List<Unit> checkUnits)
	{
		if(units.Count > 0)
		{
			bool allDead = true;

			for(int i=0; i<checkUnits.Count; i++){
				
				if(checkUnits[i].IsAlive())
				{
					allDead = false;
					break;
				}
			}

			return allDead;
		}

		return false;
	}

	public void ReviveAlly()
	{
		StartCoroutine(coRevive());
	}

	public void DoRestart()
	{
		StartCoroutine(coRestart());
	}

	/// <summary>
	/// Both checks are turned off first so the units removed here cannot trigger a clear or a game
	/// over. The waits space ally creation, enemy creation and re-arming, and the flags and
	/// coroutine references are reset before the UI is refreshed.
	/// </summary>
	IEnumerator coRestart()
	{
		canCheckGameOver = false;
		canCheckStageClear = false;

		yield return null;		
			
		for(int i=0; i<enemyUnits.Count; i++)
			RemoveUnit(enemyUnits[i]);
		// RemoveUnit takes units out of units only, so each team list is cleared after its loop.
		enemyUnits.Clear();

		for(int i=0; i<allyUnits.Count; i++)
			RemoveUnit(allyUnits[i]);
		allyUnits.Clear();


		CreateAllyUnits();

		yield return new WaitForSeconds(0.3f);

		List<UnitID> enemys = GetToCreateEnemyList();
		for(int i=0; i<enemys.Count; i++){
			CreateUnit(enemys[i], UnitAttribute.Enemy, UnitType.Dealer);
		}

		yield return new WaitForSeconds(0.5f);

		canCheckGameOver = true;
		canCheckStageClear = true;
		stageCleared = false;

		ieRespawn = null;
		ieRevive = null;

		SingletonMono<UIManager>.Instance.UpdateCharacterButtons();
		SingletonMono<UIManager>.Instance.UpdateSkillSlot();
		SingletonMono<UIManager>.Instance.UpdateStatUpgradeButton();

		SingletonMono<UIManager>.Instance.InitCharacterSlotButton();
	}


	/// <summary>
	/// The first wait delays the revive. Each ally returns to the slot for its place in allyUnits
	/// and reloads its data. The second wait keeps the game-over check off until they are back.
	/// </summary>
	IEnumerator coRevive()
	{
		yield return new WaitForSeconds(1.0f);

		for(int i=0; i<allyUnits.Count; i++)
		{
			allyUnits[i].DoRevive(GetUnitInitPosition(UnitTeam.Ally, i));
			allyUnits[i].SetUnitData();
		}

		yield return new WaitForSeconds(1.0f);

		canCheckGameOver = true;
	}

	/// <summary>
	/// Random.Range with ints excludes end, so IDs come from start to end-1, and draws repeat until
	/// the ID is not already in container. The caller must ask for fewer IDs than end-start, or the
	/// loop never ends.
	/// </summary>
	UnitID GetRandomUnitID(int start, int end, List<UnitID> container)
	{
		UnitID unitID = UnitID.NONE;

		while(true)
		{
			unitID = (UnitID)UnityEngine.Random.Range(start, end);

			bool exist = false;

			for(int i=0; i<container.Count; i++){

				if(container[i] == unitID) {
					exist = true;
					break;
				}
			}

			if(!exist)
				break;
		}

		return unitID;
	}

	/// <summary>
	/// A normal stage gets GetToSpawnEnemyCount distinct random IDs: 130–135 below stage 10, 82–113
	/// below 20, and 4–129 after that. A boss stage gets just the boss.
	/// </summary>
	List<UnitID> GetToCreateEnemyList()
	{
		List<UnitID> enemys = new List<UnitID>();

		if(GetBoss() == UnitID.NONE)
		{
			UnitID newUnitID = UnitID.NONE;

			for(int i=0; i<Singleton<DataManager>.Instance.GetToSpawnEnemyCount(); i++)
			{
				if(SingletonMono<GameManager>.Instance.stage < 10)
				{
					newUnitID = GetRandomUnitID(130, 136, enemys);
				}
				else if(SingletonMono<GameManager>.Instance.stage < 20)
				{
					newUnitID = GetRandomUnitID(82, 114, enemys);
				}
				else
				{
					newUnitID = GetRandomUnitID(4, 130, enemys);
				}

				enemys.Add(newUnitID);
			}
		}
		else
		{
			// GetBoss is called again here, so in ranges that pick at random this boss can differ
			// from the one found by the check above.
			enemys.Add(GetBoss());
		}

		return enemys;
	}

	void RemoveUnit(Unit unit)
	{
		units.Remove(unit);

		DestroyObject(unit.gameObject);
	}

	/// <summary>
	/// Tells GameManager the stage is cleared, then waits five times the game speed factor before
	/// swapping waves. Allies are healed before the new enemies appear.
	/// </summary>
	IEnumerator coRespawn()
	{
		SingletonMono<GameManager>.Instance.ClearStage();

		yield return new WaitForSeconds(5*SingletonMono<GameManager>.Instance.GetGameSpeedFactor());

		for(int i=0; i<enemyUnits.Count; i++)
			RemoveUnit(enemyUnits[i]);
		enemyUnits.Clear();

		HealAllyForClearStage();

		List<UnitID> enemys = GetToCreateEnemyList();
		List<Unit> spawnUnits = new List<Unit>();
		for(int i=0; i<enemys.Count; i++)
		{
			Unit unit = CreateUnit(enemys[i], UnitAttribute.Enemy, UnitType.Dealer);
			// Spawned units stay disabled and appear 0.05 s apart with an effect. After a further
			// wait they are enabled 0.1 s apart.
			unit.SetEnable(false);
			spawnUnits.Add(unit);

			SingletonMono<EffectManager>.Instance.CreateEffect(unit.GetCurPos(), "Explosion17");

			yield return new WaitForSeconds(0.05f);
		}

		yield return new WaitForSeconds(spawnUnits.Count*0.05f);

		for(int i=0; i<spawnUnits.Count; i++)
		{
			spawnUnits[i].SetEnable(true);			

			yield return new WaitForSeconds(0.1f);
		}

		// Both are cleared only after every new enemy is enabled, so no clear check runs during
		// the spawn.
		ieRespawn = null;

		stageCleared = false;
	}

	Unit curSearchUnit = null;
	/// <summary>
	/// Only the first unit ever passed gets true; nothing here sets curSearchUnit back to null.
	/// </summary>
	public bool CanSearchEnemy(Unit unit)
	{
		if(curSearchUnit == null)
		{
			curSearchUnit = unit;
			return true;
		}

		return false;
	}

	public List<Unit> GetUnitListByAttribute(UnitAttribute unitAttribute)
	{
		List<Unit> unitList = new List<Unit>();

		for(int i=0; i<units.Count; i++){

			if(units[i].unitAttribute == unitAttribute)
				unitList.Add(units[i]);
		}

		return unitList;
	}

	float distance = 0;
	/// <summary>
	/// Returns living units on the pivot's team, not counting the pivot, whose 2D distance is
	/// strictly below range.
	/// </summary>
	public List<Unit> GetInRangeSameTeamUnit(Unit pivotUnit, float range)
	{
		List<Unit> retList = new List<Unit>();

		for(int i=0; i<units.Count; i++)
		{
			unit = units[i];

			if(unit == pivotUnit) continue;

			if(unit.IsDie()) continue;

			if(unit.unitTeam != pivotUnit.unitTeam) continue;

			distance = Vector2.Distance(pivotUnit.GetCurPos(), unit.GetCurPos());

			if(distance < range)
				retList.Add(unit);
		}

		return retList;
	}

	/// <summary>
	/// Searches the opposing team's list, skipping excluded and dead units, and returns the closest
	/// by Util.Distance, or null if none is left.
	/// </summary>
	public Unit GetNearestEnemy(Unit attacker, List<Unit> excludeEnemyList = null)
	{
		List<Unit> enemyList = GetEnemyList(attacker.unitAttribute);

		Unit nearestEnemy = null;
		float minDist = 9999999f;

		for(int i=0; i<enemyList.Count; i++)
		{
			bool isExcluded = false;

			if(excludeEnemyList != null){

				for(int j=0; j<excludeEnemyList.Count; j++){
					
					if(enemyList[i] == excludeEnemyList[j]){
						isExcluded = true;
						break;
					}
				}
			}

			if(isExcluded)
				continue;

			if(enemyList[i].IsAlive())
			{
				float dist = Util.Distance(attacker, enemyList[i]);

				if(minDist > dist)
				{
					minDist = dist;
					nearestEnemy = enemyList[i];
				}
			}
		}

		return nearestEnemy;
	}

	/// <summary>
	/// Any attribute other than Enemy maps to Enemy as its opponent.
	/// </summary>
	UnitAttribute GetEnemyAttribute(UnitAttribute attacker)
	{
		UnitAttribute enemyAttribute = UnitAttribute.Enemy;
		if(attacker == UnitAttribute.Enemy)
			enemyAttribute = UnitAttribute.Ally;

		return enemyAttribute;
	}

	/// <summary>
	/// First filters by straight 2D distance from the bullet and whether the enemy is alive, then
	/// picks the closest of those by Util.Distance.
	/// </summary>
	public Unit GetInDistanceEnemy(Unit attacker, Bullet bullet, float searchDistance)
	{
		List<Unit> enemyList = GetEnemyList(attacker.unitAttribute);
		List<Unit> inDistEnemyList = new List<Unit>();

		for(int i=0; i<enemyList.Count; i++)
		{
			float distance = Vector2.Distance(bullet.GetCurPos(), enemyList[i].GetCurPos());

			if(searchDistance > distance && enemyList[i].IsAlive())
			{
				inDistEnemyList.Add(enemyList[i]);
			}
		}

		Unit nearestEnemy = null;
		float minDist = 9999999f;

		for(int i=0; i<inDistEnemyList.Count; i++)
		{
			float dist = Util.Distance(bullet, inDistEnemyList[i]);

			if(minDist > dist)
			{
				minDist = dist;
				nearestEnemy = inDistEnemyList[i];
			}
		}

		return nearestEnemy;
	}

	/// <summary>
	/// Only guards against a null attacker; it applies no range filter of its own.
	/// </summary>
	public Unit GetNearestInAttackRangeEnemy(Unit attacker, List<Unit> excludeEnemyList = null)
	{
		if(attacker != null)
		{
			return GetNearestEnemy(attacker, excludeEnemyList);
		}

		return null;
	}

	/// <summary>
	/// Returns the manager's own list, so changes by callers change the team list itself.
	/// </summary>
	public List<Unit> GetEnemyList(UnitAttribute attacker)
	{
		UnitAttribute enemyAttribute = GetEnemyAttribute(attacker);

		if(enemyAttribute == UnitAttribute.Enemy)
			return enemyUnits;			
		
		return allyUnits;		
	}

	public List<Unit> GetAllyList(UnitAttribute unitAttribute)
	{
		UnitAttribute enemyAttribute = GetEnemyAttribute(unitAttribute);

		if(enemyAttribute == UnitAttribute.Enemy)
			return allyUnits;			

		return enemyUnits;		
	}

	/// <summary>
	/// minPercent starts at 2 so that any HP ratio up to 1 beats it; ties keep the earlier unit.
	/// For example, 30/100 = 0.3 wins over 50/80 = 0.625. A dead searcher always gets null.
	/// </summary>
	public Unit GetMinHPMyTeam(Unit searcher)
	{
		float minPercent = 2;
		Unit minHPUnit = null;

		for(int i=0; i<units.Count; ++i)
		{
			unit = units[i];

			if(unit.IsDie())
				continue;

			if(searcher == unit)
				continue;

			if(searcher.unitTeam != unit.unitTeam)
				continue;

			if(searcher.IsDie())
				continue;

			float percent = (float)unit.GetCurHP()/(float)unit.maxHp;

			if(percent < minPercent)
			{
				minPercent = percent;
				minHPUnit = unit;
			}
		}

		return minHPUnit;
	}

	public void HealAllyForClearStage()
	{
		for(int i=0; i<allyUnits.Count; ++i)
		{
			unit = allyUnits[i];

			if(unit.IsDie())
				continue;

			// Passes 30% of max HP rounded to an int, with the flag set; for example, a maxHp of
			// 150 gives 45.
			unit.OnBeHit(unit, Mathf.RoundToInt(unit.maxHp*0.3f), true);
		}
	}

	/// <summary>
	/// Uses the first unit on the team with this ID, and returns Melee when none is found.
	/// </summary>
	public UnitClass GetUnitClass(UnitID ui, UnitTeam ut)
	{
		List<Unit> curTeam;

		if(ut == UnitTeam.Ally)
			curTeam = allyUnits;
		else
			curTeam = enemyUnits;

		for(int i=0; i<curTeam.Count; ++i)
		{
			unit = curTeam[i];

			if(unit.unitID == ui)
			{
				if(unit is Melee)
					return UnitClass.Melee;
				else if(unit is Range)
					return UnitClass.Range;
				else
					return UnitClass.Mage;
			}
		}
			
		return UnitClass.Melee;
	}

	public static UnitClass GetUnitClass(Unit unit)
	{
		if(unit is Melee)
			return UnitClass.Melee;
		else if(unit is Range)
			return UnitClass.Range;
		else return UnitClass.Mage;
	}

	public int GetEnemyAliveCount()
	{
		int count = 0;
		for(int i=0; i<enemyUnits.Count; ++i)
		{
			if(enemyUnits[i].IsAlive())
				count++;
		}

		return count;
	}

	/// <summary>
	/// Returns the ally whose ID matches the first selected character button that has a match, or
	/// null.
	/// </summary>
	public Unit GetSelectedCharacter()
	{
		for(int i=0; i<SingletonMono<UIManager>.Instance.characterButtons.Count; ++i)
		{
			CharacterButton charBtn = SingletonMono<UIManager>.Instance.characterButtons[i];

			if(charBtn.isSelected)
			{
				for(int j=0; j<allyUnits.Count; ++j)
				{
					unit = allyUnits[j];

					if(charBtn.GetCharacterData() == null)
						continue;
					
					if(unit.unitID == charBtn.GetCharacterData().unitID)
						return unit;
				}
			}
		}

		return null;
	}
}

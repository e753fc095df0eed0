/*
 * Turns BulletInfo records into Bullet game objects. CreateBullet scales damage and heal values by
 * the attacker's stats and applies buffs and debuffs to the target at once. Bullets with a start
 * delay are queued for a coroutine, started in Start, that adds game delta time to each every
 * frame and spawns it when its delay has passed. Spawned objects go under the given parent or the
 * shared container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletManager : SingletonMono<BulletManager> {
    public GameObject bulletContainer;
    List<BulletInfo> hasStartDelayBulletList = new List<BulletInfo>();

    // Use this for initialization
    void Start () {
        StartCoroutine(coStartDelaySkillProcess());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CreateBullet(BulletInfo bi)
    {
        if (bi.valueType == SkillValueType.Damage && bi.value > 0)
        {
            if (bi.factorValueType == FactorValueType.Attack)
            {
                // For example, a value of 1.5 with attack 200 becomes 300. Only positive damage is
                // scaled, so zero or negative damage stays unchanged.
                bi.value = bi.attacker.GetAttack(true) * bi.value;

            }
            else if (bi.factorValueType == FactorValueType.Defence)
            {
                bi.value = bi.attacker.GetDefence(true) * bi.value;

            }
            else if (bi.factorValueType == FactorValueType.HP)
            {
                bi.value = bi.attacker.maxHp * bi.value;
            }
        }
        else if (bi.valueType == SkillValueType.Buff)
        {
            bi.target.SetBuff(bi.factorValueType, bi.finishTime, bi.value);

        }
        else if (bi.valueType == SkillValueType.Debuff)
        {
            bi.target.SetBuff(bi.factorValueType, bi.finishTime, bi.value);

        }
        else if (bi.valueType == SkillValueType.Heal)
        {
            bi.value = bi.attacker.GetAttack(true) * bi.value;

        }

        if (bi.startDelayTime > 0)
        {
            hasStartDelayBulletList.Add(bi);
        }
        else
        {
            StartBullet(bi);
        }
    }

    void StartBullet(BulletInfo bi)
    {
        GameObject newObj = Util.CreateGameObject(bi.gpt, bi.skillType.ToString());


        if (bi.parentTranform != null)
        {
            newObj.transform.parent = bi.parentTranform;
        }
        else
        {
            newObj.transform.parent = bulletContainer.transform;
        }

        newObj.AddComponent<Bullet>().SetBullet(bi);
    }


    IEnumerator coStartDelaySkillProcess()
    {
        while(true)
        {
            yield return null;
            // Iterating backwards lets items be removed from the list inside the loop without
            // skipping the next one.
            for(int i = hasStartDelayBulletList.Count-1; i >= 0; i--)
            {
                BulletInfo bi = hasStartDelayBulletList[i];

                // The spawn happens on the frame after the accumulated time reaches the delay, not
                // on the frame that crosses it.
                if (bi.sumTimeForStartDelay < bi.startDelayTime)
                {
                    bi.sumTimeForStartDelay += GameManager.GetDeltaTime();
                }
                else
                {
                    hasStartDelayBulletList.Remove(bi);
                    StartBullet(bi);
                }
            }
        }
    }
}

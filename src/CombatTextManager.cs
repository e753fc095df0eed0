/*
 * Keeps the live combat texts and, every frame, nudges older ones upward when a newer text under
 * the same parent sits within 0.3 units, so stacked numbers spread apart. AddCombatText hands out
 * increasing indices that define age, RemoveCombatText drops an entry, and Clear destroys all
 * remaining objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatTextManager : SingletonMono<CombatTextManager>
{
    List<CombatText> combatTextList = new List<CombatText>();
    Vector2 pushPos = Vector2.zero;
    int index;
    float distance;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < combatTextList.Count; i++)
        {
            CombatText ct = combatTextList[i];

            if (ct == null)
                continue;

            for (int j = 0; j < combatTextList.Count; j++)
            {
                CombatText push_ct = combatTextList[j];
                if (push_ct == null)
                    continue;

                if (ct == push_ct)
                    continue;

                // Only the text with the lower index moves, so of two overlapping texts the newer
                // one stays put.
                if (ct.index >= push_ct.index)
                    continue;

                if (ct.transform.parent != push_ct.transform.parent)
                    continue;

                distance = Vector2.Distance(ct.GetCurPos(), push_ct.GetCurPos());

                if (distance < 0.3f)
                {
                    // At 3 units per second of game time, a text at 60 fps rises about 0.05 units
                    // per frame for each close neighbour.
                    pushPos = ct.GetCurLocalPos() + Vector2.up * GameManager.GetDeltaTime() * 3f;
                    ct.SetCurPos(pushPos);

                }

            }

        }

    }

    public void Clear()
    {
        if (combatTextList == null)
            return;

        for (int i = 0; i < combatTextList.Count; i++)
        {
            if (combatTextList[i] != null)
                Destroy(combatTextList[i].gameObject);
        }
        combatTextList.Clear();
    }

    public void AddCombatText(CombatText ct)
    {
        if(index >= int.MaxValue-1)
        {
            index = 0;
        }
        ct.index = index++;

        combatTextList.Add(ct);

    }

    public void RemoveCombatText(CombatText ct)
    {
        combatTextList.Remove(ct);
    }

}

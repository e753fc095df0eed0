using UnityEngine;

/// <summary>
/// One-shot visual effects: a copy of the prefab Resources/Effect/{name} placed in the battle and
/// removed when it has played.
/// </summary>
public class EffectManager : SingletonMono<EffectManager>
{
    /// <summary>How long an effect stays before it is removed, in seconds (chosen).</summary>
    private const float EffectLifeTime = 2f;

    /// <summary>Plays the named effect at a battle position (e.g. "Explosion17" where a unit spawns).</summary>
    public void CreateEffect(Vector2 pos, string effectName)
    {
        GameObject prefab = Resources.Load("Effect/" + effectName) as GameObject;
        GameObject effect = (GameObject)Instantiate(prefab, new Vector3(pos.x, pos.y, 0f), Quaternion.identity);
        effect.name = effectName;
        effect.transform.parent = transform;

        Destroy(effect, EffectLifeTime);
    }
}

/// <summary>
/// One stat bonus of an item, filled with object initializers in ItemData. An Add entry gives flat
/// points: statValue plus statFactor for every item level. A Mul entry gives a ratio of the unit's
/// own stat (0.2 = +20%), and each enchant level above 1 adds a tenth of that ratio. ItemInfo
/// computes the amounts at a given level.
/// </summary>
public class StatAddInfo
{
    /// <summary>
    /// Entries that leave this out (most statFactor-only entries in ItemData) are Add: the plainest
    /// default, the first value of IncreaseType.
    /// </summary>
    public IncreaseType increaseType = IncreaseType.Add;

    public StatType statType;

    public float statFactor;

    public int statValue;

    public StatAddInfo Clone()
    {
        return new StatAddInfo
        {
            increaseType = increaseType,
            statType = statType,
            statFactor = statFactor,
            statValue = statValue
        };
    }
}

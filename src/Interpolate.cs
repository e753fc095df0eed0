/// <summary>
/// Interpolation between two values.
/// </summary>
public static class Interpolate
{
    /// <summary>The value a fraction t of the way from 'from' to 'to' (t = 0 gives from, 1 gives to).</summary>
    public static float Linear(float from, float to, float t)
    {
        return from + (to - from) * t;
    }
}

// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale): they move or scale their object
// over game time, after the delay, along the animation curve (straight when none is set). Nothing is drawn.
using UnityEngine;

/// <summary>Base of the tweens: runs once from 0 to 1 over duration seconds, then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>Shape of the tween; null runs it in a straight line.</summary>
    public AnimationCurve animationCurve;
    /// <summary>Seconds to wait before the tween starts.</summary>
    public float delay = 0f;
    /// <summary>Seconds from start to end.</summary>
    public float duration = 1f;

    float m_Time;

    /// <summary>Finds or adds a T on go and restarts it with the given duration and a straight curve (the delay stays).</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.m_Time = 0f;
        comp.duration = duration;
        comp.animationCurve = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Advances the tween by one frame and disables it once it has ended.</summary>
    protected void Update()
    {
        m_Time += Time.deltaTime;
        if (m_Time < delay) return;

        float factor = duration > 0f ? (m_Time - delay) / duration : 1f;
        if (factor >= 1f)
        {
            Sample(1f);
            enabled = false;
        }
        else
        {
            Sample(factor);
        }
    }

    /// <summary>Sets the value for the given point (0..1) of the tween.</summary>
    protected void Sample(float factor)
    {
        float f = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
        OnUpdate(f);
    }

    /// <summary>Sets the tweened value: from at f = 0, to at f = 1 (and beyond, as the curve says).</summary>
    protected abstract void OnUpdate(float f);

    protected static Vector3 Lerp(Vector3 from, Vector3 to, float f)
    {
        return new Vector3(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f, from.z + (to.z - from.z) * f);
    }
}

/// <summary>Moves its object's local position from one point to another.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localPosition = Lerp(from, to, f);
    }

    /// <summary>Starts moving go from where it is now to pos over duration seconds.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Scales its object's local scale from one size to another.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    protected override void OnUpdate(float f)
    {
        transform.localScale = Lerp(from, to, f);
    }

    /// <summary>Starts scaling go from its scale now to scale over duration seconds.</summary>
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

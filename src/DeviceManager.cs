using UnityEngine;

/// <summary>
/// Touch gestures read from Input each frame: a long touch (one finger held still) and a
/// horizontal swipe. Subscribing to either event brings a DeviceManager into the scene when there
/// is none, so no scene has to hold one.
/// </summary>
public class DeviceManager : MonoBehaviour
{
    /// <summary>How long a finger must stay down to be a long touch, in seconds (chosen).</summary>
    private const float LongTouchTime = 1f;

    /// <summary>How far a finger may drift and still be a long touch, in pixels (chosen).</summary>
    private const float LongTouchSlop = 20f;

    /// <summary>How far a finger must travel sideways to be a swipe, in pixels (chosen).</summary>
    private const float SwipeDistance = 100f;

    private static DeviceManager current;
    private static LongTouchEventHandler longTouchHandlers;
    private static WipeEventHandler wipeHandlers;

    /// <summary>Raised once per touch when it has been held still for LongTouchTime.</summary>
    public static event LongTouchEventHandler longTouchEvent
    {
        add { EnsureInstance(); longTouchHandlers += value; }
        remove { longTouchHandlers -= value; }
    }

    /// <summary>Raised when a touch ends after moving mostly sideways by SwipeDistance or more.</summary>
    public static event WipeEventHandler wipeEvent
    {
        add { EnsureInstance(); wipeHandlers += value; }
        remove { wipeHandlers -= value; }
    }

    private bool touching = false;
    private bool longTouchRaised = false;
    private Vector2 touchStart;
    private float touchTime;

    private static void EnsureInstance()
    {
        current = SingletonMono<DeviceManager>.Instance;
    }

    void Awake()
    {
        // One reader of the touches: a second DeviceManager would raise every gesture twice.
        if (current != null && current != this)
        {
            Destroy(this);
            return;
        }

        current = this;
    }

    void Update()
    {
        if (Input.touchCount == 0)
        {
            touching = false;
            return;
        }

        Touch touch = Input.GetTouch(0);

        switch (touch.phase)
        {
            case TouchPhase.Began:
                touching = true;
                longTouchRaised = false;
                touchStart = touch.position;
                touchTime = 0f;
                break;

            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                if (!touching) break;

                touchTime += Time.deltaTime;
                if (!longTouchRaised && touchTime >= LongTouchTime && Vector2.Distance(touch.position, touchStart) <= LongTouchSlop)
                {
                    longTouchRaised = true;
                    if (longTouchHandlers != null) longTouchHandlers(touch.position);
                }
                break;

            case TouchPhase.Ended:
                if (touching && !longTouchRaised)
                {
                    float dx = touch.position.x - touchStart.x;
                    float dy = touch.position.y - touchStart.y;

                    // A finger moving left is a Left swipe.
                    if (Mathf.Abs(dx) >= SwipeDistance && Mathf.Abs(dx) > Mathf.Abs(dy))
                    {
                        if (wipeHandlers != null) wipeHandlers(dx < 0 ? SwipeDirection.Left : SwipeDirection.Right);
                    }
                }
                touching = false;
                break;

            case TouchPhase.Canceled:
                touching = false;
                break;
        }
    }
}

using UnityEngine;

/// <summary>
/// The message manager started first by StartManager. The game defines no message of its own, so
/// it only comes up once and stays for the whole run.
/// </summary>
public class MsgManager : SingletonMono<MsgManager>
{
    private bool initialized = false;

    /// <summary>Starts the manager once and keeps it across scene loads.</summary>
    public void Init()
    {
        if (initialized) return;

        initialized = true;
        DontDestroyOnLoad(gameObject);
    }
}

using UnityEngine;

/// <summary>
/// The message manager started first by StartManager. The game defines no message of its own, so
/// it only comes up once and stays for the whole run.
/// </summary>
public class MsgManager : SingletonMono<MsgManager>
{
    /// <summary>Keeps the manager across scene loads.</summary>
    public void Init()
    {
        DontDestroyOnLoad(gameObject);
    }
}

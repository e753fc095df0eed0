using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music and sound effects. The clips come from Resources/Sound; music plays only while
/// the player has music on and effects only while sound is on (DataManager.musicOn / soundOn, kept
/// by DataManager). Nothing is heard here: the manager keeps what is playing.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager current;

    /// <summary>The scene's SoundManager, or a new one that lasts the whole run.</summary>
    public static SoundManager instance
    {
        get { return SingletonMono<SoundManager>.Instance; }
    }

    // The effects the game plays, by name.
    private static readonly string[] SoundNames =
    {
        "bell", "birds1", "birds2", "birds3", "button", "gameover", "gamestart", "gold", "gold2", "timer",
    };

    private readonly Dictionary<string, Object> soundList = new Dictionary<string, Object>();

    /// <summary>The music track (Resources/Sound/bgm{index}); -1 before any.</summary>
    public int bgmIndex = -1;
    public bool isBGMPlaying = false;
    /// <summary>Effects are held by PauseSound2 until ResumeSound2.</summary>
    public bool isSoundPaused = false;
    public string lastSoundName = string.Empty;
    public float lastSoundVolume = 0f;

    void Awake()
    {
        if (current != null && current != this)
        {
            Destroy(gameObject);
            return;
        }

        current = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>Loads the effect clips.</summary>
    public void SetSoundList()
    {
        soundList.Clear();

        foreach (string soundName in SoundNames)
        {
            soundList[soundName] = Resources.Load("Sound/" + soundName);
        }
    }

    /// <summary>Plays an effect at full volume.</summary>
    public void playSound(string name)
    {
        playSound(name, 1f);
    }

    /// <summary>Plays an effect at the volume (0 to 1) if sound is on and not paused.</summary>
    public void playSound(string name, float volume)
    {
        if (!Singleton<DataManager>.Instance.soundOn || isSoundPaused) return;
        if (!soundList.ContainsKey(name) || soundList[name] == null) return;

        lastSoundName = name;
        lastSoundVolume = Mathf.Clamp01(volume);
    }

    /// <summary>Plays the current track again (the first one when none was chosen).</summary>
    public void PlayBGM()
    {
        PlayBGM(bgmIndex < 0 ? 0 : bgmIndex);
    }

    /// <summary>Plays the track; with music off it is only chosen, for when music is turned on.</summary>
    public void PlayBGM(int index)
    {
        bgmIndex = index;
        isBGMPlaying = Singleton<DataManager>.Instance.musicOn && Resources.Load("Sound/bgm" + index) != null;
    }

    public void StopBGM()
    {
        isBGMPlaying = false;
    }

    /// <summary>Holds the effects (sound turned off).</summary>
    public void PauseSound2()
    {
        isSoundPaused = true;
    }

    /// <summary>Lets the effects play again (sound turned on).</summary>
    public void ResumeSound2()
    {
        isSoundPaused = false;
    }
}

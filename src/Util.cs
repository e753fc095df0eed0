using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Shared helpers: prefabs, layers, fonts, click wiring, dates and text measures, and the system
/// popup.
/// </summary>
public static class Util
{
    /// <summary>
    /// The format of every date string the game writes and reads (Now, Now24, the server's dates).
    /// </summary>
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>The layer of the system popup: PopupSystem limits UI input to layer 9.</summary>
    private const int SystemPopupLayer = 9;

    /// <summary>True while a system popup is up; PopupSystem clears it when it closes.</summary>
    public static bool isShowSystemPopup = false;

    private static GameObject loadingIndicator;

    #region Objects

    /// <summary>
    /// A new copy of the prefab Resources/{prefabType}/{name} (Resources/Unit/Unit for a unit, whose
    /// name is empty). Callers set its parent, position and name.
    /// </summary>
    public static GameObject CreateGameObject(GamePrefabType prefabType, string name)
    {
        string prefabName = string.IsNullOrEmpty(name) ? prefabType.ToString() : name;
        GameObject prefab = Resources.Load(prefabType.ToString() + "/" + prefabName) as GameObject;

        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.name = prefabName;
        return go;
    }

    /// <summary>Destroys every child of parent, now or (immediate false) at the end of the frame.</summary>
    public static void DestroyChild(Transform parent, bool immediate = true)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject child = parent.GetChild(i).gameObject;

            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child);
            }
            else
            {
                UnityEngine.Object.Destroy(child);
            }
        }
    }

    public static void DestroyChild(GameObject parent, bool immediate = true)
    {
        DestroyChild(parent.transform, immediate);
    }

    /// <summary>Puts root and everything under it on the layer.</summary>
    public static void SetLayer(Transform root, LayerType layerType)
    {
        SetLayer(root, (int)layerType);
    }

    private static void SetLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;

        foreach (Transform child in root)
        {
            SetLayer(child, layer);
        }
    }

    /// <summary>
    /// Gives every label under root the font of the current language: the Japanese font for
    /// Japanese, the English font for the other languages (their text is the English text).
    /// Korean and English keep the fonts the labels were made with, so callers skip them.
    /// </summary>
    public static void SetFont(Transform root)
    {
        UIManager uiManager = SingletonMono<UIManager>.Instance;
        UIFont font = DataManager.language == SystemLanguage.Japanese ? uiManager.jpnFont : uiManager.engFont;

        foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
        {
            label.bitmapFont = font;
        }
    }

    /// <summary>Distance in the battle plane (x, y) between two objects, e.g. units and bullets.</summary>
    public static float Distance(Component a, Component b)
    {
        return Vector2.Distance(a.transform.position, b.transform.position);
    }

    #endregion

    #region Clicks

    /// <summary>
    /// A click on go calls methodName on the nearest script of go or its parents that has it (the
    /// script that owns the button), passing go when the method takes a GameObject.
    /// </summary>
    public static void AddClickEvent(GameObject go, string methodName)
    {
        go.AddComponent<ClickRelay>().Set(null, methodName);
    }

    /// <summary>A click on go calls UIManager's methodName with go as the sender.</summary>
    public static void AddClickEventToUIManager(GameObject go, string methodName)
    {
        go.AddComponent<ClickRelay>().Set(SingletonMono<UIManager>.Instance, methodName);
    }

    /// <summary>
    /// Receives NGUI's OnClick message on a button object and calls the chosen method: on the given
    /// target, or on the nearest script up the hierarchy that has the method.
    /// </summary>
    public class ClickRelay : MonoBehaviour
    {
        private MonoBehaviour target;
        private string methodName;

        public void Set(MonoBehaviour target, string methodName)
        {
            this.target = target;
            this.methodName = methodName;
        }

        void OnClick()
        {
            if (target != null)
            {
                CallMethod(target, methodName, gameObject);
                return;
            }

            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour script in t.GetComponents<MonoBehaviour>())
                {
                    if (script != this && CallMethod(script, methodName, gameObject)) return;
                }
            }

            Debug.LogWarning("Click: no " + methodName + " above " + name);
        }
    }

    /// <summary>Calls target.methodName(sender) or target.methodName(); false when it has no such method.</summary>
    private static bool CallMethod(MonoBehaviour target, string methodName, GameObject sender)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo method = target.GetType().GetMethod(methodName, flags, null, new[] { typeof(GameObject) }, null);
        if (method != null)
        {
            method.Invoke(target, new object[] { sender });
            return true;
        }

        method = target.GetType().GetMethod(methodName, flags, null, Type.EmptyTypes, null);
        if (method != null)
        {
            method.Invoke(target, null);
            return true;
        }

        return false;
    }

    #endregion

    #region Popups

    /// <summary>
    /// Shows a system notice: a PopupSystem object under the UI Root, on the layer PopupSystem
    /// limits input to. It closes (and clears isShowSystemPopup) by itself.
    /// </summary>
    public static void ShowPopup(SystemPopupType popupType, string description)
    {
        Debug.Log("System popup: " + popupType);
        GameObject go = CreateGameObject(GamePrefabType.UI, "PopupSystem");
        go.transform.parent = GameObject.Find("/UI Root").transform;

        PopupSystem popup = go.GetComponent<PopupSystem>();
        if (popup == null)
        {
            popup = go.AddComponent<PopupSystem>();
        }

        SetLayer(go.transform, SystemPopupLayer);

        isShowSystemPopup = true;
        popup.ShowPopup(popupType, description);
    }

    /// <summary>Shows the loading indicator over the UI while a request runs.</summary>
    public static void StartLoadingIndicator()
    {
        if (loadingIndicator == null)
        {
            loadingIndicator = CreateGameObject(GamePrefabType.UI, "LoadingIndicator");
            loadingIndicator.transform.parent = GameObject.Find("/UI Root").transform;
            loadingIndicator.transform.localPosition = Vector3.zero;
            loadingIndicator.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        loadingIndicator.SetActive(true);
    }

    public static void StopLoadingIndicator()
    {
        if (loadingIndicator != null)
        {
            loadingIndicator.SetActive(false);
        }
    }

    #endregion

    #region Dates

    /// <summary>The local time as "yyyy-MM-dd HH:mm:ss".</summary>
    public static string Now()
    {
        return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The local time on the 24-hour clock, "yyyy-MM-dd HH:mm:ss" (the format Now uses too), taken
    /// with the server's time to know the offset between the two clocks.
    /// </summary>
    public static string Now24()
    {
        return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>True once delay seconds have passed since time (or when time is not a date).</summary>
    public static bool IsOverTime(string time, float delay)
    {
        DateTime start;
        if (!TryParseDate(time, out start)) return true;

        return DateTime.Now >= start.AddSeconds(delay);
    }

    /// <summary>The time left until delay seconds after time, as "m:ss" or "h:mm:ss".</summary>
    public static string GetDiffTime(string time, float delay)
    {
        DateTime start;
        TimeSpan remain = TimeSpan.Zero;

        if (TryParseDate(time, out start))
        {
            remain = start.AddSeconds(delay) - DateTime.Now;
        }

        return FormatSpan(remain);
    }

    /// <summary>
    /// The time left until a date on the server's clock ("3d 4:05:06", or "4:05:06" under a day).
    /// The server's now is its time at start plus the local time passed since then.
    /// </summary>
    public static string GetRemainServerDate(string date)
    {
        DateTime end;
        if (!TryParseDate(date, out end)) return FormatSpan(TimeSpan.Zero);

        DateTime serverNow = DateTime.Now;
        DateTime serverStart;
        DateTime clientStart;
        if (TryParseDate(DataManager.serverTime, out serverStart) && TryParseDate(DataManager.clientTime, out clientStart))
        {
            serverNow = serverStart + (DateTime.Now - clientStart);
        }

        TimeSpan remain = end - serverNow;
        if (remain.TotalDays >= 1)
        {
            return string.Format("{0}d {1}", (int)remain.TotalDays, FormatSpan(remain - TimeSpan.FromDays((int)remain.TotalDays)));
        }

        return FormatSpan(remain);
    }

    /// <summary>Reads a date in DateFormat (or any invariant form); false (and DateTime.MinValue) when there is none.</summary>
    public static bool TryParseDate(string text, out DateTime date)
    {
        if (string.IsNullOrEmpty(text))
        {
            date = DateTime.MinValue;
            return false;
        }

        if (DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return true;
        }

        return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    /// <summary>"m:ss" under an hour, otherwise "h:mm:ss"; a past time is "0:00".</summary>
    private static string FormatSpan(TimeSpan span)
    {
        if (span < TimeSpan.Zero) span = TimeSpan.Zero;

        int hours = (int)span.TotalHours;
        if (hours > 0)
        {
            return string.Format("{0}:{1:00}:{2:00}", hours, span.Minutes, span.Seconds);
        }

        return string.Format("{0}:{1:00}", span.Minutes, span.Seconds);
    }

    #endregion

    #region Text

    // NGUI's inline codes: colours [rrggbb], [rrggbbaa], [-], and [b] [i] [u] [s] [c] [sub] [sup] [url=...] with their closers.
    private static readonly Regex NguiCode = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[biusc]|/?sub|/?sup|url=[^\]]*|/url)\]");

    /// <summary>Lines in the text: one more than its line breaks; none for empty text.</summary>
    public static int GetLineCount(string text)
    {
        if (string.IsNullOrEmpty(text)) return 0;

        int count = 1;
        foreach (char c in text)
        {
            if (c == '\n') count++;
        }

        return count;
    }

    /// <summary>
    /// The printed width of the text in half-width characters: NGUI codes do not count, and a
    /// full-width character (Hangul, kana, CJK) counts 2 (chosen).
    /// </summary>
    public static int GetTextLength(string text)
    {
        if (string.IsNullOrEmpty(text)) return 0;

        string plain = NguiCode.Replace(text, string.Empty);
        int length = 0;
        foreach (char c in plain)
        {
            if (c == '\r' || c == '\n') continue;
            length += c >= 0x1100 ? 2 : 1;
        }

        return length;
    }

    /// <summary>A number for display: up to two decimals, no trailing zeros (2.5, 10, 0.25).</summary>
    public static string ToString(float value)
    {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    #endregion

    #region Device

    /// <summary>The platform code sent to the server (chosen): 1 Android, 2 iOS, 0 any other.</summary>
    public static int GetOS()
    {
        if (Application.platform == RuntimePlatform.Android) return 1;
        if (Application.platform == RuntimePlatform.IPhonePlayer) return 2;
        return 0;
    }

    /// <summary>
    /// A width x height copy of the texture (nearest pixel), in the source's format. Works on the
    /// raw pixel data, so any uncompressed format scales.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int width, int height)
    {
        byte[] src = source.GetRawTextureData();
        int bytesPerPixel = src.Length / (source.width * source.height);
        byte[] dst = new byte[width * height * bytesPerPixel];

        for (int y = 0; y < height; y++)
        {
            int sy = y * source.height / height;
            for (int x = 0; x < width; x++)
            {
                int sx = x * source.width / width;
                Buffer.BlockCopy(src, (sy * source.width + sx) * bytesPerPixel, dst, (y * width + x) * bytesPerPixel, bytesPerPixel);
            }
        }

        Texture2D result = new Texture2D(width, height, source.format, false);
        result.LoadRawTextureData(dst);
        result.Apply();
        return result;
    }

    #endregion
}

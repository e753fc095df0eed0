/*
 * Shows a ten-second progress bar and then runs the synthesis. Show resets the timer, bar, button
 * and labels, opens the popup and schedules SetFocus. While isOpen is set, Update adds frame time
 * to sumtime and fills the bar with sumtime / duration. On the first frame after duration is
 * reached, it enables the button, swaps the bar for the result text, and calls
 * PopupSynthesis.ExecuteSynthesis to pick the message. OnClickClose clears isOpen, which stops
 * Update.
 */
using UnityEngine;

public class PopupDoSynthesis : SingletonMono<PopupDoSynthesis>
{
    public UILabel content;
    public GameObject progrssContainer;
    public UIProgressBar progress;
    public UIButton button;
    public UILabel buttonLabel;

    float sumtime = 0.0f;
    bool overTime = false;
    bool isOpen = false;

    float  duration = 10.0f;

    void Update()
    {
        if (!isOpen)
            return;

        if (sumtime < duration)
        {
            sumtime += Time.deltaTime;
            // For example, after 2.5 s the bar shows 2.5 / 10 = 0.25.
            progress.value = sumtime / duration;
        }
        else
        {
            // overTime makes the synthesis run once per Show; only Show resets it.
            if (!overTime)
            {
                overTime = true;
                button.isEnabled = true;
                progrssContainer.SetActive(false);
                content.gameObject.SetActive(true);
                SingletonMono<PopupSynthesis>.Instance.ExecuteSynthesis();

                // synthesisSuccess is read after ExecuteSynthesis, so it reflects this run.
                if (SingletonMono<PopupSynthesis>.Instance.synthesisSuccess)
                {
                    content.text = Locale.Text("The synthesis item was successful.");
                }
                else
                {
                    content.text = Locale.Text("The synthesis item was failed.");
                }
            }
        }
    }

    #region Public Methods
    public void Show(ItemInfo item)
    {
        isOpen = true;
        overTime = false;
        // The button stays disabled until the result appears, so the popup cannot be closed
        // mid-wait with this button.
        button.isEnabled = false;
        progrssContainer.SetActive(true);
        content.gameObject.SetActive(false);
        progress.value = 0.0f;
        sumtime = 0.0f;

        buttonLabel.text = Locale.Text("Confirm");

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupDoSynthesis/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        Invoke("SetFocus", 0.5f);
    }

    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupDoSynthesis").transform, LayerType.Popup);
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }

    public void OnClickClose()
    {
        isOpen = false;
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupDoSynthesis/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }
    #endregion
}

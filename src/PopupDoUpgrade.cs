/*
 * Shows a ten-second progress bar and then runs an item upgrade. Show resets the timer, bar,
 * button and labels, opens the popup and schedules SetFocus. While isOpen is set, Update fills the
 * bar with sumtime / duration. Once duration has passed, the result is checked only on frames
 * whose number is a multiple of 10. The first such frame enables the button, shows the result text
 * and calls PopupUpgrade.ExecuteUpgrade. Closing clears isOpen and shows the inventory item
 * tooltip again.
 */
using UnityEngine;

public class PopupDoUpgrade : SingletonMono<PopupDoUpgrade>
{
    public UILabel content;
    public GameObject progrssContainer;
    public UIProgressBar progress;
    public UIButton button;
    public UILabel buttonLabel;

    float sumtime = 0.0f;
    bool overTime = false;
    bool isOpen = false;

    float duration = 10.0f;

    void Update()
    {
        if (!isOpen)
            return;

        if (sumtime < duration)
        {
            sumtime += Time.deltaTime;
            progress.value = sumtime / duration;
        }
        else
        {
            // The result can lag up to nine frames: if the time runs out on frame 1234, the
            // upgrade runs on frame 1240.
            if (Time.frameCount % 10 == 0)
            {
                // The disabled button is the run-once guard. Show disables it and this block
                // enables it, so later frames skip the upgrade.
                if (button.isEnabled == false)
                {
                    overTime = true;
                    button.isEnabled = true;
                    progrssContainer.SetActive(false);
                    content.gameObject.SetActive(true);
                    SingletonMono<PopupUpgrade>.Instance.ExecuteUpgrade();
                    // upgradeSuccess is read after ExecuteUpgrade, so it reflects this run.
                    if (SingletonMono<PopupUpgrade>.Instance.upgradeSuccess)
                    {
                        content.text = Locale.Text("The item upgrade was successful.");
                    }
                    else
                    {
                        content.text = Locale.Text("The item upgrade was failed.");
                    }
                }
            }
        }
    }

    #region Public Methods
    public void Show(ItemInfo item)
    {
        isOpen = true;
        overTime = false;
        button.isEnabled = false;
        progrssContainer.SetActive(true);
        content.gameObject.SetActive(false);
        progress.value = 0.0f;
        sumtime = 0.0f;

        buttonLabel.text = Locale.Text("Confirm");

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupDoUpgrade/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        Invoke("SetFocus", 0.5f);
    }

    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupDoUpgrade").transform, LayerType.Popup);
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }

    public void OnClickClose()
    {
        isOpen = false;
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupDoUpgrade/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
        // The inventory's item tooltip is shown again after the popup closes.
        SingletonMono<Inventory>.Instance.ShowItemTooltip();
    } 
    #endregion
}

/*
 * Singleton tooltip that shows an item's name, count and description next to a UI position.
 * ShowTooltip colours the title by quality, picks a side and an arrow from the position, fills in
 * the text and sizes the frame to fit it. Update hides the tooltip after three seconds of being
 * visible. Callers share the one instance, so each ShowTooltip replaces whatever was shown before.
 */
using UnityEngine;

public class ItemTooltip : SingletonMono<ItemTooltip>
{
    public GameObject tooltip;

    public UIWidget frame;

    public UILabel title;
    
    public UILabel content;

    public GameObject left;
    public GameObject right;
    public GameObject up;
    public GameObject down;

    float duration = 3f;//3초 후 사라짐
    /// <summary>
    /// Visible time so far. ShowTooltip resets it, so each new tooltip gets the full duration.
    /// </summary>
    float sumTime = 0;

    object caller;

    /// <summary>
    /// The frame height captured at Start. GetTextHeight adds to this base for each extra content
    /// line.
    /// </summary>
    int orgHiehgt;
    void Start()
    {
        orgHiehgt = frame.height;
    }

    void Update()
    {
        // sumTime advances only while the tooltip is visible, so hidden time does not count toward
        // the three seconds.
        if (tooltip.activeSelf)
        {
            if (sumTime < duration)
            {
                sumTime += Time.deltaTime;
            }
            else
            {
                tooltip.SetActive(false);
            }
        }
    }

    private int GetContentHeight()
    {
        // Line count plus one, times the content label's height; 3 lines at height 20 give 80.
        return (Util.GetLineCount(content.text) + 1) * content.height; //헤더 높이 추가
    }

    public void ShowTooltip(Vector3 pos, ItemInfo itemInfo, object caller, float offsetFactor = 1f, int depth = 7)
    {
        this.caller = caller;
        UIPanel panel = tooltip.GetComponent<UIPanel>();
        // The panel depth is set before the empty check, so it changes even when an item with
        // ItemID.None only hides the tooltip.
        panel.depth = depth;

        if (itemInfo.itemID == ItemID.None)
        {
            DisapearTooltip();
            return;
        }
        sumTime = 0;
        tooltip.SetActive(true);
        // Width is zeroed before the text changes and set again from GetTextWidth at the end.
        frame.width = 0;

        // A quality with no case here keeps the previous title colour.
        switch (itemInfo.itemQuality)
        {
            case ItemQuality.Normal:
                title.color = new Color(1, 1, 1);
                break;
            case ItemQuality.Rare:
                title.color = new Color(0, 1, 0);
                break;
            case ItemQuality.Epic:
                title.color = new Color(1, 0, 1);
                break;
            case ItemQuality.Legend:
                title.color = new Color(1, 0, 0);
                break;
            case ItemQuality.Artifact:
                title.color = new Color(230f / 255f, 190f / 255f, 138f / 255f);
                break;

        }

        // Placement depends only on pos and offsetFactor, so it can run before the text is filled
        // in.
        SetTooltipPos(pos, offsetFactor);

        title.text = string.Format("{0}({1})", itemInfo.GetItemName(), itemInfo.GetCountText());
        content.text = itemInfo.GetTooltip(false);

        // The frame fits the text: its width comes from the longest line, and its height is the
        // base height plus 20 per line break.
        frame.width = GetTextWidth();
        frame.height = orgHiehgt + GetTextHeight();
    }

    public void DisapearTooltip()
    {
        tooltip.SetActive(false);
    }

    /// <summary>
    /// Returns 7 units per character, counted by Util.GetTextLength, of whichever is longer: the
    /// title or the longest content line. Only lines that end in "\r\n" are measured. For
    /// "abc\r\nabcdef\r\nxy" the lines of length 3 and 6 count, giving 42, so a 10-character title
    /// wins with 70.
    /// </summary>
    private int GetTextWidth()
    {
        float titleLength = Util.GetTextLength(title.text) * 7;

        string temp = content.text;
        int maxLength = 0;
        while (true)
        {
            int index = temp.IndexOf("\r\n");

            if (index > -1)
            {
                string substring = temp.Substring(0, index);
                int length = Util.GetTextLength(substring);
                if (length > maxLength)
                {
                    maxLength = length;
                }

                temp = temp.Substring(index + 2, temp.Length - (index + 2));
            }
            else
            {
                break;
            }
        }

        // Text with no line break is measured as a whole.
        if (maxLength == 0) maxLength = Util.GetTextLength(content.text);
        float contentLength = maxLength * 7;
        
        if (titleLength > contentLength)
        {
            return Mathf.RoundToInt(titleLength);
        }
        else
        {
            return Mathf.RoundToInt(contentLength);
        }
    }

    /// <summary>
    /// Counts the "\r\n" breaks; three lines have two breaks, giving 2 * 20 = 40.
    /// </summary>
    private int GetTextHeight()
    {
        string temp = content.text;
        int height = 0;
        while (true)
        {
            int index = temp.IndexOf("\r\n");

            if (index > -1)
            {
                temp = temp.Substring(index + 2, temp.Length - (index + 2));
                height += 1;
            }
            else
            {
                break;
            }
        }
        return height * 20; //콘텐츠당 높이 20
    }

    /// <summary>
    /// The x thresholds split the screen into three bands. Left of -33.8, the tooltip opens to the
    /// right of the point with a left arrow. Right of -31.8, it opens to the left. In between, y
    /// decides whether it goes above or below. For pos (-32.8, -2) and factor 1, y is under -1.8,
    /// so the Down case moves it to (-32.59, -1.3).
    /// </summary>
    private void SetTooltipPos(Vector3 pos, float offsetFactor)
    {
        TooltipDirection dir = TooltipDirection.Left;
        if (pos.x < -33.8f)
        {
            dir = TooltipDirection.Left;
            pos.x += (0.7f * offsetFactor);
            frame.pivot = UIWidget.Pivot.Left;
        }
        else if (pos.x > -31.8f)
        {
            dir = TooltipDirection.Right;
            pos.x -= (0.35f * offsetFactor);
            frame.pivot = UIWidget.Pivot.Right;
        }
        else if (pos.y < -1.8f)
        {
            dir = TooltipDirection.Down;
            // An offsetFactor of exactly 1 selects one pair of offsets; any other value uses the
            // other pair.
            if (offsetFactor == 1f)
            {
                pos.x += 0.21f;
                pos.y += 0.7f;
            }
            else
            {
                pos.x -= 0.07f;
                pos.y += 0.8f;
            }
            frame.pivot = UIWidget.Pivot.Center;
        }
        else
        {
            dir = TooltipDirection.Up;
            if (offsetFactor == 1f)
            {
                pos.x += 0.21f;
                pos.y -= 0.7f;
            }
            else
            {
                pos.x -= 0.07f;
                pos.y -= 0.8f;
            }
            frame.pivot = UIWidget.Pivot.Center;
        }
        SetActiveArrow(dir);
        
        tooltip.transform.position = pos;
    }

    /// <summary>
    /// All four arrows are hidden first, so exactly one stays visible.
    /// </summary>
    private void SetActiveArrow(TooltipDirection dir)
    {
        left.SetActive(false);
        right.SetActive(false);
        up.SetActive(false);
        down.SetActive(false);

        switch (dir)
        {
            case TooltipDirection.Left:
                left.SetActive(true);
                break;
            case TooltipDirection.Right:
                right.SetActive(true);
                break;
            case TooltipDirection.Up:
                up.SetActive(true);
                break;
            case TooltipDirection.Down:
                down.SetActive(true);
                break;
        }
    }
}

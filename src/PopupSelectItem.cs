using UnityEngine;

/// <summary>
/// Picker over PopupSynthesis, whose SynthesisItem rows hand a copy of the item to
/// PopupSynthesis.SetSelectedItem. Nothing opens it (PopupSynthesis.OnClickItem4 does nothing), so
/// there is never a picker to close.
/// </summary>
public class PopupSelectItem : SingletonMono<PopupSelectItem>
{
    public UIGrid grid;

    #region Public Methods
    /// <summary>PopupSynthesis.Close and a row's click call this; the picker is never open.</summary>
    public void Close()
    {
    }

    public void SetUnselect()
    {
        foreach (Transform child in grid.transform)
        {
            SynthesisItem row = child.GetComponent<SynthesisItem>();
            if (row != null)
            {
                row.SetSelected(false);
            }
        }
    }
    #endregion
}

// Stand-in for NGUI's sprites (UIBasicSprite, UISprite, UITexture): they hold the sprite name, texture and
// fill amount. Nothing is drawn.
using UnityEngine;

/// <summary>Base of UISprite and UITexture: the filled part of the image.</summary>
public abstract class UIBasicSprite : UIWidget
{
    float m_FillAmount = 1f;

    /// <summary>Filled part, clamped to 0..1.</summary>
    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}

/// <summary>An image from an atlas, known by its sprite name.</summary>
public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

/// <summary>An image showing a whole texture.</summary>
public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}

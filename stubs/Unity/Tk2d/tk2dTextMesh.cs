// Stand-in for 2D Toolkit's tk2dTextMesh: holds its text, colours and scale. No mesh is built or drawn.
using UnityEngine;

/// <summary>A text drawn with a 2D Toolkit font.</summary>
public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";

    /// <summary>Top colour of the text.</summary>
    public Color color { get; set; } = Color.white;

    /// <summary>Bottom colour of the text (used when the gradient is on).</summary>
    public Color color2 { get; set; } = Color.white;

    /// <summary>Scale of the text mesh.</summary>
    public Vector3 scale { get; set; } = new Vector3(1f, 1f, 1f);
}

// Stand-in for the EZ GUI library: SpriteText, a text label (its visibility is its GameObject's Renderer).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    public string Text { get { return text; } set { text = value; } }
    public Color Color { get { return color; } set { color = value; } }
}

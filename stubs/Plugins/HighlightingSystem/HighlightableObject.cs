// Stand-in for the older Highlighting System's global HighlightableObject (asset not available here): keeps the highlight state, draws nothing.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    public bool constantly;
    public Color constantColor = Color.yellow;

    public void ConstantOn(Color color)
    {
        constantColor = color;
        constantly = true;
    }

    public void ConstantOff()
    {
        constantly = false;
    }
}

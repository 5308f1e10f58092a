// Stand-in for Highlighting System's HighlightingSystem.Highlighter (asset not available here): keeps the highlight state, draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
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
}

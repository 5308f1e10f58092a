// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds its scroll position only (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}

// Stand-in for Unity's UnityEngine.UI.LayoutGroup and GridLayoutGroup: they compute their layout sizes; children are not moved, nothing is drawn (engine not available here).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalPreferredSize, m_TotalFlexibleSize;

        protected RectTransform rectTransform => transform as RectTransform;
        protected List<RectTransform> rectChildren => m_RectChildren;

        // the active RectTransform children, as Unity gathers them
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var rect = transform.GetChild(i) as RectTransform;
                if (rect != null && rect.gameObject.activeInHierarchy) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float preferredWidth => m_TotalPreferredSize.x;
        public virtual float flexibleWidth => m_TotalFlexibleSize.x;
        public virtual float preferredHeight => m_TotalPreferredSize.y;

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            if (axis == 0) { m_TotalPreferredSize.x = totalPreferred; m_TotalFlexibleSize.x = totalFlexible; }
            else { m_TotalPreferredSize.y = totalPreferred; m_TotalFlexibleSize.y = totalFlexible; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Unity's GridLayoutGroup computes its preferred height from cellSize and the number of
        /// rows here, but this stub leaves it empty, so preferredHeight stays 0.
        /// </summary>
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }
}

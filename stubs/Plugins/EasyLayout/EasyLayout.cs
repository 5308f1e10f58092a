// Stand-in for the EasyLayout asset (vendored into namespace MyLayout; not available here): a plain vertical stack.
using UnityEngine;
using UnityEngine.UI;

namespace MyLayout
{
    public class EasyLayout : LayoutGroup
    {
        public Vector2 Spacing = new Vector2(5, 5);

        public void UpdateLayout()
        {
            CalculateLayoutInputHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutHorizontal();
            SetLayoutVertical();
        }

        // Children fill the container's width.
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            float width = rectTransform != null ? rectTransform.rect.width : 0;
            SetLayoutInputForAxis(width, width, width, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            float height = 0;
            foreach (RectTransform child in rectChildren) height += child.rect.height;
            if (rectChildren.Count > 1) height += Spacing.y * (rectChildren.Count - 1);
            SetLayoutInputForAxis(height, height, height, 1);
        }

        public override void SetLayoutHorizontal()
        {
        }

        // Children top to bottom from the container's top, Spacing.y apart.
        public override void SetLayoutVertical()
        {
            float y = 0;
            foreach (RectTransform child in rectChildren)
            {
                child.localPosition = new Vector3(0, -y, 0);
                y += child.rect.height + Spacing.y;
            }
        }
    }
}

// Stand-in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image, RawImage): they hold state only, nothing is drawn (engine not available here).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        UnityAction m_OnDirtyVertsCallback;

        public virtual Color color { get { return m_Color; } set { if (m_Color.Equals(value)) return; m_Color = value; SetVerticesDirty(); } }

        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }
        /// <summary>
        /// Unity also marks the graphic for a rebuild by the canvas update registry, but this stub
        /// only invokes the registered callbacks.
        /// </summary>
        public virtual void SetVerticesDirty() { m_OnDirtyVertsCallback?.Invoke(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public int fontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                }
                else if (m_Text != value) m_Text = value;
                else return;
                SetVerticesDirty();
            }
        }

        // no font here: about half an em per character
        public virtual float preferredWidth => m_Text.Length * fontSize * 0.5f;
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetVerticesDirty(); } }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); } }

        public void SetNativeSize()
        {
            var rt = transform as RectTransform;
            if (m_Texture != null && rt != null) rt.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }
}

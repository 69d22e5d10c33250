// Stand-in of the Unity engine: CanvasGroup, CanvasRenderer and the UI components (UnityEngine.UI); nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    }

    public class CanvasRenderer : Component
    {
        [System.NonSerialized] internal float alpha = 1f;
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal VertexHelper() { }
        public void Clear() { }
    }

    public abstract class Graphic : MonoBehaviour
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        public Color color { get { return m_Color; } set { m_Color = value; } }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }
}

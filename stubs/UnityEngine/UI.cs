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
        public void SetAlpha(float alpha) { }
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
        /// <summary>
        /// Setting a color is dropped and there is no getter, unlike Unity's Graphic, which keeps
        /// the color and returns it.
        /// </summary>
        public Color color { set { } }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { set { } }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }
}

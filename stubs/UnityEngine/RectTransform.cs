// Stand-in for Unity's RectTransform: a Transform of a UI object; anchoredPosition is a plain stored value (no layout).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchoredPosition;

        internal RectTransform() { }

        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
    }
}

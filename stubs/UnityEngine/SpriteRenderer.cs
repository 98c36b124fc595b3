// Stand-in for Unity's SpriteRenderer: holds what would be drawn (sprite, color, enabled, sortingOrder); nothing is drawn.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool enabled = true;
        public int sortingOrder;
    }
}

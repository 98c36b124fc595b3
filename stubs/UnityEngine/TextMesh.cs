// Stand-in for Unity's TextMesh: a world-space text (text, color); nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

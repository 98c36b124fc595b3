// Stand-in for Unity's TextMesh: a world-space text; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text = "";
    }
}

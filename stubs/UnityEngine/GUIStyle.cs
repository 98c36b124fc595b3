// Stand-in for Unity's GUIStyle: only the font size is kept.
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public int fontSize;
    }
}

// Stand-in for Unity's TextAsset: the text of a file under Resources.
namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }
}

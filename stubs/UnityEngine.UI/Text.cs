// Stand-in for UnityEngine.UI.Text: a UI label holding its string and colour.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

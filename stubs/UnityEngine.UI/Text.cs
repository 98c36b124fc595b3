// Stand-in for UnityEngine.UI.Text: a UI label holding its string.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

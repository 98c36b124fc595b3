// Stand-in for Unity's Sprite: a blank image known only by its name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}

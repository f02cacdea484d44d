// Stand-in for UnityEngine's Sprite (not the real engine): a named image asset.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}

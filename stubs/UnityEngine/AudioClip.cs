// Stand-in for UnityEngine's AudioClip (not the real engine): a named sound asset; sound is not played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}

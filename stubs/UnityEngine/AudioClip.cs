// Stand-in for Unity: AudioClip, a sound asset (a placeholder with a length).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}

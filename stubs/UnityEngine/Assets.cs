// Stand-in for Unity's asset types (UnityEngine): Sprite and AudioClip, blank placeholders made by the host.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }

        public static Sprite Create(string name) => new Sprite(name);
    }

    public class AudioClip : Object
    {
        // Seconds.
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public static AudioClip Create(string name, float length) => new AudioClip(name, length);
    }
}

// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioListener. Nothing is heard; a source counts as
// playing for its clip's length in real (unscaled) time, as Unity's audio ignores Time.timeScale.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1f;
        private float endTime;

        public AudioClip clip;

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool isPlaying => clip != null && isActiveAndEnabled && Time.realtimeSinceStartup < endTime;

        // A disabled or inactive source does not play (Unity warns and ignores the call).
        public void Play()
        {
            if (clip != null && isActiveAndEnabled)
            {
                endTime = Time.realtimeSinceStartup + clip.length;
            }
        }

        public void Stop()
        {
            endTime = 0f;
        }

        private void OnDisable()
        {
            Stop();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        // As Unity: a "One shot audio" object plays the clip and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject gameObject = new GameObject("One shot audio");
            gameObject.transform.position = position;
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(gameObject, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        static AudioListener()
        {
            Engine.OnReset += () => s_Volume = 1f;
        }

        // The master volume; back to 1 on Engine.Reset.
        public static float volume
        {
            get => s_Volume;
            set => s_Volume = value;
        }
    }
}

// Stand-in for Unity's renderers and effects (UnityEngine): SpriteRenderer, TrailRenderer, TextMesh and the legacy
// (Unity 5) ParticleSystem fields. Nothing is drawn or emitted; they keep their values, with Unity's defaults.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Component
    {
        // Seconds a trail point lives; ObjectManager negates it to clear a pooled trail.
        public float time = 5f;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public float startRotation;
        public Color startColor = Color.white;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public bool loop = true;
        public float emissionRate = 10f;

        public void Emit(int count)
        {
        }

        public void Stop()
        {
        }
    }
}

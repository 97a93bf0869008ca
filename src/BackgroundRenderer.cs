/*
 * Fills the background with star sprites placed at random in a square around the origin. A
 * prewarmed batch appears at Start, then one more star is added after each Delay wait for as long
 * as the object runs. Each star gets a random z rotation and a size drawn from Size, and is
 * parented under this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundRenderer : MonoBehaviour
{
    public GameObject Prefab;
    public Vector2 ArenaSize;
    public Range Lifetime;
    public Range Speed;
    public Range Rotation;
    public Range Size;
    public float Delay;

    void Start()
    {
        // The inspector value is overwritten here, so spawns always span -40 to 40 on both axes.
        ArenaSize = Vector2.one * 40;
        // Prewarm count: with Lifetime 10 to 20 (average 15) and Delay 0.5, 15 / 1 rounds to 15
        // stars.
        int NumberOfStars = Mathf.RoundToInt(Lifetime.GetAverage() / (Delay * 2));
        for (int i = 0; i < NumberOfStars; i++)
        {
            CreateElement(true);
        }
        StartCoroutine(GenerateBackground());
    }

    System.Collections.IEnumerator GenerateBackground()
    {
        while (true)
        {
            CreateElement(false);
            yield return Yielders.Get(Delay);
        }
    }

    void CreateElement(bool Prewarm)
    {
        Vector3 SpawnPosition = new Vector3(ArenaSize.x * UnityEngine.Random.Range(-1f, 1f),
            ArenaSize.y * UnityEngine.Random.Range(-1f, 1f), transform.position.z);
        Quaternion Rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f)));
        GameObject Star = Instantiate(Prefab, SpawnPosition, Rotation);
        Star.transform.parent = transform;
        // Later stars start fully transparent with the sprite's RGB kept; prewarmed ones keep the
        // prefab's alpha.
        if (!Prewarm)
        {
            Star.GetComponent<SpriteRenderer>().color = new Color(Star.GetComponent<SpriteRenderer>().color.r, Star.GetComponent<SpriteRenderer>().color.g, Star.GetComponent<SpriteRenderer>().color.b, 0);
        }

        // Prewarmed stars are drawn at three quarters of the sampled size.
        float RandomSize = Prewarm ? Size.GetRandomValue() * 0.75f : Size.GetRandomValue();
        Star.transform.localScale = new Vector3(RandomSize, RandomSize, 1);
    }

    [System.Serializable]
    public class Range
    {
        public float Min;
        public float Max;

        public float GetRandomValue()
        {
            // This is the float overload, so Max itself can be returned.
            return Random.Range(Min, Max);
        }

        public float GetAverage()
        {
            return (Min + Max) / 2;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one pooled edge marker per tracked enemy, pointing at it while it is off screen but within
/// MaxDistance.
/// </summary>
public class EnemyIndicatorSystem : MonoBehaviour
{
    [System.Serializable]
    public class IndicatorSet
    {
        public Transform EnemyTransform;
        public Transform IndicatorTransform;
        public SpriteRenderer IndicatorSprite; // to set its alpha

        public IndicatorSet(Transform _enemyTransform, Transform _indicatorTransform)
        {
            EnemyTransform = _enemyTransform;
            IndicatorTransform = _indicatorTransform;
            IndicatorSprite = _indicatorTransform.gameObject.GetComponent<SpriteRenderer>();
        }
    }

    /// <summary>
    /// Lazily found scene object; returns null if none exists in the scene.
    /// </summary>
    private static EnemyIndicatorSystem _instance;
    public static EnemyIndicatorSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EnemyIndicatorSystem>();
            }

            return _instance;
        }
    }

    public List<IndicatorSet> indicatorSets = new List<IndicatorSet>();

    // The maximum Distance in which enemies will be indicated, and the Scale factors for the indicator
    public float MaxDistance;
    public float ScaleOnMaxDistance;
    public float ScaleOnNearScreen;
    public float ScaleForLargeEnemy;
    public float IndicatorPadding;

    // We need some references to our prefabs, cameras and to store values and positions
    public GameObject IndicatorPrefabSmall;
    public GameObject IndicatorPrefabMedium;
    public GameObject IndicatorPrefabLarge;

    float maxDistanceSqr;
    float halfScreenX;
    float halfScreenY;
    float indicatorBorderX;
    float indicatorBorderY;

    Transform cameraTransform;

    void Awake()
    {
        //Create enemy indicator and add it to pool system
        ObjectManager.instance.AddPool(IndicatorPrefabSmall, 50);
        ObjectManager.instance.AddPool(IndicatorPrefabMedium, 20);
        ObjectManager.instance.AddPool(IndicatorPrefabLarge, 10);
        maxDistanceSqr = MaxDistance * MaxDistance;
        // Stored as the difference between near and far scale so Update can compute far + posScale
        // × difference; Awake must run only once.
        ScaleOnNearScreen = ScaleOnNearScreen - ScaleOnMaxDistance;

        //Distance from point 0,0 to border screen
        cameraTransform = Camera.main.transform;
        halfScreenY = Camera.main.orthographicSize;
        // Half width follows the aspect ratio, e.g. size 10 on 1920×1080 gives about 17.8.
        halfScreenX = halfScreenY * Screen.width / Screen.height;
        indicatorBorderX = halfScreenX - IndicatorPadding;
        indicatorBorderY = halfScreenY - IndicatorPadding;
    }

    //Called on enemy spawn
    public void AttachIndicator(Transform enemyObj)
    {
        // Value bands pick the marker size: up to 5 small, 6 to 14 medium, above that large.
        int enemyValue = EnemyManager.instance.GetEnemyValue(enemyObj.gameObject.GetComponent<Enemy>());
        GameObject indicatorObj;

        //Set enemy indicator based on enemy tier
        if (enemyValue <= 5)
            indicatorObj = IndicatorPrefabSmall;
        else if (enemyValue <= 14)
            indicatorObj = IndicatorPrefabMedium;
        else indicatorObj = IndicatorPrefabLarge;

        // Takes a pooled indicator; the IndicatorSet constructor expects a SpriteRenderer on it.
        IndicatorSet set = new IndicatorSet(enemyObj, ObjectManager.instance.RespawnObject(indicatorObj,
            Vector3.zero, this.transform.rotation).transform);

        //Turn off the alpha of indicator
        set.IndicatorSprite.color = new Color
            (set.IndicatorSprite.color.r, set.IndicatorSprite.color.g, set.IndicatorSprite.color.b, 0);
        indicatorSets.Add(set);
    }

    //Called on enemy disabled
    public void RemoveIndicator(Transform enemyObj)
    {
        // Only the first match is removed, so a transform attached twice keeps one marker.
        for (int i = 0; i < indicatorSets.Count; i++)
        {
            //Match transform object from registered enemy and incoming input
            if (indicatorSets[i].EnemyTransform == enemyObj)
            {
                ObjectManager.instance.RecycleObject(indicatorSets[i].IndicatorTransform.gameObject, null, 0f, false);
                indicatorSets.RemoveAt(i);
                break;
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < indicatorSets.Count; i++)
        {
            //Update the positions of the indicators by finding where the line from the enemy to center of screen
            // intersects the edge of the on screen area
            if (!IsVisibleOnScreen(indicatorSets[i].EnemyTransform))
            {
                // Position is relative to the camera, so clamping happens in screen-centred space.
                Vector2 pos = indicatorSets[i].EnemyTransform.position - Camera.main.transform.position;
                float posScale = 0;
                if (pos.sqrMagnitude < maxDistanceSqr)
                {
                    //Turn indicator form on if still within the border margin
                    //Make the indicator visible if it was transparent
                    if (indicatorSets[i].IndicatorSprite.color.a == 0)
                        indicatorSets[i].IndicatorSprite.color = new Color(indicatorSets[i].IndicatorSprite.color.r,
                            indicatorSets[i].IndicatorSprite.color.g, indicatorSets[i].IndicatorSprite.color.b, 1);

                    // Relating the position/distance of border, to set behind the border based on indicator size 
                    if (Mathf.Abs(pos.x) - indicatorBorderX > (Mathf.Abs(pos.y) - indicatorBorderY) * indicatorBorderX / indicatorBorderY)
                    {
                        // Scaling both axes by the same factor keeps the marker on the line toward
                        // the enemy; e.g. border 15, pos (30, 10) gives (15, 5).
                        posScale = indicatorBorderX / Mathf.Abs(pos.x);
                        pos = new Vector2(pos.x > 0 ? indicatorBorderX : -indicatorBorderX, pos.y * posScale);
                    }
                    else
                    {
                        posScale = indicatorBorderY / Mathf.Abs(pos.y);
                        pos = new Vector2(pos.x * posScale, pos.y > 0 ? indicatorBorderY : -indicatorBorderY);
                    }
                    //Update the indicator position
                    indicatorSets[i].IndicatorTransform.position = new Vector3(pos.x + Camera.main.transform.position.x,
                        pos.y + Camera.main.transform.position.y, 0);
                    //Update the indicator rotation to match with enemy position
                    indicatorSets[i].IndicatorTransform.rotation =
                        Quaternion.Euler(new Vector3(0, 0, (Mathf.Atan2(indicatorSets[i].EnemyTransform.position.y - indicatorSets[i].IndicatorTransform.position.y,
                        indicatorSets[i].EnemyTransform.position.x - indicatorSets[i].IndicatorTransform.position.x) * Mathf.Rad2Deg) - 90));
                    //Update the indicator scale based on distance from screen center
                    indicatorSets[i].IndicatorTransform.localScale = Vector3.one * (ScaleOnMaxDistance + posScale*ScaleOnNearScreen);
                    // Skips the hide step below for markers that were just placed.
                    continue;
                }
            }
            //Turn off the indicator alpha if enemy is on screen or too far away
            if (indicatorSets[i].IndicatorSprite.color.a != 0)
                indicatorSets[i].IndicatorSprite.color = new Color(indicatorSets[i].IndicatorSprite.color.r,
                    indicatorSets[i].IndicatorSprite.color.g, indicatorSets[i].IndicatorSprite.color.b, 0);
        }
    }

    //Called on update, check visibility possition of enemy in border to draw indicator
    bool IsVisibleOnScreen(Transform target)
    {
        // Uses the full screen half-extents, not the padded border, so enemies inside the padding
        // count as visible.
        if (target.position.x > cameraTransform.position.x + halfScreenX ||
            target.position.x < cameraTransform.position.x - halfScreenX ||
            target.position.y > cameraTransform.position.y + halfScreenY ||
            target.position.y < cameraTransform.position.y - halfScreenY)
            return false;

        return true;
    }
}

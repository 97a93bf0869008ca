/*
 * Fires bullet patterns from this object's position. Each PatternSetting describes one burst, and
 * FirePattern runs it as a coroutine that spawns bullets through ObjectManager, steps the angle
 * after each shot and waits Interval seconds between shots.
 */
using System.Collections;
using UnityEngine;

public class BulletPoint : MonoBehaviour {

    [System.Serializable]
    public class PatternSetting {
        public GameObject Bullet;
        public int Shots;
        public float Interval;
        public Transform RotationTarget;
        public float OffsetAngle;
        public float SpreadAngle;
        public float DeltaAngle;

        [ReadOnly]
        public int ShotsReserve;
        [ReadOnly]
        public float CurrentAngle;
    }

    public PatternSetting[] PatternSettings;

    public void FirePattern(int Index) {
        StartCoroutine("StartPattern", Index);
    }

    /// <summary>
    /// Each shot's angle is the target's z plus CurrentAngle plus random spread; with OffsetAngle
    /// -10, DeltaAngle 10 and Shots 3, bullets leave at -10, 0 and 10 degrees, each jittered by up
    /// to SpreadAngle either way.
    /// </summary>
    public IEnumerator StartPattern(int Index) {
        PatternSettings[Index].ShotsReserve = PatternSettings[Index].Shots;
        PatternSettings[Index].CurrentAngle = PatternSettings[Index].OffsetAngle;

        while(PatternSettings[Index].ShotsReserve > 0) {
            ObjectManager.instance.RespawnObject(PatternSettings[Index].Bullet, transform.position, Quaternion.Euler(new Vector3(0, 0, PatternSettings[Index].RotationTarget.eulerAngles.z + PatternSettings[Index].CurrentAngle + Random.Range(-PatternSettings[Index].SpreadAngle, PatternSettings[Index].SpreadAngle))));
            PatternSettings[Index].CurrentAngle += PatternSettings[Index].DeltaAngle;
            PatternSettings[Index].ShotsReserve--;
            // An Interval of zero fires every shot in the same frame.
            if(PatternSettings[Index].Interval == 0) continue;
            yield return Yielders.Get(PatternSettings[Index].Interval);
        }
        PatternSettings[Index].CurrentAngle = 0;
    }
}

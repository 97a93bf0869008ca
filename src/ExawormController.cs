using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Head of the Exaworm boss, on the same object as the head's Enemy (whose wormComp points here).
/// Spawns the body segments from the pool and drags them along behind the head. Unless
/// IndividualDamage is set, the head's health is the pool of the whole body: a hit on any part
/// goes to it, and when it runs out every segment goes down with the head.
/// </summary>
public class ExawormController : MonoBehaviour
{
    public bool IndividualDamage; //Every segment takes its own damage instead of the shared health
    public Enemy SegmentPrefab; //Body segment, a child enemy recycled through ObjectManager
    public int SegmentCount = 8;
    public float SegmentSpacing = 1f; //Distance kept between two neighbouring parts

    EnemyHealth HeadHealth;
    EnemyTint HeadTint;
    List<Enemy> Segments = new List<Enemy>();
    bool Collapsed;

    void Awake()
    {
        HeadHealth = GetComponent<EnemyHealth>();
        HeadTint = GetComponent<EnemyTint>();
    }

    //Segments respawn with the head, in a line behind it
    void OnEnable()
    {
        Collapsed = false;
        Segments.Clear();
        Transform Leader = transform;
        for (int i = 0; i < SegmentCount; i++)
        {
            GameObject Segment = ObjectManager.instance.RespawnObject(SegmentPrefab.gameObject, Leader.position - Leader.up * SegmentSpacing, Leader.rotation);
            Enemy SegmentEnemy = Segment.GetComponent<Enemy>();
            SegmentEnemy.wormComp = this;
            Segments.Add(SegmentEnemy);
            Leader = Segment.transform;
        }
    }

    /// <summary>
    /// Called by Enemy.Damage for a hit on any part. The whole body flashes.
    /// </summary>
    public void DistributeDamage(int Damage)
    {
        if (HeadHealth.CurrentHealth <= 0)
        {
            return;
        }

        HeadHealth.HealthOnDamaged(Damage);

        if (HeadTint)
        {
            HeadTint.TintOnDamaged();
        }
        for (int i = 0; i < Segments.Count; i++)
        {
            if (IsAttached(Segments[i]))
            {
                Segments[i].GetComponent<EnemyTint>().TintOnDamaged();
            }
        }

        if (HeadHealth.CurrentHealth <= 0)
        {
            Collapse();
        }
    }

    void Update()
    {
        // A head destroyed by its own damage takes the body with it as well
        if (!Collapsed && HeadHealth.CurrentHealth <= 0)
        {
            Collapse();
        }
    }

    //The head can be recycled before the next Update when its destroy sequence is short
    void OnDisable()
    {
        if (!Collapsed && HeadHealth.CurrentHealth <= 0)
        {
            Collapse();
        }
    }

    //Each segment follows the part before it, keeping SegmentSpacing
    void LateUpdate()
    {
        Transform Leader = transform;
        for (int i = 0; i < Segments.Count; i++)
        {
            if (!IsAttached(Segments[i]))
            {
                continue;
            }

            Transform Segment = Segments[i].transform;
            Vector3 Delta = Leader.position - Segment.position;
            if (Delta.magnitude > SegmentSpacing)
            {
                Segment.position = Leader.position - Delta.normalized * SegmentSpacing;
            }
            if (Delta.sqrMagnitude > 0)
            {
                Segment.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(Delta.y, Delta.x) * Mathf.Rad2Deg - 90);
            }
            Leader = Segment;
        }
    }

    //Every segment still alive starts its own destroy sequence, then is recycled by Enemy
    void Collapse()
    {
        Collapsed = true;
        for (int i = 0; i < Segments.Count; i++)
        {
            EnemyHealth SegmentHealth = Segments[i].GetComponent<EnemyHealth>();
            if (IsAttached(Segments[i]) && SegmentHealth.CurrentHealth > 0)
            {
                SegmentHealth.HealthOnDamaged(SegmentHealth.CurrentHealth);
            }
        }
    }

    //A recycled segment may already belong to another worm
    bool IsAttached(Enemy Segment)
    {
        return Segment.gameObject.activeSelf && Segment.wormComp == this;
    }
}

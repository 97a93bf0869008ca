/*
 * Fires a ship's special ability by spawning pooled prefabs at sets of transforms, then locks the
 * ability behind a timed cooldown. Awake sizes one pool per spawn set. UseAbility works only when
 * the cooldown is full and the player object is active. It then starts the cooldown, spawns the
 * sets one after another with SpawnDelay between them, and plays the optional clip in reverse.
 * OnEnable resumes an unfinished cooldown, because Unity stops an object's coroutines when it is
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipActiveAbility : MonoBehaviour
{
    [System.Serializable]
    public class SpawnSet
    {
        public GameObject Prefab;
        public Transform[] SpawnPositions;
    }
    public SpawnSet[] AbilitySpawns;
    public float SpawnDelay;
    public float Cooldown;
    public bool RotateToWeapon;
    public string AnimName;

    private Animation AnimComp;

    private float currentCooldown;
    /// <summary>
    /// Starts at 1 so the ability is usable at once. UseAbility requires exactly 1, which is why
    /// CooldownCoroutine assigns 1 at the end instead of relying on the division.
    /// </summary>
    public float CooldownProgress = 1;

    void Awake()
    {
        AnimComp = GetComponent<Animation>();
        for(int i = 0; i < AbilitySpawns.Length; i++)
        {
            // The pool size equals the set's position count, so a whole set can be spawned in one
            // frame.
            ObjectManager.instance.AddPool(AbilitySpawns[i].Prefab, AbilitySpawns[i].SpawnPositions.Length);
        }
    }

    private void OnEnable()
    {
        if(CooldownProgress < 1)
        {
            StartCoroutine(CooldownCoroutine());
        }
    }

    void StartCooldown()
    {
        CooldownProgress = 0;

        // Stop Anim
        if(AnimComp)
        {
            AnimComp.Stop(AnimName);
        }

        currentCooldown = 0;
        StartCoroutine(CooldownCoroutine());
    }

    IEnumerator CooldownCoroutine()
    {
        while(currentCooldown < Cooldown)
        {
            if(AnimComp)
            {
                // Forward playback starts once the remaining cooldown is no longer than the clip.
                // For example, Cooldown 10 with a 2-second clip starts it at 8 seconds, so it ends
                // about when the ability is ready. The isPlaying check stops it restarting every
                // frame.
                if (!AnimComp.isPlaying && currentCooldown >= Cooldown - AnimComp[AnimName].length)
                {
                    AnimComp[AnimName].speed = 1;
                    AnimComp.Play(AnimName);
                }
            }

            currentCooldown += Time.deltaTime;
            CooldownProgress = currentCooldown / Cooldown;
            yield return null;
        }

        CooldownProgress = 1;
    }

    public void UseAbility()
    {
        if(CooldownProgress == 1)
        {
            if(!WaveManager.instance.Player.activeSelf)
            {
                return;
            }

            StartCooldown();
            StartCoroutine(SpawnAbilityObjects());

            if(AnimComp)
            {
                // Right after use, the clip runs at speed -1. The cooldown later plays it forward
                // at speed 1.
                AnimComp[AnimName].speed = -1;
                AnimComp[AnimName].time = 0;
                AnimComp.Play(AnimName);
            }
        }
    }

    IEnumerator SpawnAbilityObjects()
    {
        for(int i = 0; i < AbilitySpawns.Length; i++)
        {
            for(int j = 0; j < AbilitySpawns[i].SpawnPositions.Length; j++)
            {
                ObjectManager.instance.RespawnObject(AbilitySpawns[i].Prefab, 
                    AbilitySpawns[i].SpawnPositions[j].position,
                    AbilitySpawns[i].SpawnPositions[j].rotation);
            }

            // Every position in a set spawns in the same frame, and the delay follows each set,
            // including the last.
            yield return Yielders.Get(SpawnDelay);
        }
    }
}

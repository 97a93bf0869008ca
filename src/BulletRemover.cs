/*
 * While its removal window is open, destroys the opposing side's projectiles that enter this
 * trigger; a coroutine started on each enable opens and closes that window.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Removes all bullets on start or after a delay. Use on bomb particle for example.
/// </summary>
public class BulletRemover : MonoBehaviour {
    public float Delay = -1;
    public bool InstantRemove;
    public bool OwnedByPlayer;
    public bool IsActiveRemoving;

    void OnEnable() {
        StartCoroutine(RemoverCoroutine());
    }

    IEnumerator RemoverCoroutine() {
        // Non-instant mode removes from enable onward and stops after Delay seconds; a negative
        // Delay keeps it on for good.
        if(!InstantRemove) {
            IsActiveRemoving = true;
            if(Delay >= 0) {
                yield return Yielders.Get(Delay);
                IsActiveRemoving = false;
            }
        }
        else {
            if(Delay >= 0) {
                yield return Yielders.Get(Delay);
            }
            // Instant mode opens the window for one frame only, after the optional Delay.
            IsActiveRemoving = true;
            yield return null;
            IsActiveRemoving = false;
        }
    }

    void OnTriggerEnter2D(Collider2D CollidedObject) {
        if(IsActiveRemoving) {
            if(CollidedObject.CompareTag(OwnedByPlayer ? "EnemyProjectile" : "PlayerProjectile")) {
                CollidedObject.GetComponent<Projectile>().DestroyProjectile(true);
            }
        }
    }
}

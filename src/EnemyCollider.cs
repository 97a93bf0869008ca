using UnityEngine;

/// <summary>
/// Handles contact damage to the player and border hits for an enemy.
/// </summary>
public class EnemyCollider : MonoBehaviour
{
    public bool SelfDamage; //If this Enemy has self damage because collision
    public bool ColliderDisabled;
    public int TouchDamage = 20; //This is touch damage for enemy
    Enemy MainComponent;
    int DefaultTouchDamage;

    public void Init(Enemy Main)
    {
        MainComponent = Main;
        // Captures the inspector value so SetDefaultTouchDamage can undo ChangeTouchDamage
        // changes.
        DefaultTouchDamage = TouchDamage;
    }

    public void OnRespawn()
    {
        if (ColliderDisabled)
            SetActiveColliders(false);
        else
            SetActiveColliders(true);
    }

    //We use OnEnter2D cuz they need to be moving
    private void OnTriggerEnter2D(Collider2D CollidedObject)
    {
        // TouchDamage of zero or less turns contact damage off entirely, including self damage.
        if (CollidedObject.tag == "Player" && TouchDamage > 0)
        {
            CollidedObject.GetComponent<PlayerShip>().DamagePlayer(TouchDamage);
            //If this enemy has selfdamage because collision
            if (SelfDamage)
            {
                // With SelfDamage the enemy takes the same amount it dealt, e.g. a ram for 20
                // costs it 20 health.
                MainComponent.Damage(TouchDamage, false, false);
            }
        }

        if(CollidedObject.tag == "Border")
        {
            MainComponent.EnemyHitBorder();
        }
    }

    public void SetActiveColliders(bool Active)
    {
        // Only the first Collider2D found in the hierarchy is toggled; additional colliders stay
        // as they are.
        Collider2D Col = GetComponentInChildren<Collider2D>();
        Col.enabled = Active;
    }

    public float GetRealColliderSize()
    {
        CircleCollider2D Col = GetComponentInChildren<CircleCollider2D>();
        // Uses the larger axis scale so the radius covers non-uniform scaling.
        float max = ((Col.transform.localScale.x > Col.transform.localScale.y) ? Col.transform.localScale.x : Col.transform.localScale.y);
        // Parent scale is applied only when the collider sits on a child, e.g. radius 0.5, child
        // scale 2, parent scale 3 gives 3.
        float maxparent = (Col.transform != transform) ? ((transform.localScale.x > transform.localScale.y) ? transform.localScale.x : transform.localScale.y) : 1;
        return Col.radius * (max * maxparent);
    }

    //Called when trigger in another script
    public void SetDefaultTouchDamage()
    {
        TouchDamage = DefaultTouchDamage;
    }
}

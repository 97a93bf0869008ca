/*
 * Acts as the hub of an enemy object, finding its optional sibling components (health, collider,
 * movement, actions, tint, phase, power-up, destroyed) and passing itself to their Init. It resets
 * them through OnRespawn each time the object is enabled, and other code drives the enemy through
 * its forwarding methods. It keeps the enemy's registration in EnemyManager's damageable list in
 * step with IsDamageable, scales coroutine waits through ThinkSpeed, and ends each life through
 * PreDestroy followed by PreDestroyFinish. That last step recycles the object, destroys it, or
 * hands off to the phase component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Child enemies give no score and are not removed from the active-enemy list, and unless they
    /// have a worm controller they are destroyed instead of recycled.
    /// </summary>
    public bool IsChildEnemy = false;
    private EnemyHealth HealthComponent;
    private EnemyCollider ColliderComponent;
    private EnemyMovement MovementComponent;
    private EnemyActions ActionsComponent;
    private EnemyTint TintComponent;
    private EnemyPhase PhaseComponent;
    private EnemyPowerUp PowerUpComponent;
    private EnemyDestroyed DestroyedComponent;
    public ExawormController wormComp;

    [System.NonSerialized]
    public bool IsDamageable = true;
    [HideInInspector]
    public int EnemyIndex = -1;
    [System.NonSerialized]
    public float SplashRatio = 1;

    /// <summary>
    /// Seconds left before ThinkSpeed resets to 1 in Update.
    /// </summary>
    private float ThinkAlterDuration = 0f;
    [System.NonSerialized]
    public float ThinkSpeed = 1f;

    private bool defaultDamageable;

    public float shieldRot = 0;

    /// <summary>
    /// Waits a duration scaled by ThinkSpeed, e.g. 2 s at ThinkSpeed 0.5 takes about 4 s; while
    /// ThinkSpeed is 0 the wait does not advance.
    /// </summary>
    public IEnumerator ThinkWait(float Duration)
    {
        while (Duration > 0f)
        {
            Duration -= Time.deltaTime * ThinkSpeed;
            yield return null;
        }
    }

    // Use this for initialization
    void Awake()
    {
		// Every component is optional; each Init call below is guarded so enemies built from a
		// subset of components still work.
		HealthComponent = GetComponent<EnemyHealth>();
		ColliderComponent = GetComponent<EnemyCollider>();
		MovementComponent = GetComponent<EnemyMovement>();
		ActionsComponent = GetComponent<EnemyActions>();
		TintComponent = GetComponent<EnemyTint>();
        PhaseComponent = GetComponent<EnemyPhase>();
        PowerUpComponent = GetComponent<EnemyPowerUp>();
        DestroyedComponent = GetComponent<EnemyDestroyed>();

		//Initialize
		if (HealthComponent) { HealthComponent.Init(this); }
        if (ColliderComponent) { ColliderComponent.Init(this); }
        if (TintComponent) { TintComponent.Init(this); }
        if (HealthComponent) { HealthComponent.Init(this); }
        if (DestroyedComponent) { DestroyedComponent.Init(this); }
        if (ActionsComponent) { ActionsComponent.Init(this); }
        if (MovementComponent) { MovementComponent.Init(this); }
        if (PhaseComponent) { PhaseInit(); }

        // Captures the inspector value so PreDestroyFinish can restore it after phases or
        // destruction have changed IsDamageable.
        defaultDamageable = IsDamageable;
        
	}

    /// <summary>
    /// Runs on each enable, including reuse from the object pool, restoring the initial tint and
    /// letting each component reset its state.
    /// </summary>
    void OnEnable()
    {
        if (TintComponent)
        {
            TintComponent.SetDefaultColors(TintComponent.InitialColors);
        }

        if (HealthComponent) { HealthComponent.OnRespawn(); }
        if (ColliderComponent) { ColliderComponent.OnRespawn(); }
        if (TintComponent) { TintComponent.OnRespawn(); }
        if (HealthComponent) { HealthComponent.OnRespawn(); }
        if (MovementComponent) { MovementComponent.OnRespawn(); }

        // Registers with EnemyManager only when damageable, so enemies that start invulnerable are
        // not targeted until EnableColliders or PhaseStartWithHealth.
        if(IsDamageable)
        {
            EnemyManager.instance.AddDamageableObject(gameObject);
        }
    }

    public void PhaseInit()
    {
        if (PhaseComponent)
        {
            PhaseComponent.Init(this);
        }
    }
	
    public void MovementUpdate()
    {
        // Moves while speed is positive and the enemy is alive or has no health component;
        // otherwise, if a health component exists, it runs the pre-destroy movement instead. A
        // health-less enemy with zero speed does nothing.
        if (MovementComponent.ActiveState.MovementSpeed > 0f && (HealthComponent == false || HealthComponent.CurrentHealth > 0))
        {
            MovementComponent.MovementToMovePoint();
        }
        else if(HealthComponent)
        {
             MovementComponent.MovementPreDestroy();
        }
    }

    public void RotationUpdate()
    {
        // Any rotation mode not listed here leaves the rotation untouched.
        switch (MovementComponent.ActiveState.BodyRotateMode)
        {
            case EnemyMovement.RotationMode.TowardsTarget:
                MovementComponent.RotationTowardsTarget();
                break;
            case EnemyMovement.RotationMode.OneDirection:
                MovementComponent.RotationOneDirection();
                break;
            case EnemyMovement.RotationMode.Velocity:
                MovementComponent.RotationToVelocity();
                break;
        }
    }

    void Update()
    {
        // Counts down the slow or speed-up window; when it expires, ThinkSpeed and the animation
        // speed return to 1.
        if (ThinkAlterDuration > 0f)
        {
            ThinkAlterDuration -= Time.deltaTime;
        }
        else if (ThinkSpeed != 1f)
        {
            ThinkSpeed = 1;
            if (ActionsComponent)
            {
                ActionsComponent.SetAnimationSpeed(ThinkSpeed);
            }
        }
    }

    /// <summary>
    /// Splash scaling is applied first, the tint reacts to every hit, and each registered lifesteal
    /// fires once per hit at this position.
    /// </summary>
    public void Damage(int Damage, bool IsSplash = false, bool pureDmg = false)
    {
        if (IsSplash && SplashRatio < 1)
        {
            Damage = Mathf.RoundToInt(Damage * SplashRatio);
        }
        TintComponent.TintOnDamaged();
        // Worm segments pass damage to the worm controller for distribution unless the damage is
        // pure or the worm takes individual damage, in which case this enemy's own health is hit.
        if (wormComp && !pureDmg && !wormComp.IndividualDamage)
        {
            wormComp.DistributeDamage(Damage);
            for (int i = 0; i < PowerUpManager.instance.Lifesteals.Count; ++i)
            {
                PowerUpManager.instance.Lifesteals[i].Lifesteal(transform.position);
            }
        }
        else
        {
            HealthComponent.HealthOnDamaged(Damage);
            if (PowerUpManager.instance)
            {
                for (int i = 0; i < PowerUpManager.instance.Lifesteals.Count; ++i)
                {
                    PowerUpManager.instance.Lifesteals[i].Lifesteal(transform.position);
                }
            }
        }
    }

    public void ChangeState(string StateName)
    {
        // A null or empty name selects state 0.
        MovementComponent.ChangeToState(string.IsNullOrEmpty(StateName) ? 0 : MovementComponent.GetStateIndexFromString(StateName));

        // The running actions are stopped and touch damage and colour updates are reset before the
        // new state's actions start, so nothing from the old state carries over.
        if (ActionsComponent)
        {
            ActionsComponent.StopActions();
        }

        if (ColliderComponent)
        {
            ColliderComponent.SetDefaultTouchDamage();
        }

        if (TintComponent)
        {
            DisableColorUpdate(false);
        }

        if (ActionsComponent && MovementComponent.ActiveState.ActiveActions.Length > 0)
        {
            ActionsComponent.StartActions(MovementComponent.ActiveState.ActiveActions);
        }
    }

    public void AlterThinkSpeed(float Magnitude, float Duration)
    {
        // Applies only when the magnitude differs from the current ThinkSpeed.
        if (ThinkSpeed > Magnitude || Magnitude > ThinkSpeed)
        {
            ThinkSpeed = Magnitude;

            if (ActionsComponent)
            {
                ActionsComponent.SetAnimationSpeed(ThinkSpeed);
            }

            // The duration is only ever extended, e.g. 2 s remaining with a new 1 s request stays
            // at 2 s.
            if (ThinkAlterDuration < Duration)
            {
                ThinkAlterDuration = Duration;
            }
        }
    }

    public void StartActions(int[] Indexes)
    {
        ActionsComponent.StartActions(Indexes);
    }

    public void ChangeTouchDamage(int Value)
    {
        ColliderComponent.TouchDamage = Value;
    }

    public void DisableColorUpdate(bool Disable)
    {
        TintComponent.DisableColorUpdate = Disable;
    }
    
    /// <summary>
    /// Returns 0 when there is no collider component.
    /// </summary>
    public float GetColliderSize()
    {
        if (ColliderComponent)
        {
            return ColliderComponent.GetRealColliderSize();
        }
        return 0;
    }

    public void SetDefaultColor(Color Val)
    {
        TintComponent.SetDefaultColors(Val);
    }

    public void SetTemporaryDefaultColor(Color color, float Duration)
    {
        TintComponent.SetTemporaryDefaultColor(color, Duration);
    }

    public void EnemyHitBorder()
    {
        // Only power-up enemies are removed and recycled when they hit the border; any other enemy
        // ignores the call.
        if (PowerUpComponent)
        {
            EnemyManager.instance.ActiveCaches.Remove(gameObject);
            EnemyManager.instance.RemoveDamageableObject(gameObject);
            ObjectManager.instance.RecycleObject(gameObject, null, 0f, false);
        }
    }

    public void Heal(int Value)
    {
        HealthComponent.CurrentHealth += Value;

        // Health is clamped to the maximum, e.g. 90 of 100 healed by 20 becomes 100.
        if (HealthComponent.CurrentHealth > HealthComponent.MaximumHealth)
        {
            HealthComponent.CurrentHealth = HealthComponent.MaximumHealth;
        }

        TintComponent.TintOnHealed();
    }

    /// <summary>
    /// Starting a health phase resets both maximum and current health and makes the enemy hittable
    /// and registered again.
    /// </summary>
    public void PhaseStartWithHealth(int PhaseHealth)
    {
        HealthComponent.MaximumHealth = PhaseHealth;
        HealthComponent.CurrentHealth = PhaseHealth;

        ColliderComponent.SetActiveColliders(true);
        IsDamageable = true;
        EnemyManager.instance.AddDamageableObject(gameObject);
    }

    /// <summary>
    /// While a phase is fought through other enemies, this body is made unhittable and removed from
    /// the damageable list.
    /// </summary>
    public void PhaseStartWithEnemies()
    {
        ColliderComponent.SetActiveColliders(false);
        IsDamageable = false;
        EnemyManager.instance.RemoveDamageableObject(gameObject);
    }

    public void EnableColliders()
    {
        ColliderComponent.SetActiveColliders(true);
        IsDamageable = true;
         EnemyManager.instance.AddDamageableObject(gameObject);
    }

    /// <summary>
    /// Disables hitting and deregistration first, so nothing can damage the enemy during its
    /// destroy effects.
    /// </summary>
    public void PreDestroy()
    {
        if (ColliderComponent)
        {
            ColliderComponent.SetActiveColliders(false);
            IsDamageable = false;
        }
       
            EnemyManager.instance.RemoveDamageableObject(gameObject);

         DestroyedComponent.DestroyedOnPreDestroy();
         TintComponent.TintOnPreDestroy();

        if(ActionsComponent)
        {
            ActionsComponent.StopActions();
        }
       
    }

    public void PreDestroyFinish()
    {
        if (ColliderComponent)
        {
            ColliderComponent.SetActiveColliders(true);
        }
        // Colliders and IsDamageable are restored here so a recycled enemy comes back in its
        // configured state.
        IsDamageable = defaultDamageable;

        if (TintComponent)
        {
            TintComponent.DisableColorUpdate = false;
        }

        // Without a phase component the enemy is finished off here; with one, the phase component
        // decides what follows.
        if (PhaseComponent == false)
        {
            if (PowerUpComponent)
            {
                PowerUpComponent.PowerUpOnEnemyDestroyed();
                EnemyManager.instance.ActiveCaches.Remove(gameObject);
            }
            else
            {
                if (!IsChildEnemy)
                {
                    EnemyManager.instance.RemoveActiveEnemy(gameObject);
                    // Score is the enemy value scaled by ToScoreRatio and rounded, e.g. ratio 1.2
                    // and value 7 give 8.4, which rounds to 8.
                    ScoreManager.instance.AddScore(Mathf.RoundToInt(ScoreManager.instance.ToScoreRatio * EnemyManager.instance.GetEnemyValue(this)), true);
                }
            }
            // Non-child enemies and worm parts return to the pool with their trails; other
            // children are destroyed outright.
            if (!IsChildEnemy || wormComp != null)
                ObjectManager.instance.RecycleObject(gameObject, DestroyedComponent ? DestroyedComponent.Trails : null, 5f, false);
            else
                Destroy(gameObject);
        }
        else
        {
            PhaseComponent.PhaseOnPreDestroyFinish();
        }
    }
}

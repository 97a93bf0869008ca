/*
 * Moves a fired projectile through a list of timed movement phases, deals damage on trigger hits,
 * and hands itself back to ObjectManager when it leaves the play area, runs out of phases or times
 * out. Awake caches the starting damage, penetration and scale, and OnEnable restores them before
 * starting StartSequence. StartSequence makes each MoveSequence in turn the active phase and
 * starts helper coroutines that write currentTurnAngle and moveTarget. Update reads those shared
 * fields every frame to steer the Rigidbody2D. Player projectiles hit Enemy-tagged colliders and
 * the others hit Player-tagged ones; each hit either spends one PenetrateQuota or ends the
 * projectile.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    /// <summary>
    /// One movement phase; every accessor below returns a fresh uniform random value between its
    /// Min and Max fields, so two calls in the same phase can differ.
    /// </summary>
    [System.Serializable]
    public class MoveSequence
    {
        public bool	    FollowTarget,
                        AimToCrosshair;

        public string	AnimName;
        public float    AnimSpeed;
		public float    MaxSpeedMin,
						MaxSpeedMax,

						TurnAngleMin,
						TurnAngleMax,
						TurnAngleChangeTimeMin,
						TurnAngleChangeTimeMax,

						AccelerationMin,
						AccelerationMax,
						TurnAccelerationMin,
						TurnAccelerationMax,

						ChangeTimeMin,
						ChangeTimeMax;
		/// <summary>
		/// moveTargetRadius is the random spread added around a homing target, moveTargetUpdateTime
		/// is the seconds between target updates, and moveTargetTriggerRadius is passed as the
		/// range of the nearest-enemy search.
		/// </summary>
		public float    moveTargetRadius,
                        moveTargetUpdateTime = 0.5f,
                        moveTargetTriggerRadius = Mathf.Infinity;

        public float MaxSpeed()
        {
            return Random.Range(MaxSpeedMin, MaxSpeedMax);
        }

        public float TurnAngle()
        {
            return Random.Range(TurnAngleMin, TurnAngleMax);
        }

        public float TurnAngleChangeTime()
        {
            return Random.Range(TurnAngleChangeTimeMin, TurnAngleChangeTimeMax);
        }

        public float Acceleration()
        {
            return Random.Range(AccelerationMin, AccelerationMax);
        }

        public float TurnAcceleration()
        {
            return Random.Range(TurnAccelerationMin, TurnAccelerationMax);
        }

        public float ChangeTime()
        {
            return Random.Range(ChangeTimeMin, ChangeTimeMax);
        }
    }

    public AudioClip	SoundOnFired;
	public float        SoundVolume;

	public int      Damage,
					PenetrateQuota;
    public float    PenetrateDamageRatio,

					SelfDestructTimeMin,
					SelfDestructTimeMax;

	/// <summary>
	/// Returns a new random value on every read.
	/// </summary>
	public float    SelfDestructTime
					{
						get { return Random.Range(SelfDestructTimeMin, SelfDestructTimeMax); }
					}

	public GameObject[]		ParticleSystemTrails;
	public GameObject		Muzzleflash;
	public GameObject[]		CollisionSpawns,
							SelfDestructSpawns;

	public Color    CollisionEffectColor,
                    SelfDestructEffectColor;
    public bool	    PlayerProjectile = true,
					UseDefaultAngle = true,
                    EnemyMissle;
	/// <summary>
	/// Added to the velocity angle while homing; -90 turns an angle measured from the x axis into a
	/// rotation for a projectile that moves along transform.up.
	/// </summary>
	public float	AngleOffset = -90;
    public MoveSequence[]	MoveSequences;

	private MoveSequence    activeSequence;
	private Vector3			moveTarget;

	private float	currentTurnAngle;

	private Rigidbody2D		rigidBody;
    private int				defaultDamage,
                            defaultPenetrateQuota;
    private Vector2			moveDirection;
    private Vector3			defaultScale;
    private AudioSource		audioComp;
    private Animation		animComp;
    private Crosshair		crosshairComp;
    private Coroutine		turnAngleRoutine,
                            followTargetRoutine;

	/// <summary>
	/// The starting Damage and PenetrateQuota are cached here because hits lower them and OnEnable
	/// needs the originals to restore.
	/// </summary>
	private void Awake()
	{
		rigidBody = GetComponent<Rigidbody2D>();
        crosshairComp = GameManager.instance.Crosshair;

		audioComp = GetComponent<AudioSource>();
        if (audioComp != null && SoundOnFired != null)
        {
            audioComp.clip = SoundOnFired;
            audioComp.volume = SoundVolume;    
        }

        animComp = GetComponent<Animation>();
        defaultScale = transform.localScale;
		defaultPenetrateQuota = PenetrateQuota;
		defaultDamage = Damage;
	}

	/// <summary>
	/// Resets everything an earlier activation could have changed, so a reused object starts with
	/// full damage, penetration, default scale and no target.
	/// </summary>
	private void OnEnable()
	{
		PenetrateQuota = defaultPenetrateQuota;
        Damage = defaultDamage;

        transform.localScale = defaultScale;
        turnAngleRoutine = null;
        followTargetRoutine = null;
        moveTarget = Vector3.zero;
        StartCoroutine(StartSequence());

        if (Muzzleflash != null)
        {
            // The muzzle flash gets the projectile's rotation, plus 30 degrees on z when
            // UseDefaultAngle is set.
            GameObject muzzle = ObjectManager.instance.RespawnObject(Muzzleflash, transform.position, Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, UseDefaultAngle ? 30 : 0)));
            ColorOverrider col = muzzle.GetComponent<ColorOverrider>();
            if (col != null)
            {
                col.OverrideColor(CollisionEffectColor);
            }
        }

        if (!PlayerProjectile)
        {
            // Enemy projectiles appear at five times their size and ease back to the cached scale
            // over 0.5 seconds.
            transform.localScale *= 5;
            transform.DOScaleX(defaultScale.x, 0.5f).SetEase(Ease.OutQuad);
            transform.DOScaleY(defaultScale.y, 0.5f).SetEase(Ease.OutQuad);
        }
        if (audioComp != null && SoundOnFired != null)
        {
            // The fire sound plays only when AudioManager grants the request.
            if (AudioManager.instance.PlayClipRequest(SoundOnFired))
            {
                audioComp.Play();
            }
        }

        if (SelfDestructTime > 0)
        {
            StartCoroutine(SelfDestructTimer());
        }
    }

	private void Update()
	{
		//Off Bounds
		if (transform.position.x > 55 || transform.position.x < -55 || transform.position.y > 55 || transform.position.y < -55)
		{
			// Leaving the square from -55 to 55 on either axis recycles the projectile; the rest
			// of Update still runs for this frame.
			DestroyProjectile();
		}

        //Projectile Movement
        if (!activeSequence.FollowTarget || moveTarget == Vector3.zero)
        {
            // Free flight, used when the phase does not home or no target is set yet (Vector3.zero
            // means none). currentTurnAngle is degrees per second; at 90 and a 0.02 s frame the
            // body turns 1.8 degrees.
            if (currentTurnAngle != 0)
            {
                rigidBody.rotation = transform.eulerAngles.z + currentTurnAngle * Time.deltaTime;
                moveDirection = transform.up;
            }
            else if (activeSequence.AimToCrosshair)
            {
                // Turns gradually toward the crosshair, faster for a larger TurnAcceleration.
                rigidBody.rotation = Mathf.LerpAngle(transform.eulerAngles.z, GetAngleToCrosshair(), Time.deltaTime * activeSequence.TurnAcceleration());
                moveDirection = transform.up;
            }
            // Velocity eases toward the target speed along moveDirection instead of jumping to it.
            rigidBody.velocity = Vector2.Lerp(rigidBody.velocity, activeSequence.MaxSpeedMin * moveDirection, Time.deltaTime * activeSequence.Acceleration());
        }
        else
        {
            // Homing: the direction eases toward the target each frame and is normalized, so only
            // its heading matters.
            moveDirection = Vector2.Lerp(moveDirection, moveTarget - transform.position, Time.deltaTime * activeSequence.TurnAcceleration()).normalized;
            rigidBody.velocity = Vector2.Lerp(rigidBody.velocity, activeSequence.MaxSpeed() * moveDirection, Time.deltaTime * activeSequence.Acceleration());
            // The body faces its velocity; with velocity (0, 5) Atan2 gives 90 degrees, and the
            // default offset of -90 brings it to 0.
            rigidBody.rotation = Mathf.Atan2(rigidBody.velocity.y, rigidBody.velocity.x) * Mathf.Rad2Deg + AngleOffset;
        }
    }

    public float GetAngleToCrosshair()
    {
        Vector2 dir = crosshairComp.transform.position - transform.position;
        // Subtracting 90 matches the projectile's forward axis; a crosshair straight to the right
        // gives 0 - 90 = -90.
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
    }

    /// <summary>
    /// Runs each MoveSequence in order, waiting a random ChangeTime between phases.
    /// </summary>
    public IEnumerator StartSequence()
    {
        for (int i = 0; i < MoveSequences.Length; i++)
        {
            // Routines from the previous phase are stopped first, so they cannot overwrite the new
            // phase's turn angle or target.
            if (turnAngleRoutine != null)
            {
                StopCoroutine(turnAngleRoutine);
                turnAngleRoutine = null;
            }
            if (followTargetRoutine != null)
            {
                StopCoroutine(followTargetRoutine);
                followTargetRoutine = null;
            }

            activeSequence = MoveSequences[i];

            if (!string.IsNullOrEmpty(activeSequence.AnimName))
            {
                if (activeSequence.AnimSpeed < 0)
                {
                    // A negative AnimSpeed plays backwards, so the clip is first moved to its end.
                    animComp[activeSequence.AnimName].time = animComp[activeSequence.AnimName].length;
                }
                animComp[activeSequence.AnimName].speed = activeSequence.AnimSpeed;
                animComp.Play(activeSequence.AnimName);
            }

            if (activeSequence.FollowTarget)
            {
                followTargetRoutine = StartCoroutine(FollowTargetTimer());
            }
            else
            {
                moveTarget = Vector3.zero;
            }
            // A positive TurnAngleChangeTimeMax enables random turning; otherwise the projectile
            // goes straight along its current facing.
            if (activeSequence.TurnAngleChangeTimeMax > 0)
            {
                turnAngleRoutine = StartCoroutine(TurnAngleUpdate());
            }
            else
            {
                moveDirection = transform.up;
                currentTurnAngle = 0;
            }

			// A zero ChangeTime ends the coroutine and leaves this phase active until another exit
			// path recycles the projectile.
			if (activeSequence.ChangeTime() == 0)
			{
				yield break;
			}

            yield return Yielders.Get(activeSequence.ChangeTime());
        }
        // After the last phase finishes its wait, the projectile is recycled.
        DestroyProjectile();
    }

    /// <summary>
    /// Waits a random time, spawns any self-destruct objects, then recycles the projectile.
    /// </summary>
    private IEnumerator SelfDestructTimer()
    {
        yield return Yielders.Get(SelfDestructTime);

        if (SelfDestructSpawns.Length > 0)
        {
            SpawnChildrenObject(true);
        }

        DestroyProjectile();
    }

    private IEnumerator TurnAngleUpdate()
    {
        while (true)
        {
            // Picks a new turn rate each interval; this loops until StartSequence stops it.
            currentTurnAngle = activeSequence.TurnAngle();
            yield return Yielders.Get(activeSequence.TurnAngleChangeTime());
        }
    }

    private IEnumerator FollowTargetTimer()
    {
        while (true)
        {
            if (!PlayerProjectile)
            {
                // Enemy projectiles aim at the player's position, shifted by a random point within
                // moveTargetRadius.
                moveTarget = WaveManager.instance.PlayerTarget.transform.position + Random.insideUnitSphere * activeSequence.moveTargetRadius;
            }
            else
            {
				Vector3 nearestEnemy = EnemyManager.instance.GetNearestDamageableObject(transform.position, activeSequence.moveTargetTriggerRadius);
                // Vector3.zero means no enemy was found, so the previous target is kept.
                if (nearestEnemy != Vector3.zero)
                {
                    moveTarget = nearestEnemy + Random.insideUnitSphere * activeSequence.moveTargetRadius;
                }
            }
            yield return Yielders.Get(activeSequence.moveTargetUpdateTime);
        }
    }

	private void OnTriggerEnter2D(Collider2D ObjectHit)
	{
        if (PlayerProjectile)
        {
            if (ObjectHit.CompareTag("Enemy"))
            {
                Enemy enemy = ObjectHit.GetComponentInParent<Enemy>();
                if (enemy && enemy.IsDamageable)
                {
					ParticleSystem enemyParticle = enemy.GetComponent<ParticleSystem>();
					if (enemyParticle) {
						enemyParticle.startRotation = Mathf.Deg2Rad * -transform.eulerAngles.z;
					}
                    // The second argument is true once the projectile has already passed through
                    // at least one enemy, that is, once its quota is below the starting value.
                    enemy.Damage(Damage, PenetrateQuota != defaultPenetrateQuota, false);
                }
                if (CollisionSpawns.Length > 0)
                {
                    SpawnChildrenObject();
                }
                // With quota 2, damage 100 and ratio 0.5, hits deal 100, then 50, then 25, and the
                // third hit ends the projectile.
                if (PenetrateQuota == 0)
                {
                    DestroyProjectile();
                }
                else
                {
                    PenetrateQuota--;
                    Damage = Mathf.RoundToInt(Damage * PenetrateDamageRatio);
                }
            }
        }
        else
        {
            if (ObjectHit.CompareTag("Player"))
            {
                if (CollisionSpawns.Length > 0)
                {
                    SpawnChildrenObject();
                }
                // The collider itself must carry the PlayerShip component.
                ObjectHit.GetComponent<PlayerShip>().DamagePlayer(Damage);
                if (PenetrateQuota == 0)
                {
                    DestroyProjectile();
                }
                else
                {
                    PenetrateQuota--;
                    Damage = Mathf.RoundToInt(Damage * PenetrateDamageRatio);
                }
            }
        }
	}

	private void SpawnChildrenObject(bool SelfDestruct = false)
	{
		// Collision and self-destruct effects share this path and differ only in the prefab list
		// and color.
		GameObject[] spawns = SelfDestruct ? SelfDestructSpawns : CollisionSpawns;

		for (int i = 0; i < spawns.Length; i++) {
			GameObject effect = ObjectManager.instance.RespawnObject(spawns[i], transform.position, Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, UseDefaultAngle ? 30 : 0)));
			ParticleSystem effectParticle = effect.GetComponent<ParticleSystem>();
			if (effectParticle != null) {
				// The effect's particles start rotated to the projectile's angle plus 90 degrees,
				// converted to radians.
				effectParticle.startRotation = Mathf.Deg2Rad * -(transform.eulerAngles.z + 90f);
			}
			Color color = SelfDestruct ? SelfDestructEffectColor : CollisionEffectColor;
			// A color with zero alpha leaves the spawned effect's own colors untouched.
			if (color.a > 0) {
				ColorOverrider ColorChanger = effect.GetComponent<ColorOverrider>();
				if (ColorChanger != null) {
					ColorChanger.OverrideColor(color);
				}
			}
		}
	}

    public void DestroyProjectile(bool AddScore = false)
    {
        // The scale is reset here as well as in OnEnable, so a shrink tween that was still running
        // does not leave the object enlarged.
        transform.localScale = defaultScale;
        if (AddScore)
        {
            ObjectManager.instance.RespawnObject(PowerUpManager.instance.BulletRemovePrefab, transform.position, transform.rotation);
        }

        // Hands the object and its trail objects back to ObjectManager.
        ObjectManager.instance.RecycleObject(gameObject, ParticleSystemTrails, 5f);
    }
}

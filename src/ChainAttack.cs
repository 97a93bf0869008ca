/*
 * Drives a projectile that hops between objects tagged Enemy and damages those it reaches. On each
 * enable it resets a small list of recently hit enemies. Unless cont is set, it records the
 * nearest enemy at any range as already hit and spawns a hit effect. A coroutine then repeatedly
 * picks the nearest unlisted enemy within MaximumRange, moves to it, damages it and records it.
 * After AttackTimes hops, or when no target qualifies, it spawns the destroy effect (or the hit
 * effect if none is set) and passes itself to ObjectManager for recycling.
 */
using System.Collections;
using UnityEngine;

public class ChainAttack : MonoBehaviour
{
	private void Awake()
	{
		// Squared once so GetTargetEnemy can compare squared distances; a range of 4 gives 16.
		this.MaximumRangeSqr = this.MaximumRange * this.MaximumRange;
		this.AudioComp = base.GetComponent<AudioSource>();
		this.AudioComp.clip = this.SoundOnHit;
	}

	private void OnEnable()
	{
		// A new array on every enable, so enemies hit during an earlier activation are no longer
		// excluded.
		this.LastHitEnemies = new GameObject[this.LastHitSize];
		if (!this.cont)
		{
			this.AddToLastHitEnemies(this.GetTargetEnemy(true));
			this.SpawnHitObject(this.OnHitObject);
		}
		base.StartCoroutine(this.ChainAttackLoop());
	}

	private IEnumerator ChainAttackLoop()
	{
		// With AttackTimes at zero or below, no hop happens and the object recycles at once.
		int AttackQuota = this.AttackTimes;
		while (AttackQuota > 0)
		{
			GameObject targetEnemy = this.GetTargetEnemy(false);
			if (targetEnemy == null)
			{
				this.SpawnHitObject((this.OnDestroyObject != null) ? this.OnDestroyObject : this.OnHitObject);
				ObjectManager.instance.RecycleObject(base.gameObject, this.PS, 5f, false);
				yield break;
			}
			// The move ends on arrival or when the target goes inactive; the activeSelf check
			// below skips damage in the second case.
			yield return base.StartCoroutine(this.ChainMovement(targetEnemy.transform));
			if (targetEnemy.activeSelf)
			{
				Enemy enemyComponent = targetEnemy.GetComponentInParent<Enemy>();
				if (enemyComponent)
				{
					if (enemyComponent.IsDamageable)
					{
						ParticleSystem EnemyShield = enemyComponent.GetComponent<ParticleSystem>();
						if (EnemyShield)
						{
							// Turns this object's z-angle from degrees into radians with the sign
							// flipped.
							EnemyShield.startRotation = Mathf.Deg2Rad * -base.transform.eulerAngles.z;
						}
						enemyComponent.Damage(this.Damage, false, false);
						this.AudioComp.Play();
					}
					this.SpawnHitObject(this.OnHitObject);
				}
			}
			// Recorded even when no damage was dealt, so the same target is not chosen again while
			// it stays in the list.
			this.AddToLastHitEnemies(targetEnemy);
			AttackQuota--;
		}
		this.SpawnHitObject((this.OnDestroyObject != null) ? this.OnDestroyObject : this.OnHitObject);
		ObjectManager.instance.RecycleObject(base.gameObject, this.PS, 5f, false);
		yield break;
	}

	private IEnumerator ChainMovement(Transform targetTransform)
	{
		// The squared length of one step, using the deltaTime of the first frame. Movement stops
		// once the gap is within that step; speed 10 at deltaTime 0.02 stops within 0.2 units.
		float MinimumDistance = this.MoveSpeed * Time.deltaTime * Time.deltaTime * this.MoveSpeed;
		Vector3 DeltaVector = targetTransform.position - base.transform.position;
		while (DeltaVector.sqrMagnitude > MinimumDistance)
		{
			if (targetTransform.gameObject.activeSelf)
			{
				base.transform.position += DeltaVector.normalized * this.MoveSpeed * Time.deltaTime;
				// Subtracting 90 makes the sprite's up axis face the target.
				base.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Atan2(DeltaVector.y, DeltaVector.x) * Mathf.Rad2Deg - 90f));
				DeltaVector = targetTransform.position - base.transform.position;
				yield return null;
			}
			else
			{
				yield break;
			}
		}
		yield break;
	}

	/// <summary>
	/// Fills the first empty slot. When every slot is full, each entry shifts left by one, the
	/// oldest drops out and the new one goes last. With size 0, nothing is stored.
	/// </summary>
	public void AddToLastHitEnemies(GameObject enemyObject)
	{
		for (int i = 0; i < this.LastHitEnemies.Length; i++)
		{
			if (this.LastHitEnemies[i] == null)
			{
				this.LastHitEnemies[i] = enemyObject;
				return;
			}
		}
		for (int j = 0; j < this.LastHitEnemies.Length; j++)
		{
			if (j + 1 < this.LastHitEnemies.Length)
			{
				this.LastHitEnemies[j] = this.LastHitEnemies[j + 1];
			}
			else
			{
				this.LastHitEnemies[j] = enemyObject;
			}
		}
	}

	public void SpawnHitObject(GameObject prefab)
	{
		if (prefab == null)
		{
			return;
		}
		// Turned 30 degrees past this object's z-angle.
		GameObject hitObject = ObjectManager.instance.RespawnObject(prefab, base.transform.position, Quaternion.Euler(base.transform.eulerAngles + new Vector3(0f, 0f, 30f)));
		ParticleSystem hitParticles = hitObject.GetComponent<ParticleSystem>();
		if (hitParticles != null)
		{
			hitParticles.startRotation = Mathf.Deg2Rad * -(base.transform.eulerAngles.z + 90f);
		}
		// An alpha of zero means no colour override.
		if (this.HitColorOverride.a > 0f)
		{
			ColorOverrider colorOverrider = hitObject.GetComponent<ColorOverrider>();
			if (colorOverrider != null)
			{
				colorOverrider.OverrideColor(this.HitColorOverride);
			}
		}
	}

	/// <summary>
	/// Returns the nearest enemy by squared XY distance, or null if none qualifies. With init set,
	/// both the recent-hit exclusion and the range limit are skipped.
	/// </summary>
	private GameObject GetTargetEnemy(bool init = false)
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		GameObject result = null;
		float closestDistanceSqr = float.PositiveInfinity;
		for (int i = 0; i < enemies.Length; i++)
		{
			if (init || this.IsEnemyAllowed(enemies[i]))
			{
				float sqrMagnitude = ((Vector2)(enemies[i].transform.position - base.transform.position)).sqrMagnitude;
				if (sqrMagnitude < closestDistanceSqr && (init || sqrMagnitude < this.MaximumRangeSqr))
				{
					closestDistanceSqr = sqrMagnitude;
					result = enemies[i];
				}
			}
		}
		return result;
	}

	private bool IsEnemyAllowed(GameObject enemyObject)
	{
		int i = 0;
		while (i < this.LastHitEnemies.Length)
		{
			if (enemyObject == this.LastHitEnemies[i])
			{
				return false;
			}
			i++;
		}
		return true;
	}

	public int AttackTimes;

	public int LastHitSize;

	public float MaximumRange;

	public float MoveSpeed;

	public Color HitColorOverride;

	public int Damage;

	public GameObject OnHitObject;

	public GameObject OnDestroyObject;

	public GameObject[] LastHitEnemies;

	public bool cont;

	public GameObject[] PS;

	public AudioClip SoundOnHit;

	private float MaximumRangeSqr;

	private AudioSource AudioComp;
}

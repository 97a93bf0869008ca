/*
 * Runs the player's weapon. When enabled it replaces any other active weapon and attaches to the
 * player ship. Each frame it regenerates energy, then either follows aim input or auto-aims at the
 * nearest target and fires. Every shot spends energy; once a shot leaves it at or below zero, the
 * weapon enters reclaim and cannot fire until energy refills to MaxEnergy at the reclaim rate.
 * With UseCharge, holding fire builds a charge that drains energy, and releasing it when full
 * fires all attacks. Delays and rates are converted so that TimeAffection controls how much slow
 * motion affects them.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	[System.Serializable]
	public class Attack
	{
		public GameObject Projectile;
		public Transform PointFire;
		public float FireDelay;
		public int Burst;
		public float FireAngle;
		public float Recoil;
		public float OffsetAngle;
		public float EnergyCost;
		/// <summary>
		/// Game time at which this attack may fire again, set by FireProjectile.
		/// </summary>
		public float LastFireTime;
	}

	public AudioClip FiringSound;
	public AudioClip ChargingSound;
	public float AudioVolume;
	public bool UseCharge;
	public float TurnSpeed;
	public float MaxEnergy;
	public float EnergyRegeneration;
	public float EnergyRegenerationReclaim;
	public float Energy;
	public bool EnergyReclaim;
	public float ChargeTime;

	private float Angle;
	private float Charge = 0f;
	public Attack[] Attacks;
	private AudioSource FireAudioComponent;
	private AudioSource ChargeAudioComponent;
	private float EnergyCostPerSecond;
	private Crosshair Crosshair;
	private bool FullyCharged = false;

	private PlayerShipMovement _movementCache;
	private PlayerShipMovement movementCache
	{
		get { 
			if (_movementCache == null) { 
				_movementCache = GameManager.instance.Player.GetComponent<PlayerShipMovement>();
			}
			return _movementCache;
		}
	}


	private void Awake()
	{
		if (UseCharge)
		{
			// Spreads the first attack's cost over the charge, e.g. cost 30 and ChargeTime 1.5
			// drain 20 per second.
			EnergyCostPerSecond = Attacks[0].EnergyCost / ChargeTime;
		}

		// Requires children named FireAudioSource and ChargeAudioSource; if one is missing, Find
		// returns null and the lookup throws.
		FireAudioComponent = transform.Find("FireAudioSource").GetComponent<AudioSource>();
		ChargeAudioComponent = transform.Find("ChargeAudioSource").GetComponent<AudioSource>();
		FireAudioComponent.clip = FiringSound;
		FireAudioComponent.volume = AudioVolume;
		ChargeAudioComponent.clip = ChargingSound;
		ChargeAudioComponent.volume = AudioVolume;

		Crosshair = GameManager.instance.Crosshair;
	}

	private void OnEnable()
	{
		// A new weapon starts empty and in reclaim, so it fires only after a full refill.
		EnergyReclaim = true;
		Energy = 0f;

		// Only one weapon stays active: the previous one is handed to ObjectManager.RecycleObject.
		if (WaveManager.instance.Weapon != null && WaveManager.instance.Weapon != gameObject)
		{
			ObjectManager.instance.RecycleObject(WaveManager.instance.Weapon, null);
		}

		WaveManager.instance.Weapon = gameObject;
		transform.position = WaveManager.instance.Player.transform.position;
		transform.eulerAngles = new Vector3(0f, 0f, WaveManager.instance.Player.transform.eulerAngles.z);
		transform.SetParent(WaveManager.instance.Player.transform);
	}

	private void Update()
	{
		EnergyRegenerationLoop();

		if (!GameManager.instance.IsNotInGame)
		{
			if (!InputManager.instance.UseAutoAim)
			{
				RotationLoop();
				FiringLoop();
			}
			else
			{
				AutoAimLoop();
			}
		}
	}

	private void AutoAimLoop()
	{
		if (TimeManager.instance.IsPaused)
		{
			return;
		}

		Vector3 AimPosition = EnemyManager.instance.GetNearestDamageableObject(transform.position, 25f);

		// Vector3.zero is treated as no target within 25 units.
		if (AimPosition != Vector3.zero)
		{
			AimTo(AimPosition);

			for (int i = 0; i < Attacks.Length; i++)
			{
				if (Time.time >= Attacks[i].LastFireTime && !EnergyReclaim)
				{
					// Energy is spent before FireProjectile so that its check sees the post-shot
					// value.
					Energy -= Attacks[i].EnergyCost;
					FireProjectile(i);
				}
			}
		}
	}

	private void AimTo(Vector3 target)
	{
		// Subtracting 90° makes 0 mean facing up: a target straight above gives atan2 90°, hence
		// 0.
		float targetAngle = Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x) * Mathf.Rad2Deg - 90f;
		Angle = Mathf.LerpAngle(Angle, targetAngle, (Time.timeScale == 1f ? Time.deltaTime : Time.deltaTime + (Time.deltaTime / Time.timeScale - Time.deltaTime) * (1f - PowerUpManager.instance.TimeAffection)) * 10f);

		WaveManager.instance.Player.transform.eulerAngles = new Vector3(0f, 0f, Angle);
		// Keeps PlayerShipMovement from turning the ship back toward its movement direction for
		// the next 0.5 to 1 s.
		movementCache.lastRotationUpdate = Time.time;

		var angleInRads = (Angle + 90) * Mathf.Deg2Rad;
		Crosshair.UpdateCrosshair(new Vector2(Mathf.Cos(angleInRads), Mathf.Sin(angleInRads)), Angle);
	}

	private void RotationLoop()
	{
		if (InputManager.instance.ShootValue.x != 0f || InputManager.instance.ShootValue.y != 0f)
		{
			// Stick aim snaps the angle at once. When touch is not in use, the mouse below
			// overrides it in the same frame without updating lastRotationUpdate.
			float newAngle = Mathf.Atan2(InputManager.instance.ShootValue.y, InputManager.instance.ShootValue.x) * Mathf.Rad2Deg - 90f;
			Crosshair.UpdateCrosshair(new Vector3(InputManager.instance.ShootValue.x, InputManager.instance.ShootValue.y, 0f).normalized, newAngle);
			Angle = newAngle;
			WaveManager.instance.Player.transform.eulerAngles = new Vector3(0f, 0f, Angle);
			movementCache.lastRotationUpdate = Time.time;
		}

		if (!InputManager.instance.UseTouch)
		{
			var mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Angle = Mathf.Atan2(mouseWorldPos.y - transform.position.y, mouseWorldPos.x - transform.position.x) * Mathf.Rad2Deg - 90f;
			WaveManager.instance.Player.transform.eulerAngles = new Vector3(0f, 0f, Angle);
		}
	}

	private void EnergyRegenerationLoop()
	{
		// Nothing regenerates while paused: the time conversion below divides by the zero time scale.
		if (TimeManager.instance.IsPaused)
		{
			return;
		}

		// Regenerates only below max, while not charging, and after the last listed attack's
		// cooldown has passed.
		if (Energy < MaxEnergy && Charge == 0f && Time.time > Attacks[Attacks.Length - 1].LastFireTime)
		{
			Energy += (Time.timeScale == 1f ? Time.deltaTime : Time.deltaTime + (Time.deltaTime / Time.timeScale - Time.deltaTime) * (1f - PowerUpManager.instance.TimeAffection)) * (EnergyReclaim ? EnergyRegenerationReclaim : EnergyRegeneration);

			// Reaching max ends reclaim and restores fire; e.g. MaxEnergy 100 at a reclaim rate of
			// 50 takes 2 s from empty.
			if (Energy >= MaxEnergy)
			{
				Energy = MaxEnergy;
				EnergyReclaim = false;
				Crosshair.SetColor(new Color32(124, 210, 255, 255));
			}
		}

		Crosshair.EnergyFill(Energy / MaxEnergy);
	}

	public void FiringLoop()
	{
		// Outside the game this branch runs without aim input.
		if (InputManager.instance.ShootValue.x != 0f || InputManager.instance.ShootValue.y != 0f || GameManager.instance.IsNotInGame)
		{
			if (UseCharge)
			{
				if (!EnergyReclaim && Time.time >= Attacks[0].LastFireTime)
				{
					if (Charge < ChargeTime)
					{
						if (Charge == 0f)
						{
							if (ChargingSound)
							{
								ChargeAudioComponent.Play();
							}
							Crosshair.StartCharge(true, ChargeTime);
						}

						// Charge and energy drain use the same time-compensated step, so a full
						// charge costs about Attacks[0].EnergyCost.
						Charge += Time.timeScale == 1f ? Time.deltaTime : Time.deltaTime + (Time.deltaTime / Time.timeScale - Time.deltaTime) * (1f - PowerUpManager.instance.TimeAffection);
						Energy -= EnergyCostPerSecond * (Time.timeScale == 1f ? Time.deltaTime : Time.deltaTime + (Time.deltaTime / Time.timeScale - Time.deltaTime) * (1f - PowerUpManager.instance.TimeAffection));
					}
					else
					{
						FullyCharged = true;
						Crosshair.SetColor(new Color32(100, 255, 125, 255));
					}
				}
			}
			else
			{
				for (int i = 0; i < Attacks.Length; i++)
				{
					if (Time.time >= Attacks[i].LastFireTime && !EnergyReclaim)
					{
						Energy -= Attacks[i].EnergyCost;
						FireProjectile(i);
					}
				}
			}
		}
		else
		{
			// A partial charge is dropped without a shot, and energy already drained stays spent.
			if (Charge > 0f && Charge < ChargeTime)
			{
				Crosshair.StartCharge(false, 0f);
			}

			if (FullyCharged)
			{
				// Releasing a full charge costs 1 more energy and fires every attack once.
				Energy -= 1f;

				for (int i = 0; i < Attacks.Length; i++)
				{
					FireProjectile(i);
				}

				FullyCharged = false;
			}

			if (ChargeAudioComponent.isPlaying)
			{
				ChargeAudioComponent.Stop();
			}

			Charge = 0f;
		}
	}

	/// <summary>
	/// Runs the same release steps as FiringLoop without checking input.
	/// </summary>
	public void PreviewReleaseCharge()
	{
		if (Charge > 0f && Charge < ChargeTime)
		{
			Crosshair.StartCharge(false, 0f);
		}

		if (FullyCharged)
		{
			Energy -= 1f;

			for (int i = 0; i < Attacks.Length; i++)
			{
				FireProjectile(i);
			}

			FullyCharged = false;
		}

		if (ChargeAudioComponent.isPlaying)
		{
			ChargeAudioComponent.Stop();
		}

		Charge = 0f;
	}

	private void FireProjectile(int AttackIndex)
	{
		// Cooldown is in game time, shortened by the time scale according to TimeAffection:
		// FireDelay 0.4 at scale 0.5 with TimeAffection 0 gives 0.2 game seconds, still 0.4 real
		// seconds.
		Attacks[AttackIndex].LastFireTime = Time.time + (Time.timeScale == 1f ? Attacks[AttackIndex].FireDelay : Attacks[AttackIndex].FireDelay - (Attacks[AttackIndex].FireDelay - Attacks[AttackIndex].FireDelay * Time.timeScale) * (1f - PowerUpManager.instance.TimeAffection));

		if (Energy <= 0f)
		{
			EnergyReclaim = true;
			Energy = 0f;
			Crosshair.SetColor(new Color32(255, 75, 75, 255));
		}
		else
		{
			Crosshair.SetColor(new Color32(124, 210, 255, 255));
		}

		Crosshair.FireCrosshair(Attacks[AttackIndex].FireDelay);

		if (FiringSound)
		{
			FireAudioComponent.Play();
		}

		// Centres the burst on the aim: Burst 3 and FireAngle 10 give -10, 0 and 10 around the
		// offset aim.
		float firingAngle = transform.eulerAngles.z + Attacks[AttackIndex].OffsetAngle - 0.5f * Attacks[AttackIndex].FireAngle * (Attacks[AttackIndex].Burst - 1);

		for (int bulletNum = 0; bulletNum < Attacks[AttackIndex].Burst; bulletNum++)
		{
			float recoil = 0f;

			if (Attacks[AttackIndex].Recoil > 0f)
			{
				recoil = Random.Range(-Attacks[AttackIndex].Recoil, Attacks[AttackIndex].Recoil);
			}

			var rotation = Quaternion.Euler(new Vector3(0f, 0f, firingAngle + recoil));
			ObjectManager.instance.RespawnObject(Attacks[AttackIndex].Projectile, Attacks[AttackIndex].PointFire.position, rotation);
			firingAngle += Attacks[AttackIndex].FireAngle;
		}
	}
}

/*
 * Steers a Rigidbody2D enemy toward a randomized point near the player and fires timed volleys
 * from its turrets. Update does nothing but look for a "Player"-tagged object until one exists.
 * After that, every ThinkTimeMin to ThinkTimeMax seconds it picks a new MovePoint and reloads
 * three shots, the first of which can fire two seconds later. Every frame EnemyMove bends the
 * velocity toward MovePoint and TurretsRotation swings the turrets toward the player.
 */
using UnityEngine;

public class Enemy_AIWinge : MonoBehaviour 
{
	public float	EnemySpeed	= 6f;
	public GameObject[] Turrets;
	private float TurretAngle;
	private int FireAmmo;
	private float FireTimer;
	private Component[] Thrusts;
	private GameObject Player;
	private float ThinkTime;
	public float ThinkTimeMin = 4f;
	public float ThinkTimeMax = 5f;
	private Vector2 Velocity;
	private Vector2 MovePoint;
		
	void Start () 
	{
		// With no "Player" object, Player stays null and Update looks for one.
		if (GameObject.FindGameObjectWithTag("Player"))
		{
			Player = GameObject.FindGameObjectWithTag("Player");
		}
	}
	

	void Update () 
	{
		if (!Player)
		{
			Player = GameObject.FindGameObjectWithTag("Player");
			return;
		}
		if (Time.time >= ThinkTime)
		{
			ThinkTime = Time.time + Random.Range(ThinkTimeMin,ThinkTimeMax);
			// MovePoint is the offset from this enemy to the player plus an integer jitter of -10
			// to 10 on each axis (the int Random.Range excludes 11), and it is used as a
			// direction, not a world position.
			MovePoint.x = Player.transform.position.x - transform.position.x + Random.Range(-10,11);
			MovePoint.y = Player.transform.position.y - transform.position.y + Random.Range(-10,11);
			FireAmmo = 3;
			FireTimer = Time.time + 2;
		}
		// A volley is three shots 0.2 s apart, fired only within 30 units; shots not fired while
		// out of range wait here until the next think resets FireAmmo.
		if (FireAmmo > 0 && Time.time >= FireTimer && Vector2.Distance(transform.position, Player.transform.position) <= 30) 
		{
			EnemyShoot();
			FireAmmo--;
			FireTimer = Time.time + .2f;
		}
		
		EnemyMove();
		TurretsRotation();
	}
	
	private void EnemyMove()
	{ 	
		// Lerping by deltaTime/3 and then normalizing turns the heading gradually toward MovePoint
		// while keeping the speed at EnemySpeed, unless the blend comes out as zero.
		Velocity = Vector2.Lerp(GetComponent<Rigidbody2D>().velocity, MovePoint, Time.deltaTime/3);
		Velocity.Normalize();
		GetComponent<Rigidbody2D>().velocity = Velocity * EnemySpeed;
	}

	private void TurretsRotation()
	{
		// The -90 makes a sprite that points along +y face the player: a player straight to the
		// right gives atan2 = 0, so the angle is -90°.
		TurretAngle = Mathf.Atan2(Player.transform.position.y - transform.position.y, Player.transform.position.x - transform.position.x) * Mathf.Rad2Deg - 90;
		foreach (GameObject turret in Turrets)
		{
			turret.transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(turret.transform.eulerAngles.z, TurretAngle, Time.deltaTime * 3));
		}
	}
	
	private void EnemyShoot()
	{
		GameObject BulletBig = Resources.Load("Objects/Enemy/Projectile/BulletYellowBig") as GameObject;
		GameObject BulletSmall = Resources.Load("Objects/Enemy/Projectile/BulletYellowSmall") as GameObject;
		// Turrets needs at least three entries; the big bullet comes from index 0 and the small
		// ones from indices 1 and 2.
		Instantiate(BulletBig, Turrets[0].transform.position, Turrets[0].transform.rotation);
		Instantiate(BulletSmall, Turrets[1].transform.position, Turrets[1].transform.rotation);
		Instantiate(BulletSmall, Turrets[2].transform.position, Turrets[2].transform.rotation);
	}
}

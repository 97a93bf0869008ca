/*
 * Turns the gun toward the mouse and, while the left button is held, fires a fan of projectiles at
 * most once per FireDelay.
 */
using UnityEngine;

public class Player_WeaponGun : MonoBehaviour
{
    public string ProjectileStr;
    public float FireDelay;
    public int FireBurst;
    public float FireAngle;

    GameObject Projectile;
    float NextFireTime;

    // Start is called before the first frame update
    void Start()
    {
        Projectile = Resources.Load(ProjectileStr) as GameObject;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 mousePosition=Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Minus 90 degrees points the gun's up axis, not its right axis, at the cursor.
        float angle = Mathf.Atan2(mousePosition.y - transform.position.y, mousePosition.x - transform.position.x) * Mathf.Rad2Deg - 90f;
        transform.eulerAngles = new Vector3(0, 0, angle);


        if (Input.GetMouseButton(0) && Time.time>NextFireTime)
        {
            NextFireTime = Time.time + FireDelay;
            // Centres the fan on the aim, e.g. FireBurst 3 and FireAngle 10 fire at aim-10, aim
            // and aim+10.
            float TempAngle = transform.eulerAngles.z - ((0.5f * FireAngle) * (FireBurst - 1));
           
            for (int i = 0; i < FireBurst; i++)
            {
                Quaternion ProjectileRotation = Quaternion.Euler(new Vector3(0, 0, TempAngle));
                Instantiate(Projectile, transform.position, ProjectileRotation);
                TempAngle += FireAngle;
            }
        }
    }
}

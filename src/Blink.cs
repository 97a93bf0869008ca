/*
 * Moves this object along the player's heading over CastTime, then snaps the player's Rigidbody2D
 * to the end point and grants a shield lasting InvulnDuration. It runs once per enable.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour
{
    public float Distance;
    public float InvulnDuration;
    public float CastTime;

    private PlayerShip playerComp;
    private Rigidbody2D rigidComp;

    void Awake()
    {
        playerComp = GameManager.instance.Player.GetComponent<PlayerShip>();
        rigidComp = GameManager.instance.Player.GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        StartCoroutine(SkillActivate());
    }

    IEnumerator SkillActivate()
    {
        Vector3 startVector = transform.position;
        // Uses the velocity direction while moving, otherwise the object's own up vector; either
        // is scaled to Distance.
        Vector3 moveVector = (rigidComp.velocity != Vector2.zero ? rigidComp.velocity.normalized 
            : new Vector2(transform.up.x, transform.up.y)) * Distance;

        // Subtracting 90 degrees lines the object's up axis up with the move direction, since
        // Atan2 measures from the x axis.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(moveVector.y, moveVector.x) * Mathf.Rad2Deg - 90));

        float currentStamp = 0;
        while (currentStamp < CastTime)
        {
            currentStamp += Time.deltaTime;
            // Linear progress: halfway through CastTime the object has covered half of Distance.
            transform.position = startVector + (currentStamp / CastTime) * moveVector;

            // Stops early once outside the ±48 square, leaving the player where the blink stopped.
            if (transform.position.x > 48f || transform.position.y > 48f || 
                transform.position.x < -48f || transform.position.y < -48f)
            {
                break;
            }
            yield return null;
        }

        GameManager.instance.Player.GetComponent<Rigidbody2D>().position = transform.position;
        // ShieldTime is swapped for InvulnDuration only around OpenShield and then restored, so
        // the player's usual value is kept.
        float lastShieldTime = playerComp.ShieldTime;
        playerComp.ShieldTime = InvulnDuration;
        playerComp.OpenShield();
        playerComp.ShieldTime = lastShieldTime;
    }
}

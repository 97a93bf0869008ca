/*
 * Each physics step sets the Rigidbody2D's velocity from the input axes and turns the object to
 * face along that velocity.
 */
using UnityEngine;

public class newew : MonoBehaviour
{
	void FixedUpdate ()
	{
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        // A Lerp from 0 at t 0.8 gives 8 times the axis value, so full input gives a speed of 8.
        body.velocity = new Vector2(Mathf.Lerp(0, Input.GetAxis("Horizontal") * 10, 0.8f), Mathf.Lerp(0, Input.GetAxis("Vertical") * 10, 0.8f));
        // With no input the ship keeps its heading.
        if (body.velocity != Vector2.zero)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0,0, Mathf.Atan2(body.velocity.y, body.velocity.x)*Mathf.Rad2Deg));
        }
    }
}

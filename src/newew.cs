using UnityEngine;

public class newew : MonoBehaviour
{
	void FixedUpdate ()
	{
        Rigidbody2D dy = GetComponent<Rigidbody2D>();
        // Lerp from 0 with t 0.8 scales input to 80%, so full axis input gives speed 8.
        dy.velocity = new Vector2(Mathf.Lerp(0, Input.GetAxis("Horizontal") * 10, 0.8f), Mathf.Lerp(0, Input.GetAxis("Vertical") * 10, 0.8f));
        // Atan2 of zero velocity yields 0, so the ship snaps to face right when idle.
        transform.rotation = Quaternion.Euler(new Vector3(0,0, Mathf.Atan2(dy.velocity.y, dy.velocity.x)*Mathf.Rad2Deg));
    }
}

using UnityEngine;
using System.Collections;

public class RotateSequencer : MonoBehaviour
{
    public float    Speed,
                    Accel,
                    ChangeTime;

    private float   deltaAngle;

    private void OnEnable()
    {
       StartCoroutine(MainCoroutine());
    }

    /// <summary>
    /// With ChangeTime above zero, DeltaChanger changes the rotation speed; otherwise the rotation
    /// runs at a constant Speed degrees per second.
    /// </summary>
    private IEnumerator MainCoroutine()
    {
        if (ChangeTime > 0)
        {
            StartCoroutine(DeltaChanger());
        }
        else
        {
            deltaAngle = Speed;
        }

        while (true)
        {
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + deltaAngle * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator DeltaChanger()
    {
        while (true)
        {
            // Accelerates until the speed passes Speed (not while time stands still), then reverses
            // Accel, which swings the rotation back and forth between about plus and minus Speed.
            while (Mathf.Abs(deltaAngle) <= Speed)
            {
                deltaAngle += Time.deltaTime * Accel;
                yield return null;
            }
            deltaAngle = Mathf.Sign(deltaAngle) * Speed - Time.deltaTime * Accel;

            Accel = -Accel;
        }
    }
}

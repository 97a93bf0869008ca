/*
 * Scales thruster objects and their particles from the ship's velocity and from how far each
 * thruster points away from the move direction. Start caches the movement component, the squared
 * ship speed and the thrusters' parent scale, and mutes every emitter. Each frame, UpdateValues
 * reads the move angle and the squared rigidbody velocity capped at the squared speed.
 * AnimateThrusts then runs only while that velocity is above 0.
 */
using UnityEngine;

public class ThrustAnimator : MonoBehaviour
{
    PlayerShipMovement MoveComp;

    [System.Serializable]
    public class ThrustScaler
    {
        public GameObject Object;
        public ParticleSystem Emitter;
    }

    public ThrustScaler[] ThrustScalers;
    public float MaxScale;
    public float MinimumDeltaAngle;

    float MoveAngle;
    float SqrVelocity;
    float MaxVelocity;
    float MainBodyScale;

    float maxSpeed;
    // Start is called before the first frame update
    void Start()
    {
        MoveComp = GetComponent<PlayerShipMovement>();

        MaxVelocity = Mathf.Pow(GetComponent<PlayerShip>().Speed, 2);

        for (int i = 0; i < ThrustScalers.Length; i++)
        {
            ThrustScalers[i].Emitter = ThrustScalers[i].Object.GetComponentInChildren<ParticleSystem>();
            // Emitters stay silent until the first frame with movement.
            ThrustScalers[i].Emitter.emissionRate = 0;
        }

        // Read from the first thruster's parent and applied to all of them, so thruster size is
        // divided by the body's x scale.
        MainBodyScale = ThrustScalers[0].Object.transform.parent.transform.localScale.x;

        maxSpeed = GetComponent<PlayerShip>().Speed * GetComponent<PlayerShip>().Speed;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateValues();
        if (SqrVelocity > 0)
        {
            AnimateThrusts();
        }
    }

    void UpdateValues()
    {
        // Shifted by -90 degrees before comparing with each thruster's z euler angle.
        MoveAngle = MoveComp.MoveAngle - 90;
        SqrVelocity = GetComponent<Rigidbody2D>().velocity.sqrMagnitude;
        SqrVelocity = SqrVelocity > maxSpeed ? maxSpeed : SqrVelocity;
    }

    void AnimateThrusts()
    {
        float DeltaAngle = 0;

        for(int i = 0; i < ThrustScalers.Length; i++)
        {
            // Mathf.DeltaAngle returns the shortest signed difference, so the absolute value lies
            // in 0 to 180.
            DeltaAngle = Mathf.Abs(Mathf.DeltaAngle(MoveAngle, ThrustScalers[i].Object.transform.eulerAngles.z));
            if (DeltaAngle > MinimumDeltaAngle)
            {
                // Angle share times speed share times timeScale squared. With MinimumDeltaAngle
                // 30, a thruster at 180 at full speed gets 1, and one at 105 with half the squared
                // speed gets 0.25. At timeScale 0.5 both shrink by 0.25. Emission becomes 30 times
                // Scale and particle size 4 times Scale.
                float Scale = (DeltaAngle - MinimumDeltaAngle) / (180 - MinimumDeltaAngle) * (SqrVelocity / MaxVelocity) * Mathf.Pow(Time.timeScale, 2);
                ThrustScalers[i].Object.transform.localScale = Vector3.one * MaxScale * Scale / MainBodyScale;
                ThrustScalers[i].Emitter.emissionRate = Scale * 30;
                ThrustScalers[i].Emitter.startSize = Scale * 4;
            }
            else
            {
                ThrustScalers[i].Object.transform.localScale = Vector3.zero;
                ThrustScalers[i].Emitter.emissionRate = 0;
            }
        }
    }
}

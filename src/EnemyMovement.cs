using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives state changes, movement toward picked points and body rotation for an enemy.
/// </summary>
public class EnemyMovement : MonoBehaviour
{ //For RotationMode
    public enum RotationMode { Velocity, TowardsTarget, OneDirection }
    [System.Serializable]
    public class AIState
    {
        public string StateName;

        public float ChangeTimeMin; // Minimum time when this state will be transitioned away
        public float ChangeTimeMax; // Maximum time when this state will be transitioned away
        public bool BlockOutBound;  // Does this state disable state change when enemy is near on out bound?
        public string NextState; // The state that will be applied after the change

        /// <summary>
        /// Init turns mode 0 into the player and mode 2 into no reference; mode 1 keeps the
        /// inspector Transform.
        /// </summary>
        public int MovementReferenceMode; // To choose what reference you want for the movement, 0 = player
        public Transform MovementReference; // A target that will be used for movement point, null will default to player
        public float MovementRadius; // This adds a random point around the target
        public float MovementSpeed; // How fast the enemey will move to the movement point
        public float Acceleration; // Acceleration to max speed

        public float TurnAcceleration; // How fast accel change on turns

        public RotationMode BodyRotateMode; // TowardsTarget = bodyrotate towards target, Velocity = body rotate towards where enemy is going
        public float BodyRotateSpeed; // How fast the body rotate
        public float BodyRotateAccel; // How smooth the rotation is
        public float BodyAngleOffset = 90; // In unity 0 deg points to the right, to solve this you must offset it

        public int[] ActiveActions; // This is a reference from EnemyAction action indexes

        public float ThinkTimeMin; // Based on think speed, this is the minimum time between picking a new point to move toward
        public float ThinkTimeMax; // Based on think speed, this is the maximum time between picking a new point to move toward
    }
    //Ai state is specific pattern for behavior (moving, rotating, executing actions)
    public AIState[] AIStates;
    public Transform RotatedBody;
    //currently running state
    public AIState ActiveState;
    //To set point/direction for where the enemy should go
    Vector3 MovePoint;
    //Last fired velocity of enemy to set accel for next enemy velocity
    Vector2 Velocity;
    //Set angle for enemy rotation (mainly for turrets)
    float BodyAngle;
    //For detecting delta angle for oscillating turret
    float DeltaAngle;
    Enemy MainComponent;
    Rigidbody2D RigidBody; //Only for Enemy flying
    //Direction of the oscillating rotation
    bool OscillatingPositive = true;
    float RotateVelocity; //Dummy value (for rotatetowards calc)

    //Call on Enemy start
    public void Init(Enemy Main)
    {
        //Switching to player if mode is set to follow or go towards targets
        for (int i = 0; i < AIStates.Length; i++)
        {
            if (AIStates[i].MovementReferenceMode == 0)
            {
                // Overwrites the assigned reference, so states in mode 0 always track the player
                // at Init.
                AIStates[i].MovementReference = WaveManager.instance.PlayerTarget;
            }

            if (AIStates[i].MovementReferenceMode == 2)
            {
                AIStates[i].MovementReference = null;
            }
        }

        RigidBody = GetComponent<Rigidbody2D>();
        MainComponent = Main;
    }

    //Called on respawn
    public void OnRespawn()
    {
        // Passing null hands the choice of the starting state to Enemy.ChangeState.
        MainComponent.ChangeState(null);
    }

    private void FixedUpdate()
    {
        // FixedUpdate can run before Init assigns MainComponent; this check skips those frames.
        if (MainComponent)
        {
            MainComponent.MovementUpdate();
            //Body rotation None/Velocity/TowardsTarget
            MainComponent.RotationUpdate();
        }
    }

    //Move to a new state within AIStates
    public void ChangeToState(int StateIndex)
    {
        //Set new state
        ActiveState = AIStates[StateIndex];

        //Call changeto state coroutine if state is deciding to change state randomly within timerange
        if (ActiveState.ChangeTimeMin > 0 && ActiveState.ChangeTimeMax > 0)
        {
            // Restart keeps only one timer per state change; GetMovePoint is stopped by
            // AIStateChange before it moves to the next state.
            StopCoroutine("AIStateChange");
            StartCoroutine("AIStateChange");
        }

        //Start picking move points if this state moves
        if (ActiveState.MovementSpeed > 0)
        {
            // GetMovePoint is not stopped here, so a change made without AIStateChange can leave
            // an earlier picker running alongside the new one.
            StartCoroutine("GetMovePoint");
        }
    }

    //How enemies will move toward movepoint
    public void MovementToMovePoint()
    {
        //Velocity represents flying direction of object, will lerp between unit circle position to movepoint position
        Velocity = Vector3.Lerp(Velocity, MovePoint, Time.deltaTime * MainComponent.ThinkSpeed * ActiveState.TurnAcceleration);
        //Normalize makes the magnitude of two components of Velocity vector become 1
        Velocity.Normalize();
        //Fire velocity to enemy rigidbody2D
        RigidBody.velocity = Vector3.Lerp(GetComponent<Rigidbody2D>().velocity, Velocity * ActiveState.MovementSpeed * MainComponent.ThinkSpeed,
            Time.deltaTime * MainComponent.ThinkSpeed * ActiveState.Acceleration);
    }

    //Called on predestroy to make enemy slowing down in space
    public void MovementPreDestroy()
    {
        // Eases velocity toward zero by a fraction of 2 times deltaTime each step, so the enemy
        // coasts to a stop.
        RigidBody.velocity = Vector2.Lerp(GetComponent<Rigidbody2D>().velocity, Vector2.zero, Time.deltaTime * 2);
    }

    //Called on active enemy update, used for turrets
    public void RotationTowardsTarget()
    {
        //  If the body rotation speed is above 0, then you'll want rotate the body
        if (ActiveState.BodyRotateSpeed > 0)
        {
            // Get a target rotation, pretty straight forward - https://docs.unity3d.com/ScriptReference/Mathf.SmoothDampAngle.html
            BodyAngle = Mathf.SmoothDampAngle(BodyAngle, AngleToTarget(WaveManager.instance.PlayerTarget), ref RotateVelocity,
                (1 / ActiveState.BodyRotateSpeed) * 60 * Time.deltaTime, 100 * ActiveState.BodyRotateAccel);

            //If you have a rigidbody, you'll want to actually use it to rotate the enemy really quickly, otherwise you can call RotateTowards to rotate it
            if (RigidBody)
            {
                // SmoothDampAngle smoothing time is 60 times deltaTime over BodyRotateSpeed, so
                // speed 60 gives one frame of smoothing.
                RigidBody.rotation = BodyAngle;
            }
            else
            {
                RotatedBody.eulerAngles = new Vector3(0, 0, BodyAngle);
            }
        }
    }

    //Called on active enemy update, used for (mainly) turrets
    public void RotationOneDirection()
    {
        //Oscillating positive became bool only to make it positive and negative based on speed of enemy
        //Deltaangle serve as delta time in frame
        DeltaAngle = Mathf.Lerp(DeltaAngle, (OscillatingPositive ? 1 : -1) * ActiveState.BodyRotateSpeed * MainComponent.ThinkSpeed, Time.deltaTime * MainComponent.ThinkSpeed * ActiveState.BodyRotateAccel);
        //Enemy rotation movement
        if (RigidBody)
        {
            // Both branches rotate the transform directly; DeltaAngle is in degrees per second,
            // flipping sign each move-point pick.
            transform.Rotate(new Vector3(0, 0, DeltaAngle * Time.deltaTime));
        }
        else
        {
            transform.Rotate(new Vector3(0, 0, DeltaAngle * Time.deltaTime));
        }
    }

    //Called on active enemy update, used for enemy that flys and rotating them to velocity
    public void RotationToVelocity()
    {
        //Lerp angle to velocity
        float TargetAngle = (Mathf.Atan2(RigidBody.velocity.y, RigidBody.velocity.x) * Mathf.Rad2Deg) + ActiveState.BodyAngleOffset;
        // Needs a Rigidbody2D because it reads its velocity, even though the else branch assumes
        // none.
        BodyAngle = Mathf.LerpAngle(BodyAngle, TargetAngle, Time.deltaTime * MainComponent.ThinkSpeed * ActiveState.BodyRotateSpeed);

        //Rigidbody rotation movement
        if (RigidBody)
        {
            RigidBody.rotation = BodyAngle;
        }
        else
        {
            transform.eulerAngles = new Vector3(0, 0, BodyAngle);
        }
    }

    //Calculate the angle on both enemy and target object
    float AngleToTarget(Transform Target)
    {
        //Determine properties of the target position as a 2D vector (floating coordinates), for enemy
        Vector2 DirectionToPlayer = new Vector2(Target.position.x - transform.position.x, Target.position.y - transform.position.y);
        //Querying enemy angle from position of target
        float TargetAngle = (Mathf.Atan2(DirectionToPlayer.y, DirectionToPlayer.x) * Mathf.Rad2Deg) + ActiveState.BodyAngleOffset;
        // BodyAngleOffset turns Unity's rightward zero into the sprite's facing, e.g. an upward
        // sprite needs 90.
        return TargetAngle;
    }

    //Called everytime active state changed 
    IEnumerator AIStateChange()
    {
        //Make sure state not block outbound
        bool AllowChange = true;
        // With BlockOutBound the timer is redrawn and waited again until the enemy is within ±45
        // on both axes.
        do
        {
            float ChangeTime = Random.Range(ActiveState.ChangeTimeMin, ActiveState.ChangeTimeMax);
            yield return StartCoroutine(MainComponent.ThinkWait(ChangeTime));
            if (ActiveState.BlockOutBound)
            {
                AllowChange = (IsOutBound()) ? false : true;
            }
        }
        while (!AllowChange);
        StopCoroutine("GetMovePoint");
        MainComponent.ChangeState(ActiveState.NextState);
    }

    bool IsOutBound()
    {
        Vector3 pos = this.transform.position;
        // Fixed ±45 square around the world origin, independent of the camera.
        if (pos.x > 45 || pos.x < -45 || pos.y > 45 || pos.y < -45)
            return true;
        return false;
    }

    //Called when ActiveState using EnemyState (enemy movement state)
    IEnumerator GetMovePoint()
    {
        while (true)
        {
            //Oscillate positive bool if rotation mode is on oscillating
            if (ActiveState.BodyRotateMode == RotationMode.OneDirection)
            {
                // Flips direction at every move-point pick, so one-direction turrets oscillate at
                // the think interval.
                OscillatingPositive = OscillatingPositive ? false : true;
            }

            if (ActiveState.MovementReferenceMode == 0)
            {
                //Get a movement point that is relative to the player
                MovePoint = WaveManager.instance.PlayerTarget.transform.position - transform.position;
            }
            else if (ActiveState.MovementReferenceMode == 1)
            {
                //Get a movement point relative to a target
                MovePoint = ActiveState.MovementReference.position - transform.position;
            }
            else
            {
                //Zero point reference is a fixed value from 0;0
                MovePoint = Vector3.zero - transform.position;
            }

            //Add some randomness to the position
            MovePoint.x += 2 * Random.Range(-ActiveState.MovementRadius, ActiveState.MovementRadius);
            // Doubling the range makes the jitter span ±2×MovementRadius; radius 3 gives up to ±6
            // on each axis.
            MovePoint.y += 2 * Random.Range(-ActiveState.MovementRadius, ActiveState.MovementRadius);

            float ThinkTime = Random.Range(ActiveState.ThinkTimeMin, ActiveState.ThinkTimeMax);

            //after it's done, wait the duration and repeat
            yield return StartCoroutine(MainComponent.ThinkWait(ThinkTime));
        }
    }

    //Get state index from matching string in AIState list (StateName)
    public int GetStateIndexFromString(string Name)
    {
        for (int t = 0; t < AIStates.Length; t++)
        {
            if (AIStates[t].StateName == Name)
                return t;
        }

        // An unknown name falls back to state 0 rather than failing.
        return 0;
    }
}

using UnityEngine;

/// <summary>
/// This script will be attached to enemies
/// Use this script to control the enemy's behaviour using the inspector
/// </summary>
public class EnemyAI : MonoBehaviour {

	[System.Serializable]
	public class AIState
	{
		public string Name;

		[Header("State Switcher")]
		public float ChangeStateIntervalMin = 0;
		public float ChangeStateIntervalMax = 0;
		public bool BlockOutBound = false;
		//When it coems to NoTarget, which State should be played
		public string NextAIState;

		[Header("State Actions")]
		//Which actions to run for this state
		public int[] ActiveActions;

		//Disable Auto Color Update (not recommended)
		public bool DisableAutoColor = false;

		[Header("Movement, Parent influences")]
		//Velocity will be added when the enemy is attached to a parent
		public bool UseVelocity = true;
		//Doesn't adhere to Movement Speed value, use Movement Speed 0 only!
		public bool FixedMovement = false;
		//Velocity will be added to the parent as well when there's a parent
		public Transform Parent = null;

		[Header("Movement, For NoTarget")]	
		//Target Position, will use Target Position using the Player's position if not set
		public Vector2 MoveTarget = Vector2.zero;
		//Distance when the ship decides to stop moving when it's close to a target (use Random for more character)
		public float Distance = 0;
		//Speed of the movement
		public float Speed = 0;
		//Acceleration of the movement, set higher value for sudden speed changes, negative value to stop
		public float Acceleration = 0;
		//How fast the ship turns towards the target position and speed

		public float TurnAcceleration = 0;

		[Header("Rotation, General")]
		//Allow the ship to rotate the body towards a position or speed
		public RotationMode BodyRotateMode = RotationMode.Velocity;
		//How fast the body will rotate
		public float BodyRotateSpeed = 0;
		//How fast the body will look towards the destination
		public float BodyRotateAccel = 0;
		//This adds additional value to the angle detection
		public float BodyAngleOffset = 90;

		[Header("Rotation, Fixed Angle")]
		//Give a minimum and maximum original angle
		public float TargetAngleMin = 0f;
		public float TargetAngleMax = 0f;

		[Header("Action Intervals")]
		//Set launch interval of an action
		public float ThinkTimeMin = 0;
		public float ThinkTimeMax = 0;

		//result Change State Interval Get
		public float ChangeStateInterval()
		{
			// Returns a random value between min and max; set both to the same value for a fixed
			// interval.
			return Random.Range(ChangeStateIntervalMin, ChangeStateIntervalMax);
		}

		public float GetTargetAngle()
		{
			// Returns a random start angle between min and max for the fixed angle mode.
			return Random.Range(TargetAngleMin, TargetAngleMax);
		}
	}

	[System.Serializable]
	public class Action
	{
		public string Name;

		[Header("Bullet Patterns")]
		//Structure for the bullets attack
		public BulletPoint[] BulletPoints;
		//Options: Supernova, RotateFire, MissilePod, ArcShot, Sincos, Shake, ArcWide
		public int PatternIndex = 0;

		[Header("Beam Patterns")]
		//Structure for the beam attack
		public BeamPoint[] BeamPoints;

		[Header("Animation")]
		//Support simple animation for the body
		public string AnimationString;
		public float AnimationSpeed;
		public bool StartFromEnd = false;

		[Header("Health/Damage")]
		//Add Health
		public int AddHealth = 0;
		public int ChangeTouchDamage = 0;

		[Header("State Management")]
		//Change Target AI's State
		public EnemyAI TargetAI;
		public string AIStateName;

		[Header("Scaling")]
		public Transform ScaleTarget;
		public float ScaleValue;

		[Header("Delay")]		
		public float StartDelay = 0;

		[Header("Looping")]	
		//How many times should this action loop itself
		public int LoopTimes = 0;
		//When an action is looping itself, set this to more than 0 to wait
		//Set both to the same value for the fixed interval
		public float LoopIntervalMin = 0;
		public float LoopIntervalMax = 0;

	}

	/// <summary>
	/// The numeric values are stored by the inspector, so reordering them changes saved settings.
	/// </summary>
	public enum RotationMode
	{
		Velocity = 0,
		TowardsTarget = 1,		
		OneDirection = 2,
		FixedAngle = 3
	}

	public Transform MainBody;

	//Enemy's State that will be arranged in Inspector
	public AIState[] AIStates;

	//Contains actions that enemy can do
	public Action[] Actions;	

	public AIState ActiveState;

	private Vector3 MovePoint;
	private Vector2 Velocity;
	private float BodyAngle;
	private float DeltaAngle;


	//Other References
   	private EnemyHealth Enemy;

   	//Need RigidBody to call velocity
	private Rigidbody2D RigidBody; 

	private int TouchDamageDefault = 0;

   	//We need default position and rotation to recycle the object if needed
	private Vector2 DefaultLocalPosition; 	
	private Quaternion DefaultLocalRotation; 

}

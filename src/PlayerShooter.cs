/*
 * Fires bullet patterns. When enabled it can attach to the player, then after StartDelay it runs
 * its sequences one after another. Each sequence spawns its Shots from the object pool at stepping
 * angles with random spread. FireSequence starts one sequence on its own, outside that chain.
 */
using System.Collections;
using UnityEngine;

public class PlayerShooter : MonoBehaviour
{
	[System.Serializable]
	public class PatternSequence
	{
		public GameObject Bullet;
		public int Shots;
		public float Interval;
		public Transform ShootPoint;
		public float OffsetAngle;
		public float SpreadAngle;
		public float DeltaAngle;
		public bool RotationOfParent;

		[HideInInspector]
		public int ShotsReserve;
		[HideInInspector]
		public float CurrentAngle;
	}

	public float StartDelay;
	public PatternSequence[] Sequences;
	public Transform ParentTransform;
	public bool StartOnEnabled;
	public bool ParentToPlayer = true;

	private void OnEnable()
	{
		// Without this, ParentTransform must be assigned elsewhere for RotationOfParent to have a
		// transform to read.
		if (ParentToPlayer)
		{
			ParentTransform = WaveManager.instance.Player.transform;
			transform.position = ParentTransform.position;
			transform.rotation = ParentTransform.rotation;
			transform.SetParent(ParentTransform);
		}

		if (StartOnEnabled)
		{
			StartCoroutine(ShooterStart());
		}
	}

	private IEnumerator ShooterStart()
	{
		yield return Yielders.Get(StartDelay);

		for (int SequenceNumber = 0; SequenceNumber < Sequences.Length; SequenceNumber++)
		{
			// Yielding the started coroutine waits for that sequence to finish before the next
			// begins.
			yield return StartCoroutine(FireSequenceCoroutine(SequenceNumber));
		}
	}

	private IEnumerator FireSequenceCoroutine(int Index)
	{
		// Counters live on the shared sequence object, so starting an index that is already
		// running resets them for both runs.
		Sequences[Index].ShotsReserve = Sequences[Index].Shots;
		Sequences[Index].CurrentAngle = Sequences[Index].OffsetAngle;

		while (Sequences[Index].ShotsReserve > 0)
		{
			// Angle is the parent's z rotation when RotationOfParent is set, plus CurrentAngle,
			// plus spread; Shots 5, OffsetAngle -20 and DeltaAngle 10 give -20, -10, 0, 10 and 20.
			ObjectManager.instance.RespawnObject(Sequences[Index].Bullet, transform.position, Quaternion.Euler(0f, 0f, (Sequences[Index].RotationOfParent ? ParentTransform.eulerAngles.z : 0f) + Sequences[Index].CurrentAngle + Random.Range(-Sequences[Index].SpreadAngle, Sequences[Index].SpreadAngle)));
			Sequences[Index].CurrentAngle += Sequences[Index].DeltaAngle;
			Sequences[Index].ShotsReserve -= 1;

			// An Interval of 0 skips the wait, so all shots leave in the same frame.
			if (Sequences[Index].Interval == 0f)
			{
				continue;
			}

			yield return Yielders.Get(Sequences[Index].Interval);
		}

		Sequences[Index].CurrentAngle = 0f;
	}

	public void FireSequence(int Index)
	{
		StartCoroutine(FireSequenceCoroutine(Index));
	}
}

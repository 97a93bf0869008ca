using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is for limiting the similar sounds when playing. Limiting applies for 
/// both maximum play amounts per second and minimum frame required between two equal
/// audio clips that are played consecutively
/// Clips that are not included in AudioLibrary are allowed to be played.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager _instance;
	public static AudioManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AudioManager>();
			}
			return _instance;
		}
	}

	public AudioMember[] AudioLibrary;
	/// <summary>
	/// Each entry counts frames and clears its play count every FrameInterval frames. With the
	/// defaults (3 and 1), at most three plays are granted per frame.
	/// </summary>
	void LateUpdate(){
		for (int i = 0; i < AudioLibrary.Length; i++)
		{
			AudioLibrary[i].CurrentFrame++;

			if (AudioLibrary[i].CurrentFrame >= AudioLibrary[i].FrameInterval)
			{
				AudioLibrary[i].CurrentPlayCount = 0;
				AudioLibrary[i].CurrentFrame = 0;
			}
		}
	}

	public bool PlayClipRequest(AudioClip Clip)
	{
		int ClipIndex = GetLibraryIndex(Clip);
		// Clips not in the library are never limited.
		if (ClipIndex == -1)
		{
			return true;
		}

		if (AudioLibrary[ClipIndex].CurrentPlayCount < AudioLibrary[ClipIndex].MaxPlayCount)
		{
			// A true result uses up one play slot in the current window.
			AudioLibrary[ClipIndex].CurrentPlayCount++;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Compares by reference and stops at the first match, so later duplicate entries are never
	/// used.
	/// </summary>
	int GetLibraryIndex(AudioClip Clip)
	{
		for (int i = 0; i < AudioLibrary.Length; i++)
		{
			if (AudioLibrary[i].Clip == Clip)
			{
				return i;
			}
		}
		return -1;
	}

	[Serializable]
	public class AudioMember
    {
		public AudioClip Clip;
		public int CurrentPlayCount;
		public int CurrentFrame;

		public int MaxPlayCount = 3;
		public int FrameInterval = 1;
	}
}

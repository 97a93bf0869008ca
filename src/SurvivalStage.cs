/*
 * Serializable survival stage record: name, best score, last wave and unlock flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SurvivalStage {
	public string Name;
	public int HighScore;
	public int LastWave;
	public bool IsUnlocked;
}

/*
 * A serializable bundle of end-of-mission values: chapter and mission indices, win, high-score and
 * expert flags, and integer score and reward figures. It has no logic, so totals such as
 * RewardTotal hold whatever the code that fills it sets.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public struct EndGameData
{
	public int ChapterIndex;
	public int MissionIndex;
	public bool IsWinning;
	public bool IsNewHighScore;
	public bool IsExpertReached;
	public int ExpertGoal;
	public int LastWave;
	public int Score;
	public int HighScore;
	public int RewardClear;
	public int RewardScore;
	public int RewardFirstClear;
	public int RewardExpert;
	public int RewardTotal;
	public int BeforeSolarite;
}

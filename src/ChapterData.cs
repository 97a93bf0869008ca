/*
 * Holds chapter and mission records; a chapter sums its missions' high scores, is complete only
 * when every mission is cleared, and unlocking it also opens its first mission.
 */
using System;
using UnityEngine;

[Serializable]
public class Chapter{
	public string ChapterName;
	public Sprite ChapterImage;
	public Mission[] Missions;
	public bool IsUnlocked;

	/// <summary>
	/// An empty Missions array throws here, before IsUnlocked is set.
	/// </summary>
	public void UnlocksChapter(){
		Missions[0].IsUnlocked = true;
		IsUnlocked = true;
	}

	public int TotalScore{
		get{
			int total = 0;
			for (int i = 0; i < Missions.Length; i++){
				total += Missions[i].HighScore;
			}
			return total;
		}
	}

	public bool IsChapterComplete{
		get{
			for (int i = 0; i < Missions.Length; i++){	//if all missions are cleared, chapter is complete
				if (Missions[i].IsCleared == false){
					return false;
				}
			}
			return true;
		}
	}
}


[Serializable]
public class Mission{
	public string MissionTitle;
	public int HighScore;
	public int ClearReward;
	public int ExpertGoal;
	public bool IsUnlocked;
	public bool IsCleared;
	public bool IsExpertReached;

	/// <summary>
	/// With ClearReward 5, the first clear pays 20 and reaching expert pays 50.
	/// </summary>
	public int FirstClearReward{
		get{
			return ClearReward * 4;
		}
	}
	public int ExpertReward{
		get{
			return ClearReward * 10;
		}
	}
}

using System;
using UnityEngine;

//The class that handles stuff about upgradeable ships
[Serializable]
public class ItemUpgradeableData {

	public string ShipName;
	public string ShopName;
	public string ShopDescription;

	/// <summary>
	/// Level is 1-based, so level 1 maps to GameObjects[0]; a level above the array length throws.
	/// </summary>
	public int CurrentLevel;	//start at 1
	public int MaxLevel;
	public int[] UpgradeCost;

	public GameObject[] GameObjects;	//things that the game SPAWNS based on the upgrade


	/// <summary>
	/// -1 stands for the current level, so level 0 or below -1 indexes out of range.
	/// </summary>
	public GameObject GetGameObject(int Level = -1){
		if (Level == -1){
			Level = CurrentLevel;
		}
		return GameObjects[Level - 1];
	}

	public Sprite GetShipSprite(int Level = -1){
		if (Level == -1){
			Level = CurrentLevel;
		}
		
		var GameObj = GetGameObject (Level);
		// The prefab must have a child named MainBody with a SpriteRenderer.
		var MainBodyChild = GameObj.transform.Find ("MainBody").gameObject;
		var MainBodySprite = MainBodyChild.GetComponent<SpriteRenderer> ().sprite;

		return MainBodySprite;
	}

	public PlayerShip GetShipData(int Level = -1){
		if (Level == -1){
			Level = CurrentLevel;
		}
		var GameObj = GetGameObject (Level);
		var Ship = GameObj.GetComponent<PlayerShip>();
		return Ship;
	}
}

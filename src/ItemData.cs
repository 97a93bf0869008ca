using System;
using UnityEngine;


//The class that handles stuff for items
[Serializable]
public class ItemData {
	public string ItemName;
	public string ShopName;
	public string ShopDescription;
	public bool IsUnlocked;
	public string ItemPrerequisite; //string of the item name that makes this accessible
	public int UnlockCost;

	public GameObject GameObject;	//a prefab, contains 'AmmoProperties' scripts, sprite, speed, and others
	public Sprite Icon;

	public bool CheckPrerequisite(){
		// An empty prerequisite means always available; otherwise the named item must be owned in
		// any of the three lists.
		if (string.IsNullOrEmpty (ItemPrerequisite) || 
			DataManager.instance.ActiveSaveData.Weapons.Contains (ItemPrerequisite) ||
			DataManager.instance.ActiveSaveData.Devastations.Contains (ItemPrerequisite) || DataManager.instance.ActiveSaveData.Restorations.Contains (ItemPrerequisite)) {
			return true;
		} else
			return false;
	}
}

/*
 * On enable, shows the upgrade tag only if the DataManager lookup for the tab's ContentType
 * returns non-null. Animate tweens the header's position and text colour over 0.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum ContentType
{
	Ships,
	Weapon,
	Devastation,
	Restoration
}

public class TabAnimator : MonoBehaviour {

	public Text HeaderName;
	public RectTransform HeaderBG;

	public GameObject UpgradeTag;

	public ContentType Type;

	void OnEnable()
	{
		bool hasUpgradeReady = false;
		switch(Type)
		{
		case ContentType.Weapon:
			if (DataManager.instance.GetAffordableWeaponData () != null) {
				hasUpgradeReady = true;
			}
			break;
		case ContentType.Devastation:
			if (DataManager.instance.GetAffordableDevastatorData () != null) {
				hasUpgradeReady = true;
			}
			break;
		case ContentType.Restoration:
			if (DataManager.instance.GetAffordableRestoratorData () != null) {
				hasUpgradeReady = true;
			}
			break;
		case ContentType.Ships:
			{
				if (DataManager.instance.GetCheapestShipUpgradeData () != null) {
					hasUpgradeReady = true;
				}
			}
			break;
		}

		// A Type outside the four cases leaves the flag false, which hides the tag.
		if(hasUpgradeReady)
			UpgradeTag.SetActive (true);
		else
			UpgradeTag.SetActive (false);
	}

	/// <summary>
	/// When reverse is true the header moves to y 2 with white text; when false it moves to y 20
	/// with RGB 52,152,219.
	/// </summary>
	public void Animate(bool reverse)
	{
		if (reverse) {
			HeaderBG.DOAnchorPos (new Vector2 (0, 2f), 0.3f);
			HeaderName.DOColor (Color.white, 0.3f);
		} else {
			HeaderBG.DOAnchorPos (new Vector2 (0, 20f), 0.3f);
			HeaderName.DOColor (new Color32(52, 152, 219, 255), 0.3f);
		}
	}

}

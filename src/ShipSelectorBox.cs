/*
 * Displays one ship entry in the selector and animates its selection highlight.
 * ShipSelectorBoxInit sets the name, the sprite, the level text ("N/A" at level 0 or below) and
 * the lock overlay. Selecting fades the SelectedLayer group in over 0.4 s. Deselecting fades it
 * out and disables the layer after the same 0.4 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShipSelectorBox : MonoBehaviour
{
    public Image ShipSprite;
    public Text ShipName;
    public Text ShipLevel;

    public GameObject LockerLayer;
    public CanvasGroup SelectedLayer;

    public void ShipSelectorBoxInit(string name, Sprite sprite, int level, bool isUnlocked)
    {
        ShipName.text = name;
        ShipSprite.sprite = sprite;
        if(level > 0)
        {
            ShipLevel.text = string.Format("LV.{0}", level); ;
        }
        else
        {
            ShipLevel.text = "N/A";
        }

        if(!isUnlocked)
        {
            LockerLayer.SetActive(true);
        }
        else
        {
            LockerLayer.SetActive(false);
        }
    }

    public void AnimateSelection(bool isSelect = true)
    {
        if(isSelect)
        {
            BoxAnimationSelect();
        }
        else
        {
            // Runs as a coroutine so the layer can be disabled after the fade. BoxAnimationSelect
            // stops it, so a quick reselect is not hidden.
            StartCoroutine(BoxAnimationDeselect());
        }
    }

    void BoxAnimationSelect()
    {
        // A deselect still waiting to hide the layer is stopped.
        StopAllCoroutines();
        SelectedLayer.gameObject.SetActive(true);
        SelectedLayer.DOFade(1, 0.4f);
    }
    IEnumerator BoxAnimationDeselect()
    {
        SelectedLayer.DOFade(0, 0.4f);
        // The wait matches the 0.4 s fade, so the layer is disabled only once it is fully
        // transparent.
        yield return Yielders.Get(0.4f);
        SelectedLayer.gameObject.SetActive(false);
    }
}

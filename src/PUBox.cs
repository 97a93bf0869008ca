/*
 * Shows one power-up in a box that tweens between a selected and a deselected look in its group's
 * colors. PUBoxInit must run before AnimateSelection, because it caches the icon and name
 * RectTransforms that the tweens move. typeIndex 0 uses the Devastation color pair and 1 the
 * Restoration pair; any other value leaves both colors as they were. Selecting moves the indicator
 * and icon down and the name down, with a bright icon and name on a dark background. Deselecting
 * moves them back and swaps the colors. Each tween takes 0.3 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PUBox : MonoBehaviour
{
    public Image PUBoxIcon;
    public Text PUBoxName;
    public Image PUBoxBackground;
    public RectTransform PUBoxIndicator;

    private RectTransform PUBoxIconRect;
    private RectTransform PUBoxNameRect;

    private Color brightColor;
    private Color darkColor;

    public void PUBoxInit(string name, Sprite icon, int typeIndex)
    {
        PUBoxIconRect = PUBoxIcon.gameObject.GetComponent<RectTransform>();
        PUBoxNameRect = PUBoxName.gameObject.GetComponent<RectTransform>();

        PUBoxName.text = name;

        PUBoxIcon.sprite = icon;

        switch (typeIndex)
        {
            case 0:
                brightColor = DefinedColors.DevastationDefault;
                darkColor = DefinedColors.DevastationDark;
                break;
            case 1:
                brightColor = DefinedColors.RestorationDefault;
                darkColor = DefinedColors.RestorationDark;
                break;
        }
    }

    /// <summary>
    /// isSelect defaults to true, so a call with no argument selects.
    /// </summary>
    public void AnimateSelection(bool isSelect = true)
    {
        if (isSelect)
        {
            BoxAnimationSelect();
        }
        else
        {
            BoxAnimationDeselect();
        }
    }

    private void BoxAnimationSelect()
    {
        // Item Box Indicator
        PUBoxIndicator.DOAnchorPos(new Vector2(0, -13.15f), 0.3f);

        // Item Box Icon Position
        PUBoxIconRect.DOAnchorPos(new Vector2(0, 22.3f), 0.3f);
        PUBoxIcon.DOColor(brightColor, 0.3f);

        // Item Box Name Position
        PUBoxNameRect.DOAnchorPos(new Vector2(0, -64.7f), 0.3f);
        PUBoxName.DOColor(brightColor, 0.3f);

        // Item Box Background
        PUBoxBackground.DOColor(darkColor, 0.3f);
    }

    private void BoxAnimationDeselect()
    {
        // Item Box Indicator
        PUBoxIndicator.DOAnchorPos(new Vector2(0, 13.15f), 0.3f);

        // Item Box Icon Position
        PUBoxIconRect.DOAnchorPos(new Vector2(0, 36.3f), 0.3f);
        PUBoxIcon.DOColor(darkColor, 0.3f);

        // Item Box Name Position
        PUBoxNameRect.DOAnchorPos(new Vector2(0, -57.6f), 0.3f);
        PUBoxName.DOColor(darkColor, 0.3f);

        // Item Box Background
        PUBoxBackground.DOColor(brightColor, 0.3f);
    }
}

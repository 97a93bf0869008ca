/*
 * Handles the Escape key for a menu screen, but only while MenuManager allows navigation and no
 * dialog is open. It takes the first matching action in priority order: open custom dialog
 * OpenDialog, switch to "PlayLayer", or change to sublayer SubName.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MenuBackNavigator : MonoBehaviour 
{
    public const int NO_DIALOG = -1;

	public bool		SwitchLayer					= false;
	public string 	SubName;
	public int 		OpenDialog					= NO_DIALOG;
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && 
        MenuManager.instance.AllowNavigation && 
        !MenuManager.instance.DialogActive())
		{
			// Any OpenDialog of 0 or above takes priority over SwitchLayer; NO_DIALOG (-1) turns
			// this option off.
			if(this.OpenDialog > NO_DIALOG) // Open dialog
				MenuManager.instance.ShowCustomDialogBox(OpenDialog);
            else if(this.SwitchLayer) // Switch layer
				MenuManager.instance.LayerChange("PlayLayer");
            else
    		    MenuManager.instance.SublayerChange(this.SubName);
		}
	}
	
}

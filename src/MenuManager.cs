/*
 * Runs the main menu: it switches between named layers and their sublayers with slide-and-fade
 * transitions, and it shows modal dialog boxes over a dimmed screen. Every transition or dialog
 * sets AllowNavigation to false and re-enables it only after its animation delay, so input cannot
 * start a second transition mid-animation. Each MenuLayer remembers its ActiveSublayer, so
 * returning to a layer can restore the sublayer last shown there. currentDialogBox holds the one
 * open dialog; Escape and CloseDialogBox act on it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour {

    //STYLESHEET--------------------
    //all public variable on awake will be get form another script
    //all public variable non serialized will be get from another script instead through inspector
    //Custom Variable are Variable that created to control code more precise
    //Reference Variable that are variable that reference other components / variables
    //Cache Variable are variable that only changes/used once


    //Instance of Menu Manager
    private static MenuManager _instance;
    //public instance
    public static MenuManager instance{
        // Looks the instance up lazily on first access and caches it, so callers can use
        // MenuManager.instance even before any other code has set it.
        get{
            if(_instance == null)
                _instance = FindObjectOfType<MenuManager>();
            return _instance;
        }
    }
    //Layers of menu in the Game
    public MenuLayer[] Layers;
    //Dimmer screen image for  showing dialogbox
    public Image ScreenDimmer;
    //Dialogboxes currently exists in the menu scene
    public GameObject[] CustomDialogBoxes;

    /// <summary>
    /// ShowGenericDialogBox fills these title and content texts before animating the box in.
    /// </summary>
    public GameObject GenericDialogBox;
    public Text GenericDialogBoxTitle;          
    public Text GenericDialogBoxContent;
    /// <summary>
    /// ShowImageDialogBox fills this title, content and image before animating the box in.
    /// </summary>
    public GameObject ImageDialogBox;
    public Text ImageDialogBoxTitle;          
    public Text ImageDialogBoxContent;
    public Image ImageDialogBoxImage;
    //Sound effect that used when pressing a button
    public AudioClip TransitionSound;
    //Current active dialogbox
    public GameObject currentDialogBox;
    //Current active Layer
    public MenuLayer ActiveLayer;
    //For disabling navigation through buttons while a transition is not completed
    public bool AllowNavigation;

    //Indexes of the custom dialog boxes that are opened by name
    public static class DialogID
    {
        /// <summary>
        /// These values are passed to ShowCustomDialogBox as indexes into CustomDialogBoxes, so
        /// they must match that array's order in the inspector.
        /// </summary>
        public const int UIShipDesc = 3;
        public const int UIShipSelector = 4;
    }

    /// <summary>
    /// Builds each layer's sublayer list before any navigation can look a sublayer up by name, and
    /// sets timeScale to 1 so that scaled-time tweens and waits in this menu run at normal speed.
    /// </summary>
    void Start(){
        foreach (MenuLayer i in Layers)
        {
            i.Init();
        }

        Time.timeScale = 1;
        AllowNavigation = true;
    }

    void Update()
    {
        // Escape only closes a dialog once its open animation has finished, because
        // DialogBoxDisplayAnimation holds AllowNavigation false until then.
        if (AllowNavigation && Input.GetKeyDown(KeyCode.Escape) && currentDialogBox != null)
            CloseDialogBox();
    }

    /// <summary>
    /// Shows the named layer and picks its sublayer by name; an empty or null sublayerName falls
    /// back to the first sublayer.
    /// </summary>
    public void LayerChange(string LayerName, string sublayerName)
    {
        if (!AllowNavigation)
            return;
		
        // The lock is lifted by AllowNav after 0.2 seconds, the same length as the hide animation
        // in TransitionAnimation.
        AllowNavigation = false;
        StartCoroutine(AllowNav());
        GameObject TargetLayer = null;
        // Both the old layer and its shown sublayer are hidden, so no old content stays visible
        // under the new layer.
        if (ActiveLayer.LayerObject != null){
            StartCoroutine(TransitionAnimation(ActiveLayer.LayerObject, false));
            StartCoroutine(TransitionAnimation(ActiveLayer.ActiveSublayer, false));
        }
        for (int i = 0; i < Layers.Length; i++)
        {
            if (Layers[i].LayerObject.name == LayerName)
            {
                TargetLayer = Layers[i].LayerObject;
                ActiveLayer = Layers[i];
                break;
            }
        }
        StartCoroutine(TransitionAnimation(TargetLayer, true));
        // SublayerChange is forced because this method has just set AllowNavigation to false,
        // which would otherwise make it return at once.
        if (string.IsNullOrEmpty(sublayerName))
            SublayerChangeInit();
        else
            SublayerChange(sublayerName, true);
        // The sound plays once per change, at the main camera's position.
        AudioSource.PlayClipAtPoint(TransitionSound, Camera.main.transform.position);
    }

    /// <summary>
    /// Shows the named layer and restores the sublayer that was last shown in it, or the first
    /// sublayer if that layer has never shown one.
    /// </summary>
    public void LayerChange(string LayerName)
    {
        if (!AllowNavigation)
            return;

        AllowNavigation = false;
        StartCoroutine(AllowNav());
        
        GameObject TargetLayer = null;
        if (ActiveLayer != null){
            StartCoroutine(TransitionAnimation(ActiveLayer.LayerObject, false));
            StartCoroutine(TransitionAnimation(ActiveLayer.ActiveSublayer, false));
        } 
        int i = 0;
        for ( ; i < Layers.Length; i++)
        {
            if (Layers[i].LayerObject.name == LayerName)
            {
                TargetLayer = Layers[i].LayerObject;
                ActiveLayer = Layers[i];
                break;
            }
        }
        StartCoroutine(TransitionAnimation(TargetLayer, true));
        // i still holds the matched index after the loop, so Layers[i] is the layer just made
        // active. Its remembered sublayer is also its ActiveSublayer, so SublayerChange only shows
        // it again and hides nothing.
        if (Layers[i].ActiveSublayer != null)
            SublayerChange(Layers[i].ActiveSublayer.name, true);
        else
            SublayerChangeInit();
        AudioSource.PlayClipAtPoint(TransitionSound, Camera.main.transform.position);
    }

    /// <summary>
    /// With force set to true, the switch runs even while navigation is locked; LayerChange and
    /// ChangeToStoreTab use this right after they take the lock themselves.
    /// </summary>
    public void SublayerChange(string SublayerName, bool force)
    {
        if (!AllowNavigation && !force)
            return;

        AllowNavigation = false;
        StartCoroutine(AllowNav());

        GameObject TargetSublayer = null;
        for (int i = 0; i < ActiveLayer.Sublayers.Length; i++)
        {
            if (ActiveLayer.Sublayers[i].name == SublayerName)
            {
                TargetSublayer = ActiveLayer.Sublayers[i];
                break;
            }
        }

        // Only a different sublayer is hidden. Re-selecting the current one replays its show
        // animation without first hiding it.
        if (ActiveLayer.ActiveSublayer != null && TargetSublayer != ActiveLayer.ActiveSublayer){
            StartCoroutine(TransitionAnimation(ActiveLayer.ActiveSublayer, false));
        }
        StartCoroutine(TransitionAnimation(TargetSublayer, true));
        // The new choice is stored on the layer, so a later LayerChange(string) back to this layer
        // restores it.
        ActiveLayer.ActiveSublayer = TargetSublayer;
        AudioSource.PlayClipAtPoint(TransitionSound, Camera.main.transform.position);
    }

    /// <summary>
    /// Same switch as the forced version, except that it does nothing while navigation is locked.
    /// </summary>
    public void SublayerChange(string SublayerName){
        if (!AllowNavigation)
            return;

        AllowNavigation = false;
        StartCoroutine(AllowNav());

        GameObject TargetSublayer = null;
        for (int i = 0; i < ActiveLayer.Sublayers.Length; i++){
            if (ActiveLayer.Sublayers[i].name == SublayerName)
            {
                TargetSublayer = ActiveLayer.Sublayers[i];
                break;
            }
        }

        // The shown sublayer is not hidden when it is the target.
        if (ActiveLayer.ActiveSublayer != null && TargetSublayer != ActiveLayer.ActiveSublayer) {
            StartCoroutine(TransitionAnimation(ActiveLayer.ActiveSublayer, false));
        }
        StartCoroutine(TransitionAnimation(TargetSublayer, true));
        ActiveLayer.ActiveSublayer = TargetSublayer;
        AudioSource.PlayClipAtPoint(TransitionSound, Camera.main.transform.position);
    }

    /// <summary>
    /// Searches only the active layer's sublayers and returns null if none has that name.
    /// </summary>
    public GameObject GetSublayerObject(string Name)
    {
        for (int i = 0; i < ActiveLayer.Sublayers.Length; i++)
        {
            if (ActiveLayer.Sublayers[i].name == Name)
                return ActiveLayer.Sublayers[i];
        }
        return null;
    }

    /// <summary>
    /// Shows the first child found under the layer's "Sublayers" object. Unlike SublayerChange, it
    /// leaves the navigation lock alone, hides nothing and plays no sound.
    /// </summary>
    public void SublayerChangeInit()
    {
        GameObject TargetSublayer = ActiveLayer.Sublayers[0];
        ActiveLayer.ActiveSublayer = TargetSublayer;
        StartCoroutine(TransitionAnimation(TargetSublayer, true));
    }

    /// <summary>
    /// A coroutine runs up to its first yield inside StartCoroutine, so the whole show branch
    /// happens at once. Only the hide branch waits before it deactivates the object. The slide
    /// direction depends on the active layer, not on the target: for example, under "PlayLayer" an
    /// object is shifted 10 units left and slides back to x = 0, and when hidden it slides to x =
    /// -10.
    /// </summary>
    IEnumerator TransitionAnimation(GameObject TargetObject, bool Activate){
        CanvasGroup targetCanvasGroup = TargetObject.GetComponent<CanvasGroup>();
        if (Activate)
        {
            TargetObject.SetActive(true);
            //Initialize
            if (ActiveLayer.LayerObject.name == "PlayLayer")
                TargetObject.transform.Translate(new Vector3(-10, 0, 0));
            else if (ActiveLayer.LayerObject.name == "StoreLayer")
                TargetObject.transform.Translate(new Vector3(10, 0, 0));
            // Alpha is reset to 0 so every show fades in from fully transparent, even if an
            // earlier fade was cut short.
            targetCanvasGroup.alpha = 0;
            //End of Initialize
            //Begin Animation
            if(TargetObject.transform.position.x != 0)
                TargetObject.transform.DOMoveX(0, 0.2f);
            targetCanvasGroup.DOFade(1, 0.2f).SetEase(Ease.Linear);
            //End of Animation
        }
        else {
            //Begin animation
            targetCanvasGroup.DOFade(0, 0.08f).SetEase(Ease.Linear);
            if (ActiveLayer.LayerObject.name == "PlayLayer")
                TargetObject.transform.DOMoveX(-10, 0.2f);
            else if (ActiveLayer.LayerObject.name == "StoreLayer")
                TargetObject.transform.DOMoveX(10, 0.2f);
            // The object is kept active for the 0.2 second slide and deactivated only after it, so
            // the fade and slide out stay visible.
            yield return Yielders.Get(0.2f);
            //End of animation
            TargetObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-enables navigation after 0.2 seconds, the time it takes a hide transition to finish.
    /// </summary>
    IEnumerator AllowNav()
    {
        yield return Yielders.Get(0.2f);
        AllowNavigation = true;
    }

    public void ChangeToStoreTab(bool solarite = false)
    {
        if (ActiveLayer.LayerObject.name != "StoreLayer")
            LayerChange("StoreLayer");
        // Reads ActiveSublayer right after a possible LayerChange, which set it at once, so the
        // check sees the store's sublayer; forced, as that LayerChange has just locked navigation.
        if (ActiveLayer.ActiveSublayer.name != "Category")
            SublayerChange("Category", true);
        // Presses the last tab in the navigation's ShopCategories list, so the store opens on that
        // category.
        if (solarite) {
            var tabNav = FindObjectOfType<TabNavigation>();
            tabNav.OnTabPressed(tabNav.ShopCategories[tabNav.ShopCategories.Length - 1].Tab);
        }
    }

    public bool DialogActive()
    {
        // Unity's object-to-bool conversion treats a destroyed GameObject as false too, so this
        // returns true only for a live dialog.
        return currentDialogBox ? true : false;
    }

    /// <summary>
    /// Unlike the image and custom variants, this one checks AllowNavigation rather than
    /// currentDialogBox.
    /// </summary>
    public void ShowGenericDialogBox(string title, string content)
    {
        if (AllowNavigation)
        {
            GenericDialogBoxTitle.text = title;
            GenericDialogBoxContent.text = content;
            StartCoroutine(DialogBoxDisplayAnimation(GenericDialogBox));
        }
    }

    /// <summary>
    /// Does nothing while another dialog is open, so the open dialog's texts and image are not
    /// overwritten.
    /// </summary>
    public void ShowImageDialogBox(string title, string content, Sprite image)
    {
        if (currentDialogBox == null)
        {
            ImageDialogBoxTitle.text = title;
            ImageDialogBoxContent.text = content;
            ImageDialogBoxImage.sprite = image;
            StartCoroutine(DialogBoxDisplayAnimation(ImageDialogBox));
        }
    }

    /// <summary>
    /// index selects from CustomDialogBoxes; the DialogID constants name some of these slots.
    /// </summary>
    public void ShowCustomDialogBox(int index)
    {
        if (currentDialogBox == null)
        {
            StartCoroutine(DialogBoxDisplayAnimation(CustomDialogBoxes[index]));
        }
    }

    /// <summary>
    /// Records the box as currentDialogBox at once, so Escape and CloseDialogBox act on it. Input
    /// stays locked for the 0.8 seconds of the elastic scale-in.
    /// </summary>
    IEnumerator DialogBoxDisplayAnimation(GameObject targetDialogBox)
    {
        targetDialogBox.SetActive(true);
        currentDialogBox = targetDialogBox;
        RectTransform currentRect = currentDialogBox.GetComponent<RectTransform>();
        CanvasGroup currentCanvGroup = currentDialogBox.GetComponent<CanvasGroup>();
        AllowNavigation = false;
        // Scale and alpha start at zero, so the box grows from nothing while the dimmer fades to
        // 0.8 alpha.
        currentRect.localScale = Vector3.zero;
        currentCanvGroup.alpha = 0;
        ScreenDimmer.gameObject.SetActive(true);
        ScreenDimmer.DOFade(0.8f, 0.5f).SetEase(Ease.OutQuad);
        currentCanvGroup.DOFade(1, 0.5f);
        currentRect.DOScale(1, 0.8f).SetEase(Ease.OutElastic);
        yield return Yielders.Get(0.8f);
        AllowNavigation = true;
    }

    /// <summary>
    /// Callers must make sure currentDialogBox is not null; CloseDialogBox checks this before it
    /// starts the coroutine.
    /// </summary>
    IEnumerator DialogBoxCloseAnimation()
    {
        RectTransform currentRect = currentDialogBox.GetComponent<RectTransform>();
        CanvasGroup currentCanvGroup = currentDialogBox.GetComponent<CanvasGroup>();
        // The box is kept in temp because currentDialogBox is cleared right away, which lets a new
        // dialog open during the 0.5 second close.
        GameObject temp = currentDialogBox;
        currentDialogBox = null;
        AllowNavigation = false;
        ScreenDimmer.DOFade(0, 0.5f).SetEase(Ease.OutQuad);
        currentCanvGroup.DOFade(0, 0.3f);
        currentRect.DOScale(0.4f, 0.5f).SetEase(Ease.InOutQuart);
        yield return Yielders.Get(0.5f);
        // If a new dialog opened during the wait, the dimmer stays active for it; only the closed
        // box itself is deactivated.
        if (currentDialogBox == null)
            ScreenDimmer.gameObject.SetActive(false);
        temp.SetActive(false);
        temp = null;
        AllowNavigation = true;
    }

    public void CloseDialogBox()
    {
        if(currentDialogBox != null)
            StartCoroutine(DialogBoxCloseAnimation());   
    }

    public void ExitGame(){
        Application.Quit();
    }

    /// <summary>
    /// Builds the scene name from the index: for example, 3 gives "level3".
    /// </summary>
    public void StartLevel(int index)
    {
        GameManager.instance.ChangeScene(string.Format("level{0}", index));
    }

    [System.Serializable]
    public class MenuLayer{
        public GameObject LayerObject;
        public GameObject Header;
        public GameObject[] Sublayers;
        public string[] SublayersBackTarget;
        public GameObject ActiveSublayer;

        public void Init(){
            Header = LayerObject.transform.FindChild("Header").gameObject;
            // Turning the layer on and then off gives its components a first activation while
            // leaving the layer hidden until LayerChange shows it.
            LayerObject.SetActive(true);
            LayerObject.SetActive(false);
            var SublayersParent = LayerObject.transform.FindChild("Sublayers").transform;
            // Sublayers are kept in hierarchy order, so index 0 is the first child and is the
            // default that SublayerChangeInit uses.
            Sublayers = new GameObject[SublayersParent.childCount];
            for (int i = 0; i < SublayersParent.childCount; i++)
            {
                Sublayers[i] = SublayersParent.GetChild(i).gameObject;
                Sublayers[i].SetActive(true);
                Sublayers[i].SetActive(false);
            }
        }
    }
}

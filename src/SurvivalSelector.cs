/*
 * Builds a vertical list with one survival info row per chapter and wires two buttons that open
 * the power-up selector. The Devastation button passes type 0 and the Restoration button type 1.
 * Rows stack down from the container top with ListBoxDistance gaps, and the container height is
 * set to fit them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivalSelector : MonoBehaviour
{
    #region Variable Declaration
    public GameObject ListPrefab;
    public float ListBoxHeight;
    public float ListBoxDistance;

    public RectTransform Container;

    public Button ChangeDevastationButton;
    public Button ChangeRestorationButton;
    #endregion

    public PUSelector PUSelectorComponent;

    #region Start
    void Start()
    {
        CreateListBoxes();
        ChangeDevastationButton.onClick.AddListener(() => { ShowPUSelector(0); });
        ChangeRestorationButton.onClick.AddListener(() => { ShowPUSelector(1); });
    }
    #endregion

    #region CreateListBoxes
    void CreateListBoxes()
    {
        GameObject instantiatedObject;
        int i = 0;
        for(; i < DataManager.instance.ChapterList.Length; i++)
        {
            instantiatedObject = Instantiate(ListPrefab, transform.position, transform.rotation);
            instantiatedObject.transform.SetParent(Container);

            RectTransform rectTrans = instantiatedObject.GetComponent<RectTransform>();
            rectTrans.localScale = Vector3.one;
            // Row i's top edge sits i rows and i + 1 gaps below the top. With height 100 and gap
            // 10, row 1 spans -120 to -220.
            rectTrans.offsetMax = new Vector2(0,-i *ListBoxHeight - (i + 1) * ListBoxDistance);
            rectTrans.offsetMin = new Vector2(0, rectTrans.offsetMax.y - ListBoxHeight);

            instantiatedObject.GetComponent<UIList_SurvivalInfo>().Initialize(i);
        }

        // After the loop, i equals the chapter count. Three chapters with height 100 and gap 10
        // give 300 + 40 = 340.
        Container.sizeDelta = new Vector2(Container.sizeDelta.x, i * ListBoxHeight + (i + 1) * ListBoxDistance);
        Container.anchoredPosition -= new Vector2(0, 1000);
    }
    #endregion

    #region ShowPUSelector
    void ShowPUSelector(int typeIndex)
    {
        // Shows custom dialog 0 before filling the selector for the chosen type.
        MenuManager.instance.ShowCustomDialogBox(0);
        PUSelectorComponent.InitializeSelector(typeIndex);
    }
    #endregion
}

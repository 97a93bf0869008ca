/*
 * Switches between shop categories, each a tab plus a content object scrolled by one shared
 * ScrollRect. OnTabPressed ignores the active tab. Otherwise it hides the old content with its x
 * reset, stores the new tab and content in ActiveCategory, updates every tab animator and enables
 * the new content over the next frames. Start opens the first category only if no tab was pressed
 * earlier. ResetScroll eases the active content's x back toward 0 over 60 frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabNavigation : MonoBehaviour
{
    [System.Serializable]
    public class ShopCategory
    {
        public GameObject Tab;
        public GameObject Content;
        public TabAnimator anim;
    }
    public ShopCategory[] ShopCategories;
    /// <summary>
    /// A separate record from ShopCategories: only Tab and Content are filled, and categories are
    /// matched by reference to their Tab object.
    /// </summary>
    public ShopCategory ActiveCategory;

    public ScrollRect ScrollRect;

    private void Awake()
    {
        for(int i = 0; i < ShopCategories.Length; i++)
        {
            // Cached once here; AnimateTabs relies on every entry having it.
            ShopCategories[i].anim = ShopCategories[i].Tab.GetComponent<TabAnimator>();
        }
    }

    private void Start()
    {
        // A tab pressed before the first frame (the Solarite counter's more button) is kept.
        if(ActiveCategory.Tab == null)
        {
            OnTabPressed(ShopCategories[0].Tab);
        }
    }

    private void OnEnable()
    {
        AnimateTabs();
    }

    public void OnTabPressed(GameObject TabPressed)
    {
        if(TabPressed == ActiveCategory.Tab)
        {
            return;
        }

        RemoveContent();

        ActiveCategory.Tab = TabPressed;
        ActiveCategory.Content = GetTabContent(TabPressed);

        AnimateTabs();
        StartCoroutine(EnableContent());
    }

    void AnimateTabs()
    {
        for(int i = 0; i < ShopCategories.Length; i++)
        {
            if(ShopCategories[i].Tab == ActiveCategory.Tab)
            {
                // The active tab gets Animate(false) and every other tab Animate(true).
                ShopCategories[i].anim.Animate(false);
            }
            else
            {
                ShopCategories[i].anim.Animate(true);
            }
        }
    }

    public void ResetTabs()
    {

    }

    void RemoveContent()
    {
        if(ActiveCategory.Content != null)
        {
            ScrollRect.StopMovement();
            // Zeroes the x offset and keeps y before hiding the content.
            ActiveCategory.Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ActiveCategory.Content.GetComponent<RectTransform>().anchoredPosition.y);
            ActiveCategory.Content.SetActive(false);
        }
    }   

    IEnumerator EnableContent()
    {
        RectTransform ContentRect = ActiveCategory.Content.GetComponent<RectTransform>();

        // Points the ScrollRect at the new content before it is activated.
        ScrollRect.content = ContentRect;
        yield return null;

        // x is set to 2000 on two successive frames before activation, so the content appears
        // shifted by 2000 until something such as ResetScroll eases it back.
        ContentRect.anchoredPosition = new Vector2(2000, ContentRect.anchoredPosition.y);
        yield return null;
        ContentRect.anchoredPosition = new Vector2(2000, ContentRect.anchoredPosition.y);
        ActiveCategory.Content.SetActive(true);
    }

    public void ResetScroll()
    {
        StartCoroutine(ResetScrollCoroutine());
    }

    IEnumerator ResetScrollCoroutine()
    {
        for(int i = 0; i < 60; i++)
        {
            RectTransform ContentRect = ActiveCategory.Content.GetComponent<RectTransform>();

            // Lerp factor deltaTime * 10 moves about a sixth of the way per frame at 60 fps: 2000,
            // then about 1667, then about 1389. After 60 frames it is under 0.1. The rect is
            // re-read each frame, so it follows a tab change.
            ContentRect.anchoredPosition = new Vector2(Mathf.Lerp(ContentRect.anchoredPosition.x, 
                0, Time.deltaTime * 10), ContentRect.anchoredPosition.y);

            yield return null;
        }
    }

    GameObject GetTabContent(GameObject Tab)
    {
        for(int i = 0; i < ShopCategories.Length; i++)
        {
            if(Tab == ShopCategories[i].Tab)
            {
                return ShopCategories[i].Content;
            }
        }
        // Null when the tab belongs to no listed category.
        return null;
    }
}

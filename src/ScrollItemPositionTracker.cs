/*
 * Runs on each item of an NGUI scroll list whose items are recycled. While the list moves, only
 * the item at the leading edge checks whether it is still visible in its panel, and once it is
 * not, the scroll handler's coroutine is started to update it for its index. panel and
 * scrollHandler are hidden from the inspector and used without null checks, so code must assign
 * them before the first Update.
 */
using UnityEngine;

public class ScrollItemPositionTracker : MonoBehaviour
{
    bool _IsVisible;
    public UISprite bgSprite;
    public UITexture iconTexture;

    public UIBasicSprite WidgetForVisibilityCheck;
    public int index; //index of the element corresponds to index in the data list for populating the UI
    public int prefabType;
    public bool IsScrollHorizontal;
    [HideInInspector]
    public UIPanel panel;
    [HideInInspector]
    public AbstractUpdateScroll scrollHandler;

    void Awake()
    {
        // The background sprite is preferred; the icon texture is used only when no background
        // sprite is set.
        if (bgSprite != null)
            WidgetForVisibilityCheck = bgSprite;
        else
            WidgetForVisibilityCheck = iconTexture;
    }

    // Update is called once per frame
    void Update()
    {
        if (WidgetForVisibilityCheck != null)
        {
            if (!IsScrollHorizontal)
            {
                // Vertical lists check the top element on upward momentum and the bottom one on
                // downward momentum; horizontal lists pair positive x momentum with the bottom
                // element instead.
                if (this.scrollHandler.scrollView.currentMomentum.y > 0f && this.index == this.scrollHandler.topElement)
                {
                    CheckVisibility(true);
                }
                else if (this.scrollHandler.scrollView.currentMomentum.y < 0f && this.index == this.scrollHandler.bottomElement)
                {
                    CheckVisibility(false);
                }
            }
            else
            {
                if (this.scrollHandler.scrollView.currentMomentum.x > 0f && this.index == this.scrollHandler.bottomElement)
                {
                    CheckVisibility(true);
                }
                else if (this.scrollHandler.scrollView.currentMomentum.x < 0f && this.index == this.scrollHandler.topElement)
                {
                    CheckVisibility(false);
                }
            }
        }
    }

    void CheckVisibility(bool ScrollMomeventIsPositive)
    {
        _IsVisible = this.panel.IsVisible(WidgetForVisibilityCheck);
        if (_IsVisible == false)
        {
            if (!IsScrollHorizontal)
                StartCoroutine(this.scrollHandler.UpdateVerticalItems(this.gameObject, index, ScrollMomeventIsPositive));
            else
                StartCoroutine(this.scrollHandler.UpdateHorizontalItems(this.gameObject, index, ScrollMomeventIsPositive));
        }
    }
}

/*
 * Drives one reusable row of the friends scroll, which can show one of three layouts: a user
 * entry, a friend-request heading, or a section separator. ManageScollSection chooses the layout
 * from prefabType, writes the index and type to the row's position tracker, and points the
 * tracker's visibility widget at the element that is showing, so visibility checks follow
 * whichever layout is active.
 */
using GameSparks.Platforms;
using UnityEngine;

public class FriendsContainerUIController : MonoBehaviour {

    
    #region UI_VARIABLES
   
    public GameObject userContainer;
    public GameObject friendRequestText;
    public GameObject friendSeparatorSection;
    
    public UITexture userContainerTexture;
    public UITexture friendRequestContainerTexture;
    public UISprite friendSeparatorSectionTexture;
    public ScrollItemPositionTracker scrollItemPositionTrackerObject;
    #endregion

    /// <summary>
    /// Cached once in Awake so that reusing the row for new data doesn't repeat the GetComponent
    /// lookup.
    /// </summary>
    private UserConainerPopulateUiController userContainerObject;

    private void Awake()
    {
        userContainerObject = userContainer.GetComponent<UserConainerPopulateUiController>();
    }

    /// <summary>
    /// Manages the scoll section.
    /// </summary>
    /// <param name="userModel">User model.</param>
    /// <param name="userType">User type.</param>
    /// <param name="index">Index.</param>
    /// <param name="prefabType">Prefab type.</param>
    public void ManageScollSection(UserModel userModel,UserConstants.UserType userType, int index,int prefabType)
    {
        // The tracker fields are written before the switch, so they change even for a prefabType
        // the switch doesn't handle, which leaves the layout objects as they were.
        scrollItemPositionTrackerObject.prefabType = prefabType;
        scrollItemPositionTrackerObject.index = index;
        switch (prefabType)
        {
            case 0:
                userContainer.SetActive(true);
                // Only layout 0 reads userModel; callers pass null for the heading (1) and the
                // separator (2).
                userContainerObject.PopulateUserContainer(userModel, userType, index);
                friendRequestText.SetActive(false);
                friendSeparatorSection.SetActive(false);
                scrollItemPositionTrackerObject.WidgetForVisibilityCheck = userContainerTexture;
                break;
            case 1:
                userContainer.SetActive(false);
                friendRequestText.SetActive(true);
                friendSeparatorSection.SetActive(false);
                scrollItemPositionTrackerObject.WidgetForVisibilityCheck = friendRequestContainerTexture;
                break;
            case 2:
                userContainer.SetActive(false);
                friendRequestText.SetActive(false);
                friendSeparatorSection.SetActive(true);
                scrollItemPositionTrackerObject.WidgetForVisibilityCheck = friendSeparatorSectionTexture;
                break;
        }
    }
}

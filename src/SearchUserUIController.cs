/*
 * Searches players by name and shows the matches in a pooled grid. Results live in
 * UserSocialDataManager's searchedUsers and searchedUsersType lists. When userSearchCompletedEvent
 * fires, OnUserSearchCompleted sizes the grid, and PopulateScrollItemWithData reads both lists at
 * the same index. Subscriptions are made in OnEnable and removed in OnDisable, which also empties
 * the result lists so the next visit starts blank.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using MivoNor.Utils;
using UnityEngine.UI;

public class SearchUserUIController : MonoBehaviour, IManipulateItemsInScroll 
{
    public GenericGridHandler gridHandler;
	public UIInput searchFieldInput;
	public GameObject clearInput;
    public UILabel cancelButtonText;
    bool m_proccessingRequest;
    UserSocialDataManager m_userSocialDataManagerObject;

    void Awake()
    {
        m_userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
    }

    void OnEnable()
    {
        // If the field still holds text from before, a search for it is sent as soon as the screen
        // opens.
        SearchUserNameSubmit();
        m_userSocialDataManagerObject.userSearchCompletedEvent += OnUserSearchCompleted;
        gridHandler.ClearGrid();
        m_userSocialDataManagerObject.requestSentEvent += OnFriendRequestAlreadyReceived;
    }

    void OnDisable()
    {
        m_userSocialDataManagerObject.userSearchCompletedEvent -= OnUserSearchCompleted;
        m_userSocialDataManagerObject.searchedUsers.Clear();
        m_userSocialDataManagerObject.searchedUsersType.Clear();
        m_userSocialDataManagerObject.requestSentEvent -= OnFriendRequestAlreadyReceived;
    }

    public void SearchUserNameSubmit()
    {
        // An empty field sends no request and only sets the button text to "Cancel". Any text
        // fetches page 1 and sets the button text to "Done".
        if (!searchFieldInput.value.Equals(string.Empty))
        {
            m_proccessingRequest = true;
            LoadingManager.Instance.ShowLoading(true);
            gridHandler.ClearGrid();
            m_userSocialDataManagerObject.SearchUserByName(searchFieldInput.value, 1);
			clearInput.SetActive(true);
            cancelButtonText.text = "Done";
        }
        else
        {
            cancelButtonText.text = "Cancel";
        }
    }

	public void ClearInputField()
	{
		searchFieldInput.value = string.Empty;
		clearInput.SetActive (false);
	}

    public void CancelButtonClicked()
    {
        SoundManager.instance.PlaySound(9);
        ClearInputField();
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.UserFriendScreen);
    }

    void OnUserSearchCompleted()
    {
        m_proccessingRequest = false;
        LoadingManager.Instance.ShowLoading(false);
        // With zero results the grid stays empty, as it was cleared when the search was sent.
        if (m_userSocialDataManagerObject.searchedUsers.Count > 0) {
            if (gridHandler.itemList.Count == 0 || gridHandler.itemList.Count < gridHandler.poolSize) {
                gridHandler.InstantiateScroll(m_userSocialDataManagerObject.searchedUsers.Count, this, false);
            } else {
                gridHandler.listSize = m_userSocialDataManagerObject.searchedUsers.Count;
            }
        }
    }

    void OnFriendRequestAlreadyReceived(string status)
    {
        // An "Already Exists" reply runs the same search again so the rows show the users' current
        // state.
        if (status == "Already Exists")
        {
            SearchUserNameSubmit();
        }
    }

    public void PopulateScrollItemWithData(GameObject obj, int index)
    {
        obj.name = "item_" + index;
        // The stored type is cast to UserConstants.UserType and decides how the row for that user
        // is drawn.
        obj.GetComponent<UserConainerPopulateUiController>().PopulateUserContainer(m_userSocialDataManagerObject.searchedUsers[index], (UserConstants.UserType)m_userSocialDataManagerObject.searchedUsersType[index], index);
    }

    public void LoadNextPage()
    {
        m_proccessingRequest = true;
        // The page number comes from the last response's currentPage plus one, and the search uses
        // whatever text is in the field now.
        m_userSocialDataManagerObject.SearchUserByName(searchFieldInput.value, m_userSocialDataManagerObject.getUsersResponseObject.currentPage + 1);
    }
}

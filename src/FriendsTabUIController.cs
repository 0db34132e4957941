/*
 * Shows friend requests and friends together in one pooled scroll. OnEnable clears the grid,
 * subscribes to the Facebook-status and friend-search events, and asks UserSocialDataManager for
 * page 1 of friend requests; OnFriendSearchComplete then sizes or builds the scroll through
 * GenericTableHandler. The table calls PopulateScrollItemWithData for each row it shows and
 * LoadNextPage when it wants more data. m_proccessingRequest is the flag shared by these paths to
 * hold off paging while a request is running, and OnDisable unsubscribes and empties the manager's
 * lists.
 */
using System.Linq;
using GameSparks.Api.Messages;
using UnityEngine;

public class FriendsTabUIController : MonoBehaviour, IManipulateItemsInScroll
{
    #region UIVariables
    public GameObject facebookConnectGameobject;
    public GameObject noFriendsMessageGameobject;
    public UILabel noFriendsMessageLabel;
    public UILabel connectFacebookMessageLabel;
    public GenericTableHandler tableHandler;    
    #endregion

    private UserRegistrationManager m_userRegistrationManagerObject;
    private UserSocialDataManager m_userSocialDataManagerObject;
    private UserFacebookConnectManager m_userFacebookConnectManager;
    /// <summary>
    /// Set true when a request starts and false when the search-complete event arrives;
    /// LoadNextPage does nothing while it is true.
    /// </summary>
    private bool m_proccessingRequest;

    /// <summary>
    /// Unity Awake function
    /// </summary>
    private void Awake()
    {
        m_userRegistrationManagerObject = UserRegistrationManager.Instance;
        m_userSocialDataManagerObject = UserSocialDataManager.GetUserSocialDataManager();
        m_userFacebookConnectManager = UserFacebookConnectManager.GetUserFacebookConnectManager();
    }

    /// <summary>
    /// Unity OnEnable function
    /// </summary>
    private void OnEnable()
    {
        tableHandler.ClearGrid();
        facebookConnectGameobject.SetActive(false);
        noFriendsMessageGameobject.SetActive(false);
        m_userFacebookConnectManager.facebookStatusChanged += FacebookConnectedEvent;
        m_userSocialDataManagerObject.friendsSearchCompleteEvent += OnFriendSearchComplete;  
        // Set before the first request, so LoadNextPage calls made while page 1 is loading are
        // ignored.
        m_proccessingRequest = true;
        m_userSocialDataManagerObject.GetFriendRequest(1);                
        LoadingManager.Instance.ShowLoading (true, "Getting friends");        
    }    

    /// <summary>
    /// Unity OnDisable function
    /// </summary>
    private void OnDisable()
    {
        m_userFacebookConnectManager.facebookStatusChanged -= FacebookConnectedEvent;
        m_userSocialDataManagerObject.friendsSearchCompleteEvent -= OnFriendSearchComplete;
        // Emptying the shared lists here means the next OnEnable starts counting rows from zero
        // instead of adding to old data.
        m_userSocialDataManagerObject.friendRequest.Clear();
        m_userSocialDataManagerObject.friends.Clear();
    }

    /// <summary>
    /// Connect Facebook on facebook button press.
    /// </summary>
    public void ConnectFacebook()
    {        
        LoadingManager.Instance.ShowLoading(true, "Please wait...");
        SoundManager.instance.PlaySound(26);
        m_userFacebookConnectManager.FbConnect();
    }

    /// <summary>
    /// Handles the facebook connected event
    /// </summary>
    private void FacebookConnectedEvent()
    {
        // An empty facebookId means the account isn't linked, so the connect prompt is shown;
        // otherwise the prompt is hidden and both labels switch to no-friends wording.
        if(m_userRegistrationManagerObject.currentUser.scriptData.facebookId.Equals(string.Empty))
        {
            connectFacebookMessageLabel.text = UITextMessages.facebookConnectMessage;
            facebookConnectGameobject.SetActive(true);
        }
        else
        {
            connectFacebookMessageLabel.text = UITextMessages.noFacebookFriendsFoundMessage;
            noFriendsMessageLabel.text = UITextMessages.noSocialFriendsAtAllMessage;            
            facebookConnectGameobject.SetActive(false);
        }
    }

    /// <summary>
    /// Search friend button press
    /// </summary>
    public void SearchUserButtonClicked()
    {        
        SoundManager.instance.PlaySound(27);
        ScreenTransitionManager.screenTransitionManager.GotoNextScreen(ScreenPrefabNames.SearchUserScreen);
    }

    /// <summary>
    /// Handles the friends search complete event
    /// </summary>
    /// <param name="requestType">Request type</param>
    /// <param name="hasErrors">Has errors</param>
    private void OnFriendSearchComplete(string requestType,bool hasErrors)
    {
        LoadingManager.Instance.ShowLoading(false,"Please wait...");
        m_proccessingRequest = false;
        // On error the scroll is left as it is; only the loading overlay and the processing flag
        // are reset.
        if(!hasErrors)            
            CreateItemsInScroll(requestType);
    }

    /// <summary>
    /// Creates the items in scroll.
    /// </summary>
    private void CreateItemsInScroll(string requestType)
    {                
        // Sorting and the empty-state messages apply only to the "Friends" result; other request
        // types go straight to recounting the rows.
        if (requestType.Equals("Friends"))
        {
            if(m_userSocialDataManagerObject.friends.Count > 0 || m_userSocialDataManagerObject.friendRequest.Count > 0)
            {                
                // The sorted lists are assigned back to the manager, so PopulateScrollItemWithData
                // reads them in displayName order.
                m_userSocialDataManagerObject.friends = m_userSocialDataManagerObject.friends.OrderBy(o => o.displayName).ToList();
                m_userSocialDataManagerObject.friendRequest = m_userSocialDataManagerObject.friendRequest.OrderBy(o => o.displayName).ToList();
                noFriendsMessageGameobject.SetActive(false);
                facebookConnectGameobject.SetActive(false);
            }
            else
            {
                noFriendsMessageLabel.text = UITextMessages.noPOWFriendsMessage;
                noFriendsMessageGameobject.SetActive(true);
                // With no data at all, this reuses the Facebook handler to choose between the
                // connect prompt and the no-friends text.
                FacebookConnectedEvent();
            }        
        }
        UpdateLabels();

        // count adds one heading row when requests exist, plus one separator row when friends also
        // exist. Example: 2 requests and 3 friends give count 2 and 7 rows; 0 requests and 3
        // friends give count 0 and 3 rows.
        int count = 0;
        if (m_userSocialDataManagerObject.friendRequest.Count > 0)
        {
            ++count;
            if (m_userSocialDataManagerObject.friends.Count > 0)
                ++count;
        }
            
        int totalItemInScroll = m_userSocialDataManagerObject.friends.Count + m_userSocialDataManagerObject.friendRequest.Count + count;
        
        // New pooled items are made only while the pool is empty or below poolSize; once it is
        // full, just listSize changes and the existing items are reused.
        if(tableHandler.itemList.Count == 0 || tableHandler.itemList.Count < tableHandler.poolSize)
        {
            tableHandler.InstantiateScroll(totalItemInScroll,this);
        }            
        else
            tableHandler.listSize = totalItemInScroll;
    }

    /// <summary>
    /// Populates the scroll item with data.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="index">Index.</param>
    public void PopulateScrollItemWithData(GameObject obj, int index)
    {
        obj.name = "item_" + index;
        // Row layout: index 0 is the request heading when requests exist, rows 1..R are requests,
        // R+1 is the separator, and friends follow from R+2. Example with R=2, F=3: 0 heading, 1
        // and 2 requests, 3 separator, 4 to 6 friends.
        if (index == 0)
        {
            if(m_userSocialDataManagerObject.friendRequest.Count > 0)
                obj.GetComponent<FriendsContainerUIController>().ManageScollSection(null, UserConstants.UserType.FriendRequest, index, 1);
            else if(m_userSocialDataManagerObject.friends.Count > 0)
                obj.GetComponent<FriendsContainerUIController>().ManageScollSection(m_userSocialDataManagerObject.friends[index], UserConstants.UserType.Friends, index, 0);
        } else if(m_userSocialDataManagerObject.friendRequest.Count >= index)
        {
            obj.GetComponent<FriendsContainerUIController>().ManageScollSection(m_userSocialDataManagerObject.friendRequest[index - 1], UserConstants.UserType.FriendRequest, index, 0);
        }else if(m_userSocialDataManagerObject.friendRequest.Count > 0 && index == (m_userSocialDataManagerObject.friendRequest.Count+1))
        {
            obj.GetComponent<FriendsContainerUIController>().ManageScollSection(null, UserConstants.UserType.Friends, index, 2);
        }else if(m_userSocialDataManagerObject.friendRequest.Count > 0 && (index - (m_userSocialDataManagerObject.friendRequest.Count+2)) >= 0 && (m_userSocialDataManagerObject.friends.Count > (index - (m_userSocialDataManagerObject.friendRequest.Count+2))))
        {
            obj.GetComponent<FriendsContainerUIController>().ManageScollSection(m_userSocialDataManagerObject.friends[index - (m_userSocialDataManagerObject.friendRequest.Count+2)], UserConstants.UserType.Friends, index, 0);
        }else if(m_userSocialDataManagerObject.friendRequest.Count <= 0 && (m_userSocialDataManagerObject.friends.Count > index))
        {
            obj.GetComponent<FriendsContainerUIController>().ManageScollSection(m_userSocialDataManagerObject.friends[index], UserConstants.UserType.Friends, index, 0);
        }
    }

    /// <summary>
    /// Event capture for LoadDataevent from   GenericTableHandler
    /// </summary>
    public void LoadNextPage()
    {    
        if (!m_proccessingRequest)
        {      
            m_proccessingRequest = true;             
            // Request pages are fetched first; friend pages are fetched only once every request
            // page has been loaded. A totalPages of 0 means there is nothing to page through.
            if (m_userSocialDataManagerObject.getFriendRequestObject.currentPage < m_userSocialDataManagerObject.getFriendRequestObject.totalPages && m_userSocialDataManagerObject.getFriendRequestObject.totalPages != 0)
            {
                m_userSocialDataManagerObject.GetFriendRequest(m_userSocialDataManagerObject.getFriendRequestObject.currentPage + 1);                
            }
            else if (m_userSocialDataManagerObject.getFriendsResponseObject != null && m_userSocialDataManagerObject.getFriendsResponseObject.currentPage < m_userSocialDataManagerObject.getFriendsResponseObject.totalPages && m_userSocialDataManagerObject.getFriendsResponseObject.totalPages != 0)
            {                
                m_userSocialDataManagerObject.GetFriends(m_userSocialDataManagerObject.getFriendsResponseObject.currentPage + 1);
            }
        }
    }

    /// <summary>
    /// Updates the labels.
    /// </summary>
    private void UpdateLabels()
    {
        // Recomputes label size and anchors after the text changes; the Facebook message is
        // limited to two lines.
        noFriendsMessageLabel.MakePixelPerfect();
        noFriendsMessageLabel.ResetAnchors();
        connectFacebookMessageLabel.maxLineCount = 2;
        connectFacebookMessageLabel.MakePixelPerfect();
        connectFacebookMessageLabel.ResetAndUpdateAnchors();
    }
}

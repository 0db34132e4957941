/*
 * Keeps the player's social lists (friends, incoming friend requests and user search results) and
 * fetches them from the server page by page. One shared instance comes from
 * GetUserSocialDataManager. Each fetch stores its last page response, and that response's
 * totalPages decides whether a later page may be requested. Page 1 replaces a list and later pages
 * extend it. Results and failures are reported through the public Action fields, which callers
 * assign and which are invoked only when set. Failed requests also show a popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using Newtonsoft.Json;
using MivoNor.Utils;
public class UserSocialDataManager {

    /// <summary>
    /// Backing instance for GetUserSocialDataManager, created on the first call and never reset
    /// here.
    /// </summary>
    private static UserSocialDataManager userSocialDataManager = null;
    int friendDataPageCount;

    public Action userSearchCompletedEvent;
    public Action<string> requestSentEvent;
    public Action<UserConstants.UserType> friendRequestRespondEvent;
    /// <summary>
    /// Receives the list name ("FriendRequest" or "Friends") and true when the fetch failed.
    /// </summary>
    public Action<string,bool> friendsSearchCompleteEvent;

    public List<UserModel> friends;
    public List<UserModel> friendRequest;

    public List<UserModel> searchedUsers;
    /// <summary>
    /// Parallel to searchedUsers: entry i gives the friend type of searchedUsers[i], because both
    /// are replaced or extended together.
    /// </summary>
    public List<int> searchedUsersType;

    public UserModel selectedUserObject;
    public UserConstants.UserType selectedUserType;
    public string selectedUserId;

    /// <summary>
    /// Last page responses. Their totalPages gate requests for later pages, while page 1 is always
    /// allowed, even before any response exists.
    /// </summary>
    public GetUsersResponse getUsersResponseObject;
    public GetUsersResponse getFriendsResponseObject;
    public GetUsersResponse getFriendRequestObject;

    /// <summary>
    /// Every list starts empty so that AddRange and Clear work before the first fetch.
    /// </summary>
    UserSocialDataManager()
    {
        friends = new List<UserModel>();
        friendRequest = new List<UserModel>();
        searchedUsers = new List<UserModel>();
        searchedUsersType = new List<int>();
    }

    public static UserSocialDataManager GetUserSocialDataManager()
    {
        if (userSocialDataManager == null)
        {
            userSocialDataManager = new UserSocialDataManager();
        }
        return userSocialDataManager;
    }

    /// <summary>
    /// Requests one page of 20 incoming friend requests; a page beyond the last known totalPages is
    /// ignored without notice. When the final page arrives, or there are no requests at all, the
    /// friends list is fetched from page 1, so loading requests also refreshes friends.
    /// </summary>
    public void GetFriendRequest(int pageNumber = 1)
    {
        if (pageNumber == 1 || (getFriendRequestObject != null && pageNumber <= getFriendRequestObject.totalPages))
        {
            new GameSparks.Api.Requests.LogEventRequest_GetFriends()
            .Set_dataType("FriendRequest")
            .Set_entryCount(20)
            .Set_offset(pageNumber)
            .Send((response) => {
                if (!response.HasErrors)
                {
                    getFriendRequestObject = JsonConvert.DeserializeObject<GetUsersResponse>(response.ScriptData.JSON);

                    // After page 1, the list is the response's own userList instance, and later
                    // pages append to it.
                    if (getFriendRequestObject.currentPage == 1)
                    {
                        friendRequest = getFriendRequestObject.userList;
                    }
                    else
                    {
                        friendRequest.AddRange(getFriendRequestObject.userList);
                    }

                    if (getFriendRequestObject.currentPage == getFriendRequestObject.totalPages || getFriendRequestObject.totalPages == 0)
                    {
                        GetFriends();
                    }

                    if (friendsSearchCompleteEvent != null)
                    {
                        friendsSearchCompleteEvent.Invoke("FriendRequest",false);
                    }
                }
                else
                {
                    // On failure, the event is raised with the error flag before the popup is
                    // shown.
                    if (friendsSearchCompleteEvent != null)
                    {
                        friendsSearchCompleteEvent.Invoke("FriendRequest", true);
                    }
                    if (response.Errors.GetString("error") == "timeout")
                    {
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                    }
                    else
                    {
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                    }
                }
            });
        }
    }

    /// <summary>
    /// Same paging as GetFriendRequest, applied to the friends list, with no further fetch chained.
    /// </summary>
    public void GetFriends(int pageNumber = 1)
    {
        if(pageNumber == 1 || (getFriendsResponseObject != null && pageNumber <= getFriendsResponseObject.totalPages))
        {
            new GameSparks.Api.Requests.LogEventRequest_GetFriends()
            .Set_dataType("Friends")
            .Set_entryCount(20)
            .Set_offset(pageNumber)
            .Send((response) => {
                if (!response.HasErrors)
                {
                    getFriendsResponseObject = JsonConvert.DeserializeObject<GetUsersResponse>(response.ScriptData.JSON);

                    if (getFriendsResponseObject.currentPage == 1)
                    {
                        friends = getFriendsResponseObject.userList;
                    }
                    else
                    {
                        friends.AddRange(getFriendsResponseObject.userList);
                    }
                    if (friendsSearchCompleteEvent != null)
                    {
                        friendsSearchCompleteEvent.Invoke("Friends",false);
                    }
                }
                else
                {
                    if (response.Errors.GetString("error") == "timeout")
                    {
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                    }
                    else
                    {
                        MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                    }
                    if (friendsSearchCompleteEvent != null)
                    {
                        friendsSearchCompleteEvent.Invoke("Friends", true);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Searches users by name, 25 per page, and hands the response to UserSearchComplete. The page
    /// gate uses totals from the previous search, whatever name that search was for.
    /// </summary>
    public void SearchUserByName(string nameToSearch, int pageNumber = 1)
    {
        if(pageNumber == 1 || (getUsersResponseObject != null && pageNumber <= getUsersResponseObject.totalPages))
        {
            new GameSparks.Api.Requests.LogEventRequest_GetUsers()
            .Set_nameToSearch(nameToSearch)
            .Set_offset(pageNumber)
            .Set_entryCount(25)
            .Send(UserSearchComplete);
        }
    }

    /// <summary>
    /// Sends a friend request and reports a status through requestSentEvent: "success", "failure",
    /// or "Already Exists", which shows no popup.
    /// </summary>
    public void SendFriendRequest(string friendName, string friendId)
    {
        new GameSparks.Api.Requests.LogEventRequest_SendFriendRequest()
        .Set_friendName(friendName)
        .Set_friendUserId(friendId)
        .Send((response) => {
            string status = string.Empty;
            if (!response.HasErrors)
            {
                status = "success";
            }
            else
            {
                status = "failure";
                Debug.Log("Request can't be sent and error is " + response.Errors.JSON);
                Debug.Log("Request can't be sent and error is " + response.Errors.GetString("Error"));
                // The timeout check reads the lowercase error key, and the duplicate check reads
                // the capitalised Error key.
                if (response.Errors.GetString("error") == "timeout")
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                }
                else if(response.Errors.GetString("Error") == "Request already exist")
                {
                    status = "Already Exists";
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                }
            }
            if (requestSentEvent != null)
            {
                Debug.Log("Status " + status + "count ");
                requestSentEvent(status);
            }
        });
    }

    /// <summary>
    /// Answers a friend request with friendRequestCode and, on success, reports the resulting
    /// relation. The status starts as Friends and is set from the code only when usersList contains
    /// userModel: code 0 gives Friends, any other code gives NonFriend.
    /// </summary>
    public void RespondFriendRequest(UserModel userModel,int friendRequestCode,List<UserModel> usersList,int index)
    {
        new GameSparks.Api.Requests.LogEventRequest_AnswerFriendRequest()
        .Set_friendName(userModel.displayName)
        .Set_friendUserId(userModel.userId)
        .Set_friendRequestReplyCode(friendRequestCode)
        .Send((response) => {
            if (!response.HasErrors)
            {
                UserConstants.UserType status = UserConstants.UserType.Friends;
                if (usersList.Contains(userModel))
                {
                    if(friendRequestCode == 0)
                    {
                        status = UserConstants.UserType.Friends;
                    }
                    else
                    {
                        status = UserConstants.UserType.NonFriend;
                    }
                }
                if (friendRequestRespondEvent != null)
                {
                    friendRequestRespondEvent(status);
                }
            }
            else
            {
                if (response.Errors.GetString("error") == "timeout")
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
                }
                else
                {
                    MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
                }
                Debug.Log("Request can't be sent and error is " + response.Errors.JSON);
            }
        });

    }

    /// <summary>
    /// Callback for SearchUserByName. Page 1 replaces searchedUsers and searchedUsersType, and
    /// later pages append to both before userSearchCompletedEvent fires.
    /// </summary>
    void UserSearchComplete(GSTypedResponse response)
    {
        if (!response.HasErrors)
        {
            getUsersResponseObject = JsonConvert.DeserializeObject<GetUsersResponse>(response.ScriptData.JSON);

            if (getUsersResponseObject.currentPage == 1)
            {
                searchedUsers = getUsersResponseObject.userList;
                searchedUsersType = getUsersResponseObject.friendTypeData;
            }
            else
            {
                searchedUsers.AddRange(getUsersResponseObject.userList);
                searchedUsersType.AddRange(getUsersResponseObject.friendTypeData);
            }
            if (userSearchCompletedEvent != null)
            {
                userSearchCompletedEvent();
            }
        }
        else
        {
            Debug.LogWarning("Error Fetching user is " + response.Errors.JSON);
            if (response.Errors.GetString("error") == "timeout")
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
            }
            else
            {
                MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, AlertMessages.GeneralError, "Yes", "No", "OK");
            }
        }
    }

    /// <summary>
    /// Empties the lists but keeps the stored page responses, so page limits from earlier fetches
    /// still apply to the next request beyond page 1.
    /// </summary>
    public void ClearData()
    {
        friends.Clear();
        friendRequest.Clear();
        searchedUsers.Clear();
        searchedUsersType.Clear();
    }
}

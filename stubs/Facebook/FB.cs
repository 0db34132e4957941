// Stand-in for the Facebook SDK for Unity's FB class (namespace Facebook.Unity): init, sign-in,
// sign-out, Graph API calls and the feed share dialog, as the game calls them. No network: every
// answer comes from the stand-in's own control surface below, which only tests and host/ use:
//   FB.NextLoginResult  answer to the next LogInWithReadPermissions/LogInWithPublishPermissions
//                       call, used once (StandInResult.SignedIn(userId, token), .Failed(error),
//                       .Cancel()); when null the login is cancelled, so by default nobody signs in.
//   FB.GraphResponder   answers FB.API(query, method, form); when null the answer is an error.
//   FB.NextShareResult  answer to the next FeedShare, used once; when null the dialog is cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        POST
    }

    public static class FB
    {
        public static ILoginResult NextLoginResult;
        public static Func<string, HttpMethod, WWWForm, IGraphResult> GraphResponder;
        public static IShareResult NextShareResult;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            ILoginResult result = NextLoginResult ?? StandInResult.Cancel();
            NextLoginResult = null;
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && result.AccessToken != null)
                AccessToken.CurrentAccessToken = result.AccessToken;
            if (callback != null)
                callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            IGraphResult result = GraphResponder != null
                ? GraphResponder(query, method, formData)
                : StandInResult.Failed("No network");
            if (callback != null)
                callback(result);
        }

        public static void FeedShare(Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, FacebookDelegate<IShareResult> callback = null)
        {
            IShareResult result = NextShareResult ?? StandInResult.Cancel();
            NextShareResult = null;
            if (callback != null)
                callback(result);
        }
    }
}

// Stand-in for the Facebook SDK's AccessToken (namespace Facebook.Unity): the current session's
// token, set by a successful FB login and cleared by FB.LogOut.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
    }
}

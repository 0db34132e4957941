// Stand-in for the Facebook SDK's result interfaces (namespace Facebook.Unity): IResult,
// ILoginResult, IGraphResult, IShareResult, with the members the game reads. StandInResult is the
// stand-in's own answer object that tests hand to FB.NextLoginResult, FB.GraphResponder and
// FB.NextShareResult.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public class StandInResult : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }

        // A signed-in login answer for that Facebook user.
        public static StandInResult SignedIn(string userId, string token)
        {
            StandInResult result = new StandInResult();
            result.AccessToken = new AccessToken(token, userId);
            result.ResultDictionary["user_id"] = userId;
            result.ResultDictionary["access_token"] = token;
            result.RawResult = "{\"user_id\":\"" + userId + "\",\"access_token\":\"" + token + "\"}";
            return result;
        }

        // A successful Graph API or share answer whose body is rawResult (JSON).
        public static StandInResult Succeeded(string rawResult)
        {
            StandInResult result = new StandInResult();
            result.RawResult = rawResult;
            return result;
        }

        public static StandInResult Failed(string error)
        {
            StandInResult result = new StandInResult();
            result.Error = error;
            result.ResultDictionary["error"] = error;
            result.RawResult = "{\"error\":\"" + error + "\"}";
            return result;
        }

        public static StandInResult Cancel()
        {
            StandInResult result = new StandInResult();
            result.Cancelled = true;
            result.ResultDictionary["cancelled"] = true;
            result.RawResult = "{\"cancelled\":true}";
            return result;
        }

        public override string ToString()
        {
            return RawResult ?? string.Empty;
        }
    }
}

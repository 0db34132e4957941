// The tests' GameSparks server: the stand-in hands it each request; it records them and answers from
// the test's own data (its users, and the answers a test routes by event key or request class).
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Server
{
    public readonly List<GSData> Requests = new List<GSData>();
    public readonly Dictionary<string, JObject> Users = new Dictionary<string, JObject>();
    public readonly Dictionary<string, Func<GSData, object>> Routes = new Dictionary<string, Func<GSData, object>>();

    /// <summary>A user as the server keeps it (UserModel's fields).</summary>
    public static JObject User(string id, string name, object scriptData = null)
    {
        JObject user = JObject.FromObject(new { userId = id, displayName = name, authToken = "t-" + id, leaderBoardBracket = "3" });
        JObject data = JObject.FromObject(new { emailId = id + "@mail.test", facebookId = "", profilePicURL = "", rating = 500, userGameType = 1 });
        if (scriptData != null)
            data.Merge(JObject.FromObject(scriptData));
        user["scriptData"] = data;
        return user;
    }

    /// <summary>Answers key (an event key or a request class such as ".AuthenticationRequest") with answer(request).</summary>
    public void On(string key, Func<GSData, object> answer)
    {
        Routes[key] = answer;
    }

    /// <summary>The requests sent with this event key or class.</summary>
    public List<GSData> Sent(string key)
    {
        return Requests.Where(r => Key(r) == key || r.GetString("@class") == key).ToList();
    }

    static string Key(GSData request)
    {
        return request.GetString("eventKey") ?? request.GetString("@class");
    }

    public static object ScriptData(object data)
    {
        return new { scriptData = data };
    }

    public static object Error(object errors)
    {
        return new { error = errors };
    }

    public GSData Answer(GSData request)
    {
        Requests.Add(request);
        Func<GSData, object> route;
        object answer;
        if (Routes.TryGetValue(Key(request), out route) || Routes.TryGetValue(request.GetString("@class"), out route))
            answer = route(request);
        else if (Key(request) == "GetUserById" && Users.ContainsKey(request.GetString("userId") ?? ""))
            answer = ScriptData(new { userObject = Users[request.GetString("userId")] });
        else if (Key(request) == "UpdateUser")
        {
            JObject user = JObject.Parse(request.GetString("UserObj"));
            Users[(string)user["userId"]] = user;
            answer = ScriptData(new { });
        }
        else
            answer = ScriptData(new { });
        return GSServer.Parse(JsonConvert.SerializeObject(answer));
    }
}

/*
 * Response shapes: an offline game reply wrapping a challenge instance id, and a timestamped
 * player message that may show as a pop-up.
 */
using UnityEngine;

public class OfflineGameResponseModel
{
    public ChallengeData data;
    string messageId = string.Empty;
    string playerId = string.Empty;
    bool notification;
}

public class ChallengeData
{
    public string challengeInstanceId = string.Empty;
}

public class PlayerMessage
{
    public long timeOfMessage;
    public bool popUp;
    public string message;
}

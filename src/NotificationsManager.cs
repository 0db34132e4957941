/*
 * Listens for GameSparks script messages while enabled, parses each payload's JSON into a Message
 * and passes it on through the static OnMessageRecieved event. It also disconnects GameSparks when
 * the app loses focus and reconnects when focus returns.
 */
using MivoNor.Utils;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Newtonsoft.Json;
using System;

/// <summary>
/// Class for managing Notifications in the game
/// </summary>
public class NotificationsManager : MonoSingleton<NotificationsManager>
{
  
    public delegate void MessageRecieved(Message message);
    public static event MessageRecieved OnMessageRecieved;


    /// <summary>
    /// Set on the first loss of focus and never cleared, so every later focus gain calls Reconnect.
    /// </summary>
    private bool hasDisconnected;

    protected void OnEnable()
    {
        // Added in OnEnable and removed in OnDisable, so a disabled manager stops handling
        // messages.
        GameSparks.Api.Messages.ScriptMessage.Listener += MessageHandler;
    }

    protected void OnDisable()
    {
        GameSparks.Api.Messages.ScriptMessage.Listener -= MessageHandler;
    }



    protected void OnApplicationFocus(bool isFocused)
    {
        // reconnect gamesparks when in focus, disconnect when out.
        if (isFocused)
        {
            try
            {
                if (hasDisconnected)
                {
                    GS.Reconnect();
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }
        else
        {
            GS.Disconnect();
            hasDisconnected = true;
        }
    }




    private void MessageHandler(ScriptMessage message)
    {
        // Every message is parsed, whatever its ExtCode, and listeners receive the deserialized
        // object.
        var parsedMessage = JsonConvert.DeserializeObject<Message>(message.Data.JSON);
        switch (message.ExtCode)
        {
            case "InGameMessage":
                break;
        }
        if (OnMessageRecieved != null)
        {
            OnMessageRecieved(parsedMessage);
        }
    }
}

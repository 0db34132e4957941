/*
 * Data holder pairing a message type and action with a game, its owner and game id.
 */
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;

public class Message
{
    public string messageType;
    public string action;
    public Game game;
    public string owner;
    public string gameId;
}

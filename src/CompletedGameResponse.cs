/*
 * Wraps a list of completed match records as one deserializable object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class CompletedGameResponse
{
    public List<GameRecord> completedGames;
}

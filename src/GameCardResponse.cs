/*
 * Wraps a list of game card models as one deserializable object.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class GameCardResponse
{
    public List<GameCardModel> gameCards;
}

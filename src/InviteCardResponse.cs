/*
 * Wraps a list of invite card models as one deserializable object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class InviteCardResponse
{
    public List<InviteCardModel> inviteCards;
}

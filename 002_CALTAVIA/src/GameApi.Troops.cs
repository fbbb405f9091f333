/*
 * Thin request wrappers that build a network request, hand it to Client.Send and return whatever
 * Send returns. The file also declares the Troops dictionary and the events that the
 * StartFeatureTroops handlers raise.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public partial class GameApi
{

    /// <summary>
    /// shieldLossOk comes first here but is passed last to each request constructor; keep the two
    /// orders in step when adding parameters.
    /// </summary>
    public DispatchTroops DispatchTroops(bool shieldLossOk, int vehicleId, int x, int y, IDictionary<string, int> troops, bool hero, int[] boostIds)
    {
        return Client.Send(new DispatchTroops(vehicleId, x, y, troops, hero, boostIds, shieldLossOk));
    }

    public DispatchSpy DispatchSpy(bool shieldLossOk, int x, int y)
    {
        return Client.Send(new DispatchSpy(x, y, shieldLossOk));
    }

    /// <summary>
    /// Each resource amount defaults to 0, so callers name only the types they send.
    /// </summary>
    public DispatchResources DispatchResources(bool shieldLossOk, long targetPlayerId, long type_1 = 0, long type_2 = 0, long type_3 = 0, long type_4 = 0, long type_5 = 0)
    {
        return Client.Send(new DispatchResources(targetPlayerId, type_1,type_2,type_3,type_4,type_5, shieldLossOk));
    }

    public SpeedupTroops SpeedupTroops(string id, string itemId)
    {
        return Client.Send(new SpeedupTroops(id, itemId));
    }

    public RecallTroops RecallTroops(string id, bool free = false, bool useCredits = false)
    {
        return Client.Send(new RecallTroops(id, free, useCredits));
    }

    public GetTroopsInfo GetTroopsInfo(string id)
    {
        return Client.Send(new GetTroopsInfo(id));
    }

    /// <summary>
    /// Keyed by troop id and filled from server messages by StartFeatureTroops.
    /// </summary>
    public Dictionary<string, PlayerTroops> Troops { get; private set; }

    public event TroopsAddedHandler OnPlayerTroopsAdded;
    public event TroopsUpdatedHandler OnPlayerTroopsUpdated;
    public event TroopsRemovedHandler OnPlayerTroopsRemoved;
    public event TroopsInfoHandler OnTroopsInfo;
    public event ResourceInfoHandler OnResourceInfo;
    public event StoryProgressHandler OnStoryProgress;
}

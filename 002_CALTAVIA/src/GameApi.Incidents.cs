/*
 * Keeps a client-side copy of the player's troops and story progress in step with server messages,
 * and wraps two resource-information requests. StartFeatureTroops registers handlers that add,
 * update and remove Troops entries keyed by troop id. The same handlers track which troop carries
 * the dispatched hero and forward each change to the OnPlayerTroops events, and a re-login empties
 * the copy. GetResourceTransferInfo pairs a request with the reply message that carries the same
 * id and reports the outcome through a callback.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using Newtonsoft.Json.Linq;
using DisableLogging;
using UnityEngine;
using System.Collections;

public partial class GameApi
{

    /// <summary>
    /// Creates Troops and Story before hooking any handler, since every handler below reads them.
    /// </summary>
    private void StartFeatureTroops()
    {
        Troops = new Dictionary<string, PlayerTroops>();
        Story = new HashSet<string>();

        OnReLogin += () =>
        {
            if (OnPlayerTroopsRemoved != null)
            {
                // The values are copied and the dictionary is cleared first, so removal listeners
                // already see an empty Troops while being told about the old entries.
                IEnumerable<PlayerTroops> toRemove = new List<PlayerTroops>(Troops.Values);
                Troops.Clear();
                foreach (PlayerTroops pt in toRemove)
                {
                    OnPlayerTroopsRemoved(pt);
                }
            }
            else
            {
                Troops.Clear();
            }
        };

        TroopsAdded.OnEvent += data =>
        {
            var newTroops = new PlayerTroops(data.Data);
            Troops[data.Data.Id] = newTroops;
   
            // The flag is set when this id matches the hero's dispatched id; later moves arrive
            // through the HeroDispatched handler below.
            newTroops.HeroPresent = data.Data.Id.Equals(Hero.Dispatched);


            if (OnPlayerTroopsAdded != null)
            {
                OnPlayerTroopsAdded(newTroops);
            }
        };

        CALTAVIA.Network.Messages.HeroDispatched.OnEvent += data =>
        {
            foreach(PlayerTroops troop in Troops.Values)
            {
                // Only troops whose flag actually flips raise an update: moving the hero from
                // troop A to troop B notifies A and B and no other troop.
                var hero = troop.Id.Equals(data.Data.NewValue);
                if (hero != troop.HeroPresent)
                {
                    troop.HeroPresent = hero;
                    if (OnPlayerTroopsUpdated != null)
                    {
                        OnPlayerTroopsUpdated(troop);
                    }
                }
            }
        };

        TroopsUpdated.OnEvent += data =>
        {
            PlayerTroops playerTroops;
            // Updates for ids not in the dictionary are dropped rather than creating new entries.
            if (Troops.TryGetValue(data.Data.Id, out playerTroops))
            {
                playerTroops.Update(data.Data);

                if (OnPlayerTroopsUpdated != null)
                {
                    OnPlayerTroopsUpdated(playerTroops);
                }
            }
        };

        TroopsRemoved.OnEvent += data =>
        {
            PlayerTroops playerTroops;
            if (Troops.TryGetValue(data.Data.Id, out playerTroops))
            {
                Troops.Remove(data.Data.Id);

                if (OnPlayerTroopsRemoved != null)
                {
                    OnPlayerTroopsRemoved(playerTroops);
                }
            }
        };

        TroopsInfo.OnEvent += data =>
        {
            if (OnTroopsInfo != null)
            {
                OnTroopsInfo(data.Data);
            }
        };

        StoryProgress.OnEvent += data =>
        {
            DisableLogging.Logger.Log("StoryProgress ?" + data.Data.Id);
            // HashSet.Add returns false for an id already recorded, so listeners hear about each
            // story id only once.
            if (Story.Add(data.Data.Id))
            {
                if (OnStoryProgress != null)
                {
                    DisableLogging.Logger.Log("StoryProgress !" + data.Data.Id);
                    OnStoryProgress(data.Data.Id);
                }
            }
        };

        CALTAVIA.Network.Messages.ResourceInfo.OnEvent += data =>
        {
            if (OnResourceInfo != null)
            {
                OnResourceInfo(data.Data);
            }
        };
    }

    public HashSet<string> Story { get; private set; }

    [Obsolete("You probably want to use WorldMapTroops.GetIdlingTroopOnCoord instead which has a more accurate state.")]
    public PlayerTroops GetIdlingTroopOnCoord(int x, int y)
    {
        foreach (var item in Troops)
        {
            DisableLogging.Logger.Log(item.Key + " " + item.Value.Action);
            // Returns the first match in dictionary enumeration order, or null when no idling
            // troop stands on those coordinates.
            if (item.Value.Idling && item.Value.X == x && item.Value.Y == y)
            {
                return item.Value;
            }
        }
        return null;
    }

    public bool OperationLimitReached
    {
        get
        {
            // True once the troop count reaches the troopsCount modifier cast to int; for example,
            // a limit of 3 with 3 troops counts as reached.
            int numTroops = Instance.Troops.Count;
            int maximumTroops = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.troopsCount);
            return numTroops >= maximumTroops;
        }
    }

    public GetResourceInfo GetResourceInfo(int x, int y)
    {
        return Client.Send(new GetResourceInfo(x, y));
    }

    public GetResourceTransferInfo GetResourceTransferInfo(long id, ResourceTransferInfoHandler callback)
    {
        CALTAVIA.Network.Messages.ResourceTransferInfo reply = null;

        // Keeps only the last ResourceTransferInfo message whose id matches this transfer;
        // messages for other ids are ignored.
        CALTAVIA.Network.Messages.ResourceTransferInfo.EventHandler handler= data =>
        {
            if(data.Data.Id == id)
            {
                reply = data;
            }
        };
        // The handler is subscribed before sending so an early reply is caught, and it is removed
        // in OnFinished so it is dropped once the request ends.
        CALTAVIA.Network.Messages.ResourceTransferInfo.OnEvent += handler;

        var GetResourceTransferInfo = Client.Send(new GetResourceTransferInfo(id));
        var request = GetResourceTransferInfo.watch();
        request.OnFinished += success =>
        {
            CALTAVIA.Network.Messages.ResourceTransferInfo.OnEvent -= handler;
            // A failed request passes its error, a success without a matching message passes
            // "no_data", and otherwise the reply data is passed with a null error.
            if (!success)
            {
                callback(request.Error, null);
            }
            else if (reply == null)
            {
                callback("no_data", null);
            }
            else
            {
                callback(null, reply.Data);
            }
        };
        return GetResourceTransferInfo;
    }
}

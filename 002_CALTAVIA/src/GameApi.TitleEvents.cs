/*
 * Keeps the current title state in step with server messages. TitlesStatus stores the status and
 * announces TheDonId, TitlesUpdated rebuilds CurrentTitles from scratch, and TitleAssigned patches
 * it in place. A re-login clears both and raises all three change events with reset values.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public partial class GameApi : MonoBehaviour
{
    public delegate void DonTitleHandler(long playerId);
    public delegate void AssignableTitleHandler(long count);
    public delegate void AssignedTitleHandler(long playerId);

    private void StartFeatureTitles()
    {
        CALTAVIA.Network.Messages.TitlesStatus.OnEvent += data =>
        {
            TitlesStatus = data.Data;

            if (OnTheDonIdUpdated != null)
            {
                OnTheDonIdUpdated(data.Data.TheDonId);
            }
        };

        TitlesUpdated.OnEvent += data =>
        {
            var t = new Titles
            {
                Id = data.Data.Id,
                End = data.Data.End,
                TitleNames = data.Data.Titles,
                Assigned = new Dictionary<long, List<string>>(),
                Available = new List<string>(),
                NumAssigned = data.Data.NumAssigned,
                NumAssignable = data.Data.NumAssignable
            };
            foreach (int i in data.Data.Available)
            {
                t.AddAvailableTitle(i);
            }
            // Each assignment is a player id followed by one or two title indices, and entries
            // shorter than two are skipped; for example, [42, 3, 7] gives player 42 titles 3 and
            // 7.
            foreach (long[] assignment in data.Data.Assigned)
            {
                if (assignment.Length >= 2)
                {
                    t.AddAssignedTitle(assignment[0], (int)assignment[1]);
                }
                if (assignment.Length >= 3)
                {
                    t.AddAssignedTitle(assignment[0], (int)assignment[2]);
                }
            }

            // The whole object is replaced, so any references held to the previous CurrentTitles
            // stop receiving changes.
            CurrentTitles = t;

            if (OnAvailableTitlesChanged != null)
            {
                OnAvailableTitlesChanged(-1);
            }
        };

        TitleAssigned.OnEvent += data =>
        {
            // Assignments carrying a different Id, or arriving before any TitlesUpdated, are
            // ignored.
            if (CurrentTitles != null && CurrentTitles.Id == data.Data.Id)
            {
                // The available title is used up and NumAssigned goes up only when the local
                // player is the eligible player; the assignment itself is recorded either way.
                if (data.Data.EligiblePlayerId == PlayerId)
                {
                    CurrentTitles.RemoveAvailableTitle(data.Data.TitleIndex);
                    CurrentTitles.NumAssigned++;

                    if (OnTitlesUpdated != null)
                    {
                        OnTitlesUpdated(0);
                    }
                }
                CurrentTitles.AddAssignedTitle(data.Data.PlayerId, data.Data.TitleIndex);

                if (OnAssignedTitlesChanged != null)
                {
                    OnAssignedTitlesChanged(data.Data.PlayerId);
                }
            }
        };

        OnReLogin += () =>
        {
            CurrentTitles = null;
            TitlesStatus = null;

            if (OnTitlesUpdated != null)
            {
                OnTitlesUpdated(0);
            }
            if (OnAvailableTitlesChanged != null)
            {
                OnAvailableTitlesChanged(-1);
            }
            if (OnTheDonIdUpdated != null)
            {
                OnTheDonIdUpdated(0);
            }
        };
    }
}

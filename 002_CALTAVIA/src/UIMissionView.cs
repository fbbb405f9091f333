/*
 * Shows the mission screen: achievements, personal (daily) quests and alliance quests, each in its
 * own table. It keeps these in step with the shared game API by subscribing to its quest,
 * achievement and alliance events in Start and unsubscribing in OnDestroy. UpdateLists rebuilds a
 * quest table from the cached quest package. RemoveEntry deletes single rows when a quest is
 * completed or claimed. A once-a-second tick updates the refresh countdowns. It also asks the
 * server for new quests once a package has expired, and flags stop that request from repeating
 * until the matching list has been rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DisableLogging;
using CALTAVIA.Network.Objects;
using UnityEngine;
using ResourceType = CALTAVIA.Network.Messages.ResourceType;

public class UIMissionView : MonoBehaviour
{
    public UITable AchievementsTable;
    public UITable DailyTable;
    public UITable AllianceTable;

    public UILabel RefreshCountdownLabelPlayer;
    public UILabel RefreshCountdownLabelAlliance;

    public GameObject AchievementSubheaderPrefab;
    public GameObject AchievementPrefab;
    public GameObject QuestPrefab;

    public GameObject HasSyndicate;
    public GameObject NoSyndicate;

    /// <summary>
    /// Set after the first achievements build, so later updates clear the table before inserting
    /// again and the first build skips the clear.
    /// </summary>
    private bool AchievementsInitialized;

    /// <summary>
    /// Set by OnTick when a refresh request is sent after expiry, and cleared by UpdateLists for
    /// the matching type, so each expiry triggers at most one request.
    /// </summary>
    private bool NewPlayerQuestsRequested;
    private bool NewAllianceQuestsRequested;

    private void Start()
    {
        // OnTick runs every second, starting one second after Start.
        InvokeRepeating("OnTick", 1f, 1f);

        GameApi.Instance.OnQuestPackage += OnQuestPackage;
        GameApi.Instance.OnQuestComplete += OnQuestComplete;
        GameApi.Instance.OnQuestStatusUpdate += OnQuestUpdate;
        // Fills the achievements table with the data already held before subscribing, so the view
        // is not empty until the next update arrives.
        OnAchievementsUpdated(GameApi.Instance.Achievements);
        GameApi.Instance.OnAchievementsUpdated += OnAchievementsUpdated;

        // Sets the syndicate or no-syndicate objects from the current alliance;
        // HandleOnAllianceStatus keeps them current afterwards.
        if (GameApi.Instance.Alliance != null)
        {
            EnableAllianceObjects();
        }
        else
        {
            DisableAllianceObjects();
        }
        GameApi.Instance.OnAllianceStatusChange += HandleOnAllianceStatus;
    }

    /// <summary>
    /// Rebuilds both quest tables from the cached packages each time the view is shown.
    /// </summary>
    private void OnViewShow()
    {
        UpdateLists(QuestType.AllianceQuests);
        UpdateLists(QuestType.PlayerQuests);
    }

    /// <summary>
    /// The API singleton outlives this view, so every handler added in Start is removed here to
    /// stop events reaching a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        GameApi.Instance.OnAchievementsUpdated -= OnAchievementsUpdated;
        GameApi.Instance.OnQuestPackage -= OnQuestPackage;
        GameApi.Instance.OnQuestComplete -= OnQuestComplete;
        GameApi.Instance.OnAllianceStatusChange -= HandleOnAllianceStatus;
        GameApi.Instance.OnQuestStatusUpdate -= OnQuestUpdate;
    }

    private void HandleOnAllianceStatus(AllianceStatus status)
    {
        if (status != null)
        {
            EnableAllianceObjects();
        }
        else
        {
            DisableAllianceObjects();
        }
    }

    private void EnableAllianceObjects()
    {
        HasSyndicate.SetActive(true);
        NoSyndicate.SetActive(false);
    }

    private void DisableAllianceObjects()
    {
        HasSyndicate.SetActive(false);
        NoSyndicate.SetActive(true);
    }

    /// <summary>
    /// Converts each reward into a display key and value, shows them in one notification, then
    /// removes the completed quest's row; the converted keys must be distinct, as Dictionary.Add
    /// throws on a repeat.
    /// </summary>
    private void OnQuestComplete(QuestType type, Int32 index, IDictionary<ResourceType, Int32> rewards)
    {
        var notification = new Dictionary<string,string>();

        foreach (var pair in rewards)
        {
            var v = UIRewardConverter.Convert(pair.Key, pair.Value);
            notification.Add(v.Key, v.Value);   
        }

        UIViewManager.Instance.ShowNotification(notification);

        RemoveEntry(type, index);
    }

    /// <summary>
    /// Only a status update to CLAIMED removes a row; every other status leaves the table as it is.
    /// </summary>
    private void OnQuestUpdate(QuestType type, Int32 index, PlayerQuest quest)
    {
        if (quest != null && quest.Status == QuestStatusType.CLAIMED)
        {
            RemoveEntry(type, index);
        }
    }

    /// <summary>
    /// Finds rows by the Index stored on each UIMissionEntry, which UpdateLists sets to the quest's
    /// position in the package. Types other than player or alliance quests have no table and are
    /// ignored.
    /// </summary>
    private void RemoveEntry(QuestType type, Int32 index)
    {
        UITable table = null;

        switch (type)
        {
            case QuestType.PlayerQuests:
                table = DailyTable;
                break;

            case QuestType.AllianceQuests:
                table = AllianceTable;
                break;
        }

        if (table != null)
        {
            foreach (var child in table.GetChildList())
            {
                var entry = child.gameObject.GetComponent<UIMissionEntry>();

                if (entry.Index == index)
                {
                    NGUITools.Destroy(entry.gameObject);
                }
            }

            // Repositions the table and refreshes its parent panel so the gap left by the removed
            // row closes.
            table.repositionNow = true;
            table.transform.parent.GetComponent<UIPanel>().Refresh();
        }
    }


    /// <summary>
    /// Rebuilds the whole achievements table: a subheader for each of the six categories, followed
    /// by up to five entries for that category.
    /// </summary>
    private void OnAchievementsUpdated(GameApi.AchievementsData data)
    {
        if (AchievementsInitialized == true)
        {
            UIExtensions.ClearContent(AchievementsTable);
        }

        Logger.Log("Inserting achievements...");

        InsertAchievements(data.Completed, "completed");
        InsertAchievements(data.Buildings, "buildings");
        InsertAchievements(data.Research, "research");
        InsertAchievements(data.Defense, "defense");
        InsertAchievements(data.Units, "units");
        InsertAchievements(data.Other, "other");

        AchievementsTable.repositionNow = true;

        AchievementsInitialized = true;
    }

    /// <summary>
    /// Linear scan of the achievements table by GameObject name; InsertAchievements names each
    /// subheader after its category.
    /// </summary>
    private bool EntryExists(string name)
    {
        foreach (var child in AchievementsTable.GetChildList())
        {
            if (child.gameObject.name == name)
            {
                return true;
            }
        }

        return false;
    }

    private void InsertAchievements(List<PlayerAchievement> achievements, string headerTitle)
    {
        var sub = UIExtensions.AddChildPrefab<UISprite>(AchievementsTable, AchievementSubheaderPrefab);

        // The header text comes from the key "mission.category_" plus the title, for example
        // "mission.category_research".
        sub.transform.GetChild(0).GetComponent<UILabel>().text = GarnetecLocalization.GetFormattedValue("mission.category_" + headerTitle);
        sub.gameObject.name = headerTitle;

        var trimmedList = achievements;

        // Caps each category at its first five achievements; a list of 8 becomes items 0 to 4, and
        // a shorter list is used as is.
        if (trimmedList.Count > 5)
        {
            trimmedList = achievements.GetRange(0, 5);
        }

        foreach (var achievementData in trimmedList)
        {
            var achievement = UIExtensions.AddChildPrefab<UIAchievementEntry>(AchievementsTable, AchievementPrefab);
            achievement.Initialize(achievementData);
        }

        AchievementsTable.repositionNow = true;
    }

    private void OnQuestPackage(QuestType type, GameApi.QuestPackage package)
    {
        UpdateLists(type);
    }

    /// <summary>
    /// Clears the table for the given type and refills it from the cached package, one row per
    /// quest that is not claimed. When the time-skip modifier is above zero, a summary row summing
    /// rewards is placed before the first in-progress or completed quest.
    /// </summary>
    private void UpdateLists(QuestType type)
    {
        GameApi.QuestPackage package = null;
        UITable table = null;
        UIMissionEntry questSummaryEntry = null;
        bool skippable = false;
        Dictionary<string, RewardData> total = null;
        // Counts every quest, claimed ones included, so the index matches the position in
        // package.Quests. With [CLAIMED, NEW, IN_PROGRESS], the two rows get indices 1 and 2.
        int questIndex = 0;

        switch (type)
        {
            case QuestType.PlayerQuests:
                // Clearing the flag lets OnTick send a new request after this package in turn
                // expires.
                NewPlayerQuestsRequested = false;
                table = DailyTable;
                package = GameApi.Instance.PlayerQuests;
                // Quests count as skippable only when the matching skip-limit modifier is above
                // zero.
                skippable = GameApi.Instance.Modifiers.GetModifier(ModifierType.playerQuestTimeSkipLimit) > 0;
                break;

            case QuestType.AllianceQuests:
                NewAllianceQuestsRequested = false;
                table = AllianceTable;
                package = GameApi.Instance.AllianceQuests;
                skippable = GameApi.Instance.Modifiers.GetModifier(ModifierType.allianceQuestTimeSkipLimit) > 0;
                break;
        }

        if (table != null)
        {
            table.ClearContent();

            foreach (var quest in package.Quests)
            {
                if (quest.Status == QuestStatusType.CLAIMED)
                {
                    questIndex += 1;
                    continue;
                }

                if (quest.Status == QuestStatusType.IN_PROGRESS || quest.Status == QuestStatusType.COMPLETED)
                {
                    if (skippable)
                    {
                        // The summary row is created lazily at the first in-progress or completed
                        // quest, so it sits above that quest's own row.
                        if (questSummaryEntry == null)
                        {
                            questSummaryEntry = table.AddChildPrefab<UIMissionEntry>(QuestPrefab);
                            total = new Dictionary<string, RewardData>();
                        }

                        foreach (var reward in quest.Rewards)
                        {
                            // Rewards are merged by "Type.Key". Two quests each giving 100 of the
                            // same key produce one entry worth 200.
                            var resourceKey = reward.Type + "." + reward.Key;

                            RewardData data = null;
                            if (total.TryGetValue(resourceKey, out data) == false)
                            {
                                data = new RewardData() { Type = reward.Type, Key = reward.Key, Value = 0 };
                                total.Add(resourceKey, data);
                            }

                            data.Value += reward.Value;
                        }
                    }
                }

                table.AddChildPrefab<UIMissionEntry>(QuestPrefab).Initialize(quest, type, questIndex);
                questIndex += 1;
            }

            if (questSummaryEntry != null)
            {
                if (total.Count > 0)
                {
                    // The summary shows a synthetic NEW quest carrying the summed rewards, with
                    // index -1, so it never matches a real quest in RemoveEntry.
                    questSummaryEntry.Initialize(new PlayerQuest() { Duration = 0, Rarity = QuestRarityType.BASIC, Rewards = total.Values.ToArray(), Status = QuestStatusType.NEW, Task = 0 }, type, -1);
                }
                else
                {
                    // Without any rewards to sum, the summary row is hidden at once and then
                    // destroyed.
                    questSummaryEntry.gameObject.SetActive(false);
                    NGUITools.Destroy(questSummaryEntry.gameObject);
                }
            }


            table.repositionNow = true;
            table.transform.parent.GetComponent<UIPanel>().Refresh();
        }
    }

    /// <summary>
    /// Runs only while the view is active in the hierarchy. Expiry and server times are in
    /// milliseconds, so a gap of 90500 ms shows as 90 seconds.
    /// </summary>
    private void OnTick()
    {
        if (gameObject.activeInHierarchy)
        {
            var playerQuestSecondsLeft = (int)(GameApi.Instance.PlayerQuests.Expires - GameApi.Instance.GetServerTime()) / 1000;
            var allianceQuestSecondsLeft = (int)(GameApi.Instance.AllianceQuests.Expires - GameApi.Instance.GetServerTime()) / 1000;


            // Requests new quests once the server time is more than one second past expiry, and
            // only once per expiry because of the flag.
            if (GameApi.Instance.PlayerQuests.Expires + 1000 < GameApi.Instance.GetServerTime() && NewPlayerQuestsRequested == false)
            {
                NewPlayerQuestsRequested = true;
                GameApi.Instance.RefreshQuests(null);
            }

            if (GameApi.Instance.AllianceQuests.Expires + 1000 < GameApi.Instance.GetServerTime() && NewAllianceQuestsRequested == false)
            {
                NewAllianceQuestsRequested = true;
                GameApi.Instance.RefreshQuests(null);
            }

            // Shows the localized countdown while time remains; at zero or below, the label is
            // emptied.
            if (playerQuestSecondsLeft > 0)
            {
                RefreshCountdownLabelPlayer.text = GarnetecLocalization.GetFormattedValue("ui.missions_next_refresh", NumberFormatter.Duration(playerQuestSecondsLeft, true, false));
            }
            else
            {
                RefreshCountdownLabelPlayer.text = string.Empty;
            }

            if (allianceQuestSecondsLeft > 0)
            {
                RefreshCountdownLabelAlliance.text = GarnetecLocalization.GetFormattedValue("ui.missions_next_refresh", NumberFormatter.Duration(allianceQuestSecondsLeft, true, false));
            }
            else
            {
                RefreshCountdownLabelAlliance.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Rebuilds the personal quest table from the cached package without contacting the server.
    /// </summary>
    public void ForceRefreshPlayerQuests()
    {
        UpdateLists(QuestType.PlayerQuests);
    }

    public void ForceRefreshAllianceQuests()
    {
        UpdateLists(QuestType.AllianceQuests);
    }

    /// <summary>
    /// Checks that at least one "alliance_quest_refresh" item is available, asks for confirmation,
    /// and only on a yes sends a refresh request spending that item, watched by the view manager.
    /// </summary>
    public void RefreshAllianceQuests()
    {
        if (UIViewManager.Instance.PrecheckItemQuantity("alliance_quest_refresh", 1, true))
        {
            UIViewManager.Instance.ShowModalConfirmation("ui.quest_refresh_title", "ui.quest_refresh_body", result =>
            {
                if (result)
                {
                    UIViewManager.Instance.WatchRequest(GameApi.Instance.RefreshQuests("alliance_quest_refresh"));
                }
            }, true);
        }
    }

    /// <summary>
    /// Same flow as RefreshAllianceQuests, using the "daily_quest_refresh" item.
    /// </summary>
    public void RefreshPersonalQuests()
    {
        if (UIViewManager.Instance.PrecheckItemQuantity("daily_quest_refresh", 1, true))
        {
            UIViewManager.Instance.ShowModalConfirmation("ui.quest_refresh_title", "ui.quest_refresh_body", result =>
            {
                if (result)
                {
                    UIViewManager.Instance.WatchRequest(GameApi.Instance.RefreshQuests("daily_quest_refresh"));
                }
            }, true);
        }
    }
}

/*
 * Single on-screen list of the player's running work, filled from GameApi events. It shows tasks
 * keyed by long id, troop movements keyed by string id, and at most one hero detention entry. Each
 * entry is a TaskPrefab child of TaskTable. Every add or remove requests a table reposition and
 * calls SetupExpandableTasklist, which derives the More button, the empty placeholder and the
 * expand-tween height from TaskCount. Start subscribes, then replays the existing tasks, troops
 * and detention state so the list starts in sync. OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DisableLogging;
using CALTAVIA.Network.Objects;

/// <summary>
/// Displays a list of player tasks (and later, maybe, march speedups).
/// </summary>
public class UITaskList : MonoBehaviour
{
	/// <summary>
	/// Set in Start; a later instance destroys its own game object.
	/// </summary>
	public static UITaskList Instance;
	
	/// <summary>
	/// The prefab for each task entry
	/// </summary>
	public GameObject TaskPrefab;
	
    public UITable TaskTable;
	
	/// <summary>
	/// Filled with Dictionary.Add, so a task id must not be created twice while its widget exists.
	/// </summary>
	public Dictionary<long, UITaskWidget> TaskWidgets;

    public Dictionary<string, UITaskWidget> TroopsWidgets;
	
	public UITaskWidget DetentionWidget;
	
	public GameObject MoreButton;
	
	public GameObject NoTasksObject;
	
	public TweenHeight Tween;
	
	public UILabel MoreButtonLabel;
	
	public bool IsExpanded = false;
	
    /// <summary>
    /// Sort order: instant-complete entries first, then entries where help is possible, then the
    /// later StartTime first. Example: two otherwise equal entries with StartTime 100 (a) and 200
    /// (b) give sortDiff 100, result 1, and a goes after b.
    /// </summary>
    private static Comparison<Transform> DetentionFirstComparison = delegate(Transform a, Transform b){
        int wp = a.gameObject.GetComponent<UITaskWidget>().IsInstantCompletePossible ? 0 : 1;
        int lwp = b.gameObject.GetComponent<UITaskWidget>().IsInstantCompletePossible ? 0 : 1;
        int diff = wp - lwp;
        if (diff == 0)
        {
            int helpWp = a.gameObject.GetComponent<UITaskWidget>().IsHelpPossible ? 0 : 1;
            int helpWpLeft = b.gameObject.GetComponent<UITaskWidget>().IsHelpPossible ? 0 : 1;
            diff = helpWp - helpWpLeft;
        }
        if (diff == 0)
        {
            long sortDiff = b.gameObject.GetComponent<UITaskWidget>().StartTime - a.gameObject.GetComponent<UITaskWidget>().StartTime;
            // The long difference is reduced to its sign, so large gaps cannot overflow the int
            // cast.
            diff = (int)(sortDiff > 0 ? 1 : (sortDiff < 0 ? -1 : 0));
        }
        return diff;
    };
		
	void Start()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			// Returning here keeps the duplicate from subscribing to GameApi events.
			return;
		}

        // The custom sort is set before any widgets are added so the first reposition already uses
        // it.
        TaskTable.sorting = UITable.Sorting.Custom;
        TaskTable.onCustomSort = DetentionFirstComparison;
		
		Instance = this;
		TaskWidgets = new Dictionary<long, UITaskWidget>();
        TroopsWidgets = new Dictionary<string, UITaskWidget>();
		MoreButton.SetActive(false);
		
        GameApi.Instance.OnTaskCreated += HandleOnTaskCreated;
        GameApi.Instance.OnTaskRemoved += HandleOnTaskRemoved;
        GameApi.Instance.OnTaskUpdated += HandleOnTaskUpdated;
        GameApi.Instance.OnPlayerTroopsAdded += HandleOnTroopsCreated;
        GameApi.Instance.OnPlayerTroopsRemoved += HandleOnTroopsRemoved;
        GameApi.Instance.OnPlayerTroopsUpdated += HandleOnTroopsUpdated;
        GameApi.Instance.OnHeroDetentionUpdated += HandleOnHeroDetentionUpdated;

        // Replays tasks that already exist, as if they had just been created.
        foreach (var task in GameApi.Instance.Tasks)
			HandleOnTaskCreated(task.Value);

        foreach (var trp in GameApi.Instance.Troops)
            HandleOnTroopsCreated(trp.Value);

		// Get initial detention data...
        var playerHero = GameApi.Instance.Hero;
        // Requires GameApi.Instance.Hero to be set at Start.
        HandleOnHeroDetentionUpdated(playerHero.DetainedSince, playerHero.DetainedUntil);
		
		// setup expandable tasklist
		SetupExpandableTasklist();
	}
	
	private void OnDestroy()
	{
        GameApi.Instance.OnTaskCreated -= HandleOnTaskCreated;
        GameApi.Instance.OnTaskRemoved -= HandleOnTaskRemoved;
        GameApi.Instance.OnTaskUpdated -= HandleOnTaskUpdated;
        GameApi.Instance.OnPlayerTroopsAdded -= HandleOnTroopsCreated;
        GameApi.Instance.OnPlayerTroopsRemoved -= HandleOnTroopsRemoved;
        GameApi.Instance.OnPlayerTroopsUpdated -= HandleOnTroopsUpdated;
        GameApi.Instance.OnHeroDetentionUpdated -= HandleOnHeroDetentionUpdated;
	}

	private void Expand()
	{
		if (!IsExpanded)
		{
			IsExpanded = true;
			MoreButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.tasklist_button_less");
			Tween.PlayForward();
		}
	}
	
	private void Minimize()
	{
		if (IsExpanded)
		{
			IsExpanded = false;
			MoreButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.tasklist_button_more");
			Tween.PlayReverse();
		}
	}
	
	public void Toggle()
	{
		if (!IsExpanded)
		{
			Expand();
		}
		else
		{
			Minimize();
		}
	}
	
	private void SetupExpandableTasklist()
	{
		// The More button appears only when there is more than one entry to expand to.
		if (TaskCount > 1)
		{
			MoreButton.SetActive(true);
		}
		else
		{
			MoreButton.SetActive(false);
		}
		
		if (TaskCount == 0)
		{
			NoTasksObject.SetActive(true);
		}
		else
		{
			NoTasksObject.SetActive(false);
		}
		
		// A single entry needs no expanded state.
		if (TaskCount == 1)
		{
			Minimize();
		}
		
		// Each entry beyond the first adds 54 to the collapsed height. Example: from 60 with 3
		// entries gives 60 + 54 * 2 = 168.
		Tween.to = Tween.from + (54 * (TaskCount-1));
		var w = GetComponent<UIWidget>();
		// When the widget height differs from the new target, the list collapses; Minimize does
		// nothing if it is already collapsed.
		if (w.height != Tween.to && w.height != Tween.to)
		{
			Minimize();
		}
	}
	
	private int TaskCount
	{
		get
		{
            // The detention widget counts as one entry next to tasks and troops.
            if (DetentionWidget != null)
			    return 1 + TaskWidgets.Count + TroopsWidgets.Count;
            else
                return TaskWidgets.Count + TroopsWidgets.Count;
		}
	}

	private void HandleOnHeroDetentionUpdated(long start, long end)
	{
		// Detention is active while its end lies after the current server time.
		bool isInDetention = end > GameApi.Instance.GetServerTime();
		
		// Create detention widget...
		if (isInDetention)
		{
			// Created once, then updated in place on later events.
			if (DetentionWidget == null)
			{
				var obj = NGUITools.AddChild(TaskTable.gameObject, TaskPrefab);
				var entry = obj.GetComponent<UITaskWidget>();
				
				DetentionWidget = entry;
                DetentionWidget.ApplyDetentionData(start, end, GameApi.Instance.Hero.DetainedSpeedup);
				
				TaskTable.repositionNow = true;
				SetupExpandableTasklist();
			}
			else
			{
                DetentionWidget.ApplyDetentionData(start, end, GameApi.Instance.Hero.DetainedSpeedup);
			}
		}
		// Destroy detention widget...
		else 
		{
			if (DetentionWidget != null)
			{
				// The widget is destroyed and the field cleared so TaskCount drops by one.
				Destroy(DetentionWidget.gameObject);
				DetentionWidget = null;
				TaskTable.repositionNow = true;
				SetupExpandableTasklist();
			}
		}
	}

    private void HandleOnTroopsUpdated(PlayerTroops troops)
    {
        UITaskWidget widget;
        
        // An existing widget is updated, or removed if the troops no longer qualify; unknown
        // troops are added only if they qualify.
        if (TroopsWidgets.TryGetValue(troops.Id, out widget))
        {
            if (ShouldBeDisplayed(troops))
            {
                widget.ApplyTaskData(troops);
            }
            else
            {
                HandleOnTroopsRemoved(troops);
            }
        }
        else if (ShouldBeDisplayed(troops))
        {
            AddTroops(troops);
        }
    }
    private void HandleOnTroopsRemoved(PlayerTroops troops)
    {
        Logger.Log("Troop task removed");

        // Unknown ids are tolerated; the layout is refreshed either way.
        if (TroopsWidgets.ContainsKey(troops.Id))
        {
            Logger.Log("found TroopsWidgets");
            Destroy(TroopsWidgets[troops.Id].gameObject);
            TroopsWidgets.Remove(troops.Id);
        }

        TaskTable.repositionNow = true;
        SetupExpandableTasklist();
        // Both an immediate and a delayed reposition are requested.
        TaskTable.DelayedReposition();
    }

    private void HandleOnTroopsCreated(PlayerTroops troops)
    {
        // The key check keeps a repeated add event from throwing in AddTroops.
        if (ShouldBeDisplayed(troops) && !TroopsWidgets.ContainsKey(troops.Id))
        {
            AddTroops(troops);
        }
    }

    private bool ShouldBeDisplayed(PlayerTroops troops)
    {
        // Only these two action values appear in the list.
        return troops.Action == "DISPATCHED" || troops.Action == "RETURNING";
    }

    private void AddTroops(PlayerTroops troops)
    {
        var obj = NGUITools.AddChild(TaskTable.gameObject, TaskPrefab);
        var entry = obj.GetComponent<UITaskWidget>();
        entry.ApplyTaskData(troops);
        
        TroopsWidgets.Add(troops.Id, entry);
        
        TaskTable.repositionNow = true;
        SetupExpandableTasklist();
        TaskTable.DelayedReposition();
    }

    private void HandleOnTaskUpdated(PlayerTask task)
    {
        Logger.Log("Task updated: " + task.Id);

        UITaskWidget entry = null;
        // Only a re-sort is requested; the widget is not given the new task data here.
        if (TaskWidgets.TryGetValue(task.Id, out entry))
        {
            TaskTable.repositionNow = true;
        }
		
    }

    private void HandleOnTaskRemoved(PlayerTask task)
    {
        Logger.Log("Task removed: " + task.Id);

        UITaskWidget entry = null;
        if (TaskWidgets.TryGetValue(task.Id, out entry))
        {
            Destroy(entry.gameObject);
            TaskWidgets.Remove(task.Id);

            // Some task types show a completion notice when they are removed.
            if (task.Type == "HireUnits")
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.task.HireUnits.complete"));
            }
            else if (task.Type == "BuildTraps")
            {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.task.BuildTraps.complete"));
            }
            else if (task.Type == "CreateEquipment")
            {
				// Params[0] is the item id; it is shown as is when no definition is found.
				ItemDefinition itemDef = GameMetaData.FindItem((string)task.Params[0]);
				string itemName = null;
				if (itemDef != null)
				{
					itemName = itemDef.DisplayName;
				}
				else
				{
					// if item isn't found use its id as a fallback
					itemName = (string)task.Params[0];
				}
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.task.CreateEquipment.complete", itemName));
            }
        }
		
        // Runs even for unknown ids, so the layout is refreshed anyway.
        SetupExpandableTasklist();
        TaskTable.repositionNow = true;
        TaskTable.DelayedReposition();
    }

    private void HandleOnTaskCreated(PlayerTask task)
    {
        var diff = (task.End - GameApi.Instance.GetServerTime());

        // The log divides the difference by 1000 and labels it seconds.
        Logger.Log("Task added: " + task.Id + " - timeleft:" + diff / 1000 + " seconds");

        GameObject taskObj = NGUITools.AddChild(TaskTable.gameObject, TaskPrefab);
        UITaskWidget taskWidget = taskObj.GetComponent<UITaskWidget>();
        taskWidget.ApplyTaskData(task);

        // Dictionary.Add throws if this task id already has a widget.
        TaskWidgets.Add(task.Id, taskWidget);

        SetupExpandableTasklist();
        TaskTable.repositionNow = true;
        TaskTable.DelayedReposition();
    }
	
	public void Close()
	{
		Minimize();
	}

    public void MustResort()
    {
        // Allows at most one reposition request per frame. Example: three calls in one frame
        // trigger one reposition.
        if (_MustResort != Time.frameCount)
        {
            _MustResort = Time.frameCount;
            TaskTable.repositionNow = true;
            TaskTable.DelayedReposition();
        }
    }

    /// <summary>
    /// -1 never matches Time.frameCount, so the first call always runs.
    /// </summary>
    private int _MustResort = -1;
}

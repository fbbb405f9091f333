using System;
using DisableLogging;
using CALTAVIA.Network.Objects;
using UnityEngine;

// Attach to GUI Element that should show up when a task is active
public class UITaskWidget : MonoBehaviour
{
	public UILabel TitleLabel;									// Label for the Task Title
	public UILabel TimeLeftLabel;								// Label for the remaining time for the task
	public UISprite ProgressBar;								// Progress Bar (0-1)

	public GameObject HelpButton;								// The Help button
	public GameObject SpeedupButton;							// Visible if help not possible anymore
	public GameObject InstantButton;							// Visible when instant completion is free

	public UILabel SpeedupButtonLabel;							// Button text of the speedup button

	// For assigning the task to the UI element
	public PlayerTask WatchedTask;
	private PlayerTroops WatchedTroops;
	private long DetentionStart = 0;
	private long DetentionEnd = 0;
	private long DetentionSpeedup = 0;

	/// <summary>
	/// Bit set of the visible buttons: 4 help, 2 speedup, 1 instant. A change in this value makes
	/// the parent list resort.
	/// </summary>
	private int ButtonsFlag = 0;

	// Use this for initialization
	void Start()
	{
		GameApi.Instance.OnVipActiveUpdated += HandleOnVipActiveUpdated;
		GameApi.Instance.OnTaskUpdated += OnTaskUpdated;
		GameApi.Instance.OnAllianceStatusChange += OnAllianceStatusChange;
		
		// Polls once a second so the buttons switch over when a task crosses the 180 second limit,
		// even if no event arrives.
		InvokeRepeating("OnTick", 1f, 1f);
	}

	void HandleOnVipActiveUpdated(long timeStamp)
	{
		UpdateTaskButton();
	}

	private void OnAllianceStatusChange(AllianceStatus status)
	{
		UpdateTaskButton();
	}

	void OnTaskUpdated(PlayerTask task)
	{
		if (task == this.WatchedTask)
		{
			UpdateTaskButton();
		}
	}

	/// <summary>
	/// Unsubscribes from the same three events as Start; GameApi.Instance outlives this widget and
	/// would otherwise keep calling a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		GameApi.Instance.OnVipActiveUpdated -= HandleOnVipActiveUpdated;
		GameApi.Instance.OnTaskUpdated -= OnTaskUpdated;
		GameApi.Instance.OnAllianceStatusChange -= OnAllianceStatusChange;
	}

	void OnTick()
	{
		UpdateTaskButton();
	}

	private void UpdateTaskButton()
	{
// Activate/Deactivate speedup, instant and help button
		int newFlag = 0;
		
		if (InstantButton != null && SpeedupButton != null && HelpButton != null) 
		{ 
			if (WatchedTask != null && WatchedTask.PlayerCanRequestHelp)
			{
				InstantButton.SetActive(false);
				SpeedupButton.SetActive(false);
				HelpButton.SetActive(true);
				newFlag += 4;
			}
			else
			{
				InstantButton.SetActive(false);
				SpeedupButton.SetActive(true);
				newFlag += 2;
				HelpButton.SetActive(false);
			}

			// The Research and UpgradeBuilding checks run after the help/speedup choice and
			// override it, so the flag can reach 3 or 5 (for example speedup 2 plus instant 1
			// gives 3).
			if (WatchedTask != null && WatchedTask.Type == "Research" && WatchedTask.GetRemainingSeconds() <= 180 )
			{
				SpeedupButton.SetActive(false);
				HelpButton.SetActive(false);
				InstantButton.SetActive(true);
				newFlag += 1;
			}

			if (WatchedTask != null && WatchedTask.Type == "UpgradeBuilding" )
			{
				// Show instant button for tast that are less than 3 mins or under the skip time limit
				if (WatchedTask.GetRemainingSeconds() <= 180 ||
				    WatchedTask.GetRemainingSeconds() <= (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.constructionTimeSkipLimit))
				{
					SpeedupButton.SetActive(false);
					HelpButton.SetActive(false);
					InstantButton.SetActive(true);
					newFlag += 1;
				}
			}

			// Deal with Shield raise tasks.
			if (WatchedTask != null && WatchedTask.Type == "RaiseHolidayShield" )
			{
				SpeedupButton.SetActive(false);
				HelpButton.SetActive(false);
				// A holiday shield gets the instant button only after its time has run out, and it
				// adds nothing to the flag.
				InstantButton.SetActive(WatchedTask.GetRemainingSeconds() < 0); 
			}
		}
		
		// If number of visible buttons changed: Resort
		if (newFlag != ButtonsFlag)
		{
			ButtonsFlag = newFlag;
			var list = GetComponentInParent<UITaskList>();
			if (list != null)
			{
				list.MustResort();
			}
		}

		// Update label size etc
		NGUITools.SetDirty(this.gameObject);
	}

// Watch based on the object
	public void ApplyTaskData(PlayerTroops troops)
	{
		// Clears the task so that Update, StartTime and the speedup calls use the troops branch,
		// which is checked second.
		WatchedTask = null;
		WatchedTroops = troops;

		// Special: For harvesting allow to differentiate between PVE and PVP resources
		if (troops.Action == "DISPATCHED" && ( troops.Intention == "HARVEST" || troops.Intention == "ATTACK_HARVESTING"))
		{
			if (troops.ResourceClass == CALTAVIA.Network.Messages.ResourceClass.PVE)
			{
				TitleLabel.text = GarnetecLocalization.GetFormattedValue("march.ATTACK_CITY");
			}
			else if (troops.ResourceClass == CALTAVIA.Network.Messages.ResourceClass.ALLIANCE)
			{
				TitleLabel.text = GarnetecLocalization.GetFormattedValue("march.ATTACK_CITY");
			}
			else if (troops.ResourceClass == CALTAVIA.Network.Messages.ResourceClass.PACKAGE)
			{
				TitleLabel.text = GarnetecLocalization.GetFormattedValue("march.HARVEST_PACKAGE");
			}
			else
			{
				// Any other resource class falls back to the generic key, for example
				// "task.DISPATCHED_HARVEST".
				TitleLabel.text = GarnetecLocalization.GetFormattedValue("task."+troops.Action+"_"+troops.Intention);
			}
		}
		else
		{
			TitleLabel.text = GarnetecLocalization.GetFormattedValue("task."+troops.Action+"_"+troops.Intention);
		}

		if (SpeedupButtonLabel != null)
		{
			SpeedupButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.task_button_boost");
		}
		
		UpdateTaskButton();
	}

// Watch based on the id
	public void ApplyTaskData(PlayerTask task)
	{
		// Only one source is set at a time; Update checks task first, then troops, then detention.
		WatchedTroops = null; 
		WatchedTask = task;

		string param = string.Empty;
		// some are pre-translated
		if (task.Type == "UpgradeBuilding")
		{
			// For building tasks, Params[0] holds the building id; the cast throws if it holds
			// another type.
			long id = (long)task.Params[0];
			BuildingInstance building = GameApi.Instance.GetBuildingById(id);
			if (building != null)
			{
				param = building.Definition.DisplayName;
			}
		}
		else if (task.Type == "Research")
		{
			try
			{
				string researchKey = (string)task.Params[0];
				// Keys containing "_act" are hero skills and use the heroskills table instead of
				// research.
				if ( researchKey.Contains("_act"))
				{
					param = GarnetecLocalization.GetFormattedValue("heroskills."+researchKey);
				}
				else
				{
					param = GarnetecLocalization.GetFormattedValue("research."+researchKey);
				}
			}
			catch (Exception) {}
		}
		else if (task.Type == "DemolishBuilding")
		{
			long id = (long)task.Params[0];
			BuildingInstance building = GameApi.Instance.GetBuildingById(id);
			if (building != null)
			{
				param = building.Definition.DisplayName;
			}
		}
		// Units are saved inside the task but with different name
		else if (task.Type == "HireUnits" || task.Type == "BuildTraps")
		{
			try
			{
				param = GarnetecLocalization.GetFormattedValue("unit."+(string)task.Params[0]);
			}
			catch (Exception) {}
		}
		else if (task.Type == "RaiseHolidayShield")
		{
			// Params[0] is in milliseconds; for example 86400000 / 1000 gives 86400 seconds for
			// the duration text.
			param = "("+NumberFormatter.Duration((int)(Convert.ToInt64(task.Params[0])/1000), false)+")";
		}
		else if (task.Type == "CreateEquipment")
		{
			ItemDefinition def = GameMetaData.FindItem((string)task.Params[0]);
			if (def != null) {
				param = def.DisplayName;
			} else {
				// An unknown item shows its raw key instead of a display name.
				param = (string)task.Params[0];
			}
		}

		// Set the title based on Type
		if (string.IsNullOrEmpty(param))
		{
			TitleLabel.text = GarnetecLocalization.GetFormattedValue("task."+task.Type);
		}
		else
		{
			TitleLabel.text = GarnetecLocalization.GetFormattedValue("task."+task.Type)+" "+param; 
		}

		UpdateTaskButton();
	}

// Watch based on the Detention
	public void ApplyDetentionData(long start, long end, long speedup)
	{
		// The detention fields are never cleared in the other Apply methods; they only matter
		// because task and troops are checked first.
		WatchedTask = null;
		WatchedTroops = null;

		TitleLabel.text = GarnetecLocalization.GetFormattedValue("task.hero_detained");

		DetentionStart = start;
		DetentionEnd = end;
		DetentionSpeedup = speedup;

		UpdateTaskButton();
	}

	/// <summary>
	/// All the value updates are happening in Update for smooth counting down
	/// </summary>
	void Update()
	{
		if (WatchedTask != null)
		{
			var total = WatchedTask.End - WatchedTask.Start;
			// Speedup is subtracted from the end time, so used speedups shorten the time left
			// without changing total.
			var timeLeft = WatchedTask.End - GameApi.Instance.GetServerTime() - WatchedTask.Speedup;

			// Lerp eases the bar toward the target at 5 times deltaTime per frame instead of
			// jumping. If total is 0 the ratio becomes non-finite.
			ProgressBar.fillAmount = Mathf.Lerp( ProgressBar.fillAmount,  1f - (float)timeLeft / (float)total, 5f * Time.deltaTime);
			TimeLeftLabel.text = NumberFormatter.Duration(Convert.ToInt32(timeLeft / 1000), false);
		}
		else if (WatchedTroops != null)
		{
			float percentDone = WatchedTroops.ProgressPercent;

			ProgressBar.fillAmount = Mathf.Lerp( ProgressBar.fillAmount, percentDone, 5f * Time.deltaTime );
			TimeLeftLabel.text = NumberFormatter.Duration(Convert.ToInt32((WatchedTroops.End - GameApi.Instance.GetServerTime()) / 1000), false);
		}
		else if (DetentionEnd > 0)
		{
			// For detention the speedup is added to total, so the bar grows from start to the end
			// that has already been shortened.
			var total = DetentionEnd - DetentionStart + DetentionSpeedup;
			var timeLeft = DetentionEnd - GameApi.Instance.GetServerTime();
		
			ProgressBar.fillAmount = Mathf.Lerp( ProgressBar.fillAmount, 1f - (float)timeLeft / (float)total, 5f * Time.deltaTime);
			TimeLeftLabel.text = NumberFormatter.DurationByEndTime(DetentionEnd);
		}
	}

	/// <summary>
	/// The start time of the task. This is used to sort the "active" task by which was started first.
	/// </summary>
	/// <value>The start time.</value>
	public long StartTime
	{ get {
		if (WatchedTask != null)
		{
			return WatchedTask.Start;
		}
		else if (WatchedTroops != null)
		{
			return WatchedTroops.Start;
		}
		else if (DetentionStart > 0)
		{
			return DetentionStart;
		}
		else
		{
			// With nothing watched the widget returns MaxValue, which sorts it after all active
			// ones.
			return long.MaxValue;
		}
	}}


	/// <summary>
	/// Readover switch for the button: Returns is you can request help for task that's still running
	/// </summary>
	/// <value><c>true</c> if this instance is help possible; otherwise, <c>false</c>.</value>
	public bool IsHelpPossible
	{ get {
		return WatchedTask != null && WatchedTask.PlayerCanRequestHelp;
	}}


	/// <summary>
	/// Readover switch for the button: Returns is you can request speedup for task that's running
	/// </summary>
	/// <value><c>true</c> if this instance is instant complete possible; otherwise, <c>false</c>.</value>
	public bool IsInstantCompletePossible
	{ get {
		if (WatchedTask != null)
		{
			// Tasks that end and not yet completed
			if (WatchedTask.GetRemainingSeconds() < 0)
			{
				return true;
			}
			else if (WatchedTask.Type == "Research"  && WatchedTask.GetRemainingSeconds() <= 180 )
			{
				return true;
			}
			else if (WatchedTask.Type == "UpgradeBuilding" )
			{
				// Show instant button for tast that are less than 3 mins or under the skip time limit
				if (WatchedTask.GetRemainingSeconds() <= 180 ||
				    WatchedTask.GetRemainingSeconds() <= (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.constructionTimeSkipLimit))
				{
					return true;
				}
			}
		}
		return false;
	}}

	/// <summary>
	/// Invokes the UI Request handling to get the item used to speedup the task.
	/// The results need to be handed down into the GameAPI
	/// </summary>
	public void StartSpeedupRequest()
	{
		// Normal Task
		if (WatchedTask != null)
		{
			UIUserInventoryList.Instance.WatchedTask = WatchedTask;
			UIUserInventoryList.Instance.RequestInput(ItemTypes.SpeedUp, OnItemUsed);
		}
		// Marching Units
		else if (WatchedTroops != null)
		{
			UIUserInventoryList.Instance.WatchedTask = WatchedTask;
			UIUserInventoryList.Instance.RequestInput(ItemTypes.MarchSpeed, OnItemUsed);
		}
		else if (DetentionEnd > 0)
		{
			// Detention carries no id, so the inventory list is switched to detention mode
			// instead.
			UIUserInventoryList.Instance.WatchDetention = true;
			UIUserInventoryList.Instance.RequestInput(ItemTypes.SpeedUp, OnItemUsed);
		}
	}

	/// <summary>
	/// Sends the help request for a task that isn't completed yet.
	/// Response will update the player task. Then new button shows up
	/// </summary>
	public void StartHelpRequest()
	{
		// Needs WatchedTask set; this is only reached when the help button is shown, which
		// requires a task.
		GameApi.Instance.RequestHelp(WatchedTask.Id);
	}

	/// <summary>
	/// Starts the instant speedup for tasks if possible.
	/// After response the task is usually removed from the task list
	/// </summary>
	public void StartInstantSpeedup()
	{
		GameApi.Instance.SpeedUpTask(WatchedTask.Id, "free");
	}

	/// <summary>
	/// Watches the start of the request for from the user to use a certain item for speedup.
	/// </summary>
	public void OnItemUsed(ItemDefinition item)
	{
		DisableLogging.Logger.Log("USED "+item.Key);
		if (WatchedTask != null)
		{
			GameApi.Instance.SpeedUpTask(WatchedTask.Id, item.Key);
		} 
		else if (WatchedTroops != null)
		{
			GameApi.Instance.SpeedupTroops(WatchedTroops.Id, item.Key);
		}
		else if (DetentionEnd > 0) 
		{
			GameApi.Instance.SpeedupDetention(item.Key);
		}
	}
}

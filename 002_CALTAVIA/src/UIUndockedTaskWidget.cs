using DisableLogging;
using CALTAVIA.Network.Messages;
using UnityEngine;

public class UIUndockedTaskWidget : MonoBehaviour 
{
	public string WatchTaskType;

	
	public UITaskWidget Widget;

	/// <summary>
	/// Bind Events
	/// </summary>
	void Start()
	{
		// Overwrites any widget assigned in the inspector with the one on this same object.
		Widget = GetComponent<UITaskWidget>();

		GameApi.Instance.OnTaskCreated += HandleOnTask;
		GameApi.Instance.OnTaskRemoved += HandleOnTask;
		// Every create, remove or update of any task re-runs the lookup, since the handler ignores
		// which task fired.
		GameApi.Instance.OnTaskUpdated += HandleOnTask;

		CheckForTask();
	}

	/// <summary>
	/// Clear event bindings
	/// </summary>
	void OnDestroy()
	{
		GameApi.Instance.OnTaskCreated -= HandleOnTask;
		GameApi.Instance.OnTaskRemoved -= HandleOnTask;
		GameApi.Instance.OnTaskUpdated -= HandleOnTask;
	}

	public void SetTaskType(string taskType)
	{
		WatchTaskType = taskType;
		CheckForTask();
	}

	/// <summary>
	/// An event for a modified task was found, check of it is ours
	/// </summary>
	/// <param name="task">Task.</param>
	void HandleOnTask(CALTAVIA.Network.Objects.PlayerTask task)
	{
		CheckForTask();
	}

	/// <summary>
	/// Check if there is the requested task.
	/// If yes it will be shownm enable the widget and update with task data
	/// If no it will be not be shown
	/// </summary>
	void CheckForTask()
	{
		// Only the task GetTaskWithType returns is shown; if none exists the widget is hidden.
		CALTAVIA.Network.Objects.PlayerTask task = GameApi.Instance.GetTaskWithType(WatchTaskType);

		if (task != null)
		{
			Widget.gameObject.SetActive(true);
			Widget.ApplyTaskData(task);
		}
		else
		{
			Widget.gameObject.SetActive(false);
		}
	}


}

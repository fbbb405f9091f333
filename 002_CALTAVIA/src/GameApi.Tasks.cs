/*
 * Keeps the player's running tasks in _Tasks, keyed by id. TaskAdded, TaskUpdated and TaskRemoved
 * messages fill, modify and empty the dictionary and notify listeners. A re-login clears it and
 * reports each dropped task as removed. The lookup methods scan the stored values.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi
{
	public Dictionary<long, PlayerTask> Tasks {
		get {
			return _Tasks;
		}
	}
	

	/// <summary>
	/// Counts tasks whose Type matches any of the given types; with no types given, the result is
	/// 0.
	/// </summary>
	public int NumberOfTasksRunningWithTypes(params string[] types) {
		int count = 0;
		if(types.Length > 0) {
			foreach(PlayerTask task in _Tasks.Values) {
				if(System.Array.IndexOf(types, task.Type) >= 0) {
					++count;
				}
			}
		}
		return count;
	}
	
	/// <summary>
	/// Returns the first match in dictionary enumeration order, or null when none matches.
	/// </summary>
	public PlayerTask GetTaskWithType(string type) {
		foreach(PlayerTask task in _Tasks.Values) {
			if(task.Type == type) {
				return task;
			}
		}
		return null;
	}
	
	public SpeedupTask SpeedUpTask(long taskId, string itemKey)
	{
		return Client.Send(new SpeedupTask(taskId, itemKey));
	}
	
	/// <summary>
	/// Sends the same request as SpeedUpTask.
	/// </summary>
	public SpeedupTask SpeedupTask(long taskId, string speedupItemKey)
	{
		return Client.Send(new SpeedupTask(taskId, speedupItemKey));
	}
	
	public event PlayerTaskHandler OnTaskCreated;
	
	private void StartFeatureTasks()
	{
		_Tasks = new Dictionary<long, PlayerTask>();
		
		OnReLogin += delegate {
			if(OnTaskRemoved != null) {
				// The tasks are copied and the dictionary cleared before notifying, so handlers
				// already see an empty Tasks.
				List<PlayerTask> tasks = new List<PlayerTask>(_Tasks.Values);
				_Tasks.Clear();
				
				foreach(PlayerTask task in tasks) {
					OnTaskRemoved(task);
				}
			}
			else {
				_Tasks.Clear();
			}
		};
		
		TaskAdded.OnEvent += data => {
			// Dictionary.Add throws if the id is already present.
			_Tasks.Add(data.Data.Id, data.Data);
			
			if(OnTaskCreated != null)
			{
				OnTaskCreated(data.Data);
			}
		};
		
		TaskUpdated.OnEvent += data => {
			PlayerTask task;
			// Updates for unknown ids are ignored, and only Speedup and HelpId are copied.
			_Tasks.TryGetValue(data.Data.Id, out task);
			if(task != null)
			{
				task.Speedup = data.Data.Speedup;
				task.HelpId = data.Data.HelpId;
				
				if(OnTaskUpdated != null)
				{
					OnTaskUpdated(task);
				}
			}
		};
		
		TaskRemoved.OnEvent += data => {
			PlayerTask task;
			_Tasks.TryGetValue(data.Data.Id, out task);
			if(task != null)
			{
				_Tasks.Remove(data.Data.Id);
				
				if(OnTaskRemoved != null)
				{
					OnTaskRemoved(task);
				}
			}
		};
	}
}

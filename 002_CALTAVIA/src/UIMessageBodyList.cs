/*
 * Loads the messages of one conversation into a table, in pages of BodyLimit, and offers a
 * load-more button while the server reports more pages. Requests go through a task queue, and only
 * the task at its head is sent. GameApi then delivers bodies one per OnMessageBody callback and
 * ends each batch with a null body. That null body builds the table rows, pops the task and starts
 * the next one.
 */
using System;
using System.Collections.Generic;
using DisableLogging;
using CALTAVIA.Network.Objects;
using UnityEngine;
using Logger = DisableLogging.Logger;

public class UIMessageBodyList : MonoBehaviour
{
	public UITable Table;

	public UIScrollView ScrollView;

	public GameObject LoadingObject;

	public GameObject BodyPrefab;
	public int BodyLimit;

	public GameObject LoadMoreButton;
	private GameObject LoadMoreButtonInstance;

	/// <summary>
	/// ConversationId and LastBodyId describe the active request. LastBodyId is also the paging
	/// cursor for LoadMore.
	/// </summary>
	private string ConversationId;
	private string LastBodyId;
	/// <summary>
	/// Collects a batch until its null end marker arrives. It is null when no request is pending,
	/// and callbacks arriving then are ignored.
	/// </summary>
	private List<MessageBody> ReceivedBodies;
	private Queue<Task> Tasks;

	private void Awake()
	{
		Tasks = new Queue<Task>();
	}

	private void Start()
	{
		Table.onReposition = () =>
		{
			ScrollView.UpdatePosition();
		};

		// b and a are passed to CompareLong in swapped order, so rows sort the reverse of a plain
		// comparison of a then b. Rows without an entry component, such as the load-more button,
		// count as Sent 0.
		Table.onCustomSort += (Transform a, Transform b) =>
		{
			var first = b.GetComponent<UIMessageBodyEntry>();
			var second = a.GetComponent<UIMessageBodyEntry>();

			return UIMessageView.CompareLong(first != null ? first.Sent : 0, second != null ? second.Sent : 0);
		};

		GameApi.Instance.OnMessageBody += OnMessageBody;
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnMessageBody -= OnMessageBody;
	}

	private void OnMessageBody(MessageBody body, string headerId, bool hasMore)
	{
		if (headerId != ConversationId || ReceivedBodies == null)
		{
			return;
		}

		if (body == null)
		{
			ReceivedBodies.ForEach(obj =>
			{
				var result = Table.AddChildPrefab<UIMessageBodyEntry>(BodyPrefab);
				result.Initialize(obj);
			});

			if (hasMore)
			{
				LoadMoreButtonInstance = Table.AddChildPrefab<UIWidget>(LoadMoreButton).gameObject;
				LoadMoreButtonInstance.SetActive(true);
			}

			UICountingBusyItem.Done(LoadingObject);
			ReceivedBodies = null;

			ScrollView.InvalidateBounds();
			Table.Reposition();

			// Only a fresh load, which has no cursor, scrolls back to the start, so loading more
			// keeps the current scroll position.
			if (Tasks.Peek().LastBodyId == null)
			{
				ScrollView.ResetPosition();
			}

			Tasks.Dequeue();
			HandleTask(); // handle next tasks
		}
		else
		{
			ReceivedBodies.Add(body);
			LastBodyId = body.Id;
			Table.repositionNow = true;
		}
	}

	public void LoadConversation(string conversationId)
	{
		AddTask(conversationId, null);
	}

	public void LoadMore()
	{
		if (LastBodyId != null && ConversationId != null)
		{
			AddTask(ConversationId, LastBodyId);
		}
	}

	/// <summary>
	/// active marks the head task as already sent. This stops a repeated HandleTask call from
	/// sending it twice.
	/// </summary>
	private class Task
	{
		public string ConversationId;
		public string LastBodyId;
		public bool active;
	}

	private void AddTask(string conversationId, string lastBodyId)
	{
		Tasks.Enqueue(new Task { ConversationId = conversationId, LastBodyId = lastBodyId });
		HandleTask();
	}

	/// <summary>
	/// A head task without LastBodyId reloads the conversation and clears the table. A head task
	/// with a cursor requests the next page after it and only removes the old load-more button.
	/// </summary>
	private void HandleTask()
	{
		Logger.Log("HandleTask.Count = " + Tasks.Count);

		if (Tasks.Count == 0)
		{
			Logger.Log("HandleTask : empty");
		}
		else if (Tasks.Peek().active)
		{
			Logger.Log("HandleTask : queued");
		}
		else if (Tasks.Peek().LastBodyId == null)
		{
			Tasks.Peek().active = true;
			Logger.Log("HandleTask : reload");
			UICountingBusyItem.Busy(LoadingObject);

			// ResetPosition is called both before and after clearing, so the view is back at the
			// start once the emptied table's bounds are recalculated.
			ScrollView.ResetPosition();
			LastBodyId = null;
			Table.ClearContent();
			LoadMoreButtonInstance = null;
			Table.Reposition();
			ScrollView.InvalidateBounds();
			ScrollView.ResetPosition();

			ReceivedBodies = new List<MessageBody>(BodyLimit);
			ConversationId = Tasks.Peek().ConversationId;
			GameApi.Instance.GetMessageBodies(ConversationId, true, BodyLimit, null);
		}
		else
		{
			Tasks.Peek().active = true;
			Logger.Log("HandleTask : loadMore");
			UICountingBusyItem.Busy(LoadingObject);

			var currentTask = Tasks.Peek();

			if (LoadMoreButtonInstance)
			{
				NGUITools.Destroy(LoadMoreButtonInstance);
				LoadMoreButtonInstance = null;
			}

			ReceivedBodies = new List<MessageBody>(BodyLimit);
			ConversationId = currentTask.ConversationId;
			LastBodyId = currentTask.LastBodyId;
			GameApi.Instance.GetMessageBodies(ConversationId, true, BodyLimit, LastBodyId);
		}
	}
}

/*
 * Runs native plugin calls one at a time through a FIFO queue of actions. Each action passes
 * itself to its body so that completion can check it is still the head. Success, error or a plugin
 * setup exception each dequeue the action and start the next one. DoWithPlugin resolves the
 * current Unity activity and the plugin class, and disposes their handles when the callback
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public partial class TorriRio : MonoBehaviour
{
    private delegate void AcceptPlugin(AndroidJavaObject plugin, AndroidJavaObject activity);

    private delegate void AcceptPluginCallback<S>(AndroidJavaObject plugin, AndroidJavaObject activity, Action<S> onSuccess, Action<string> onError);

    private void DoWithPluginSequential<S>(AcceptPluginCallback<S> callback, Action<S> onSuccess, Action<string> onError)
    {
		Action<object> action = null;
		action = (me) =>
		{
			DoWithPlugin((plugin, activity) =>
			{
				callback(plugin, activity, s =>
				{
					// Completion frees the queue before the caller's handler runs, so a waiting
					// action starts first.
					this.ExecuteComplete(me);
					onSuccess(s);
				}, e =>
				{
					this.ExecuteComplete(me);
					onError(e);
				});
			}, exception =>
			{
				this.ExecuteComplete(me);
				onError(exception.Message);
			});
		};

		this.Queue.Enqueue(action);
		// Runs at once only if the queue was empty; otherwise it waits until the head completes.
		this.Execute(action);
    }

    private void Execute(Action<object> action)
    {
		var firstAction = this.GetQueueFirst();
        if (firstAction == action)
        {
			firstAction(firstAction);
        }
    }

    private void ExecuteComplete(object action)
    {
		var firstAction = this.GetQueueFirst();
		// Dequeues only when the finishing action is the head, so a stale completion does not
		// remove another action.
		if ((object)firstAction == action)
		{
			this.Queue.Dequeue();
		}
        if (this.Queue.Count > 0)
        {
			this.Execute(this.Queue.Peek());
        }
    }
	
    private Action<object> GetQueueFirst()
    {
		if (this.Queue.Count == 0)
        {
			return null;
		}
		
		return this.Queue.Peek();
	}

	private void DoWithPlugin(AcceptPlugin callback, Action<Exception> errorHandler = null)
	{
		try
		{
			using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var plugin = new AndroidJavaClass("com.garnetec_plugins.push.TorriRio"))
			{
				callback(plugin, activity);
			}
		}
		catch (Exception e)
		{
			if (errorHandler == null)
			{
				// Without a handler the failure is rethrown wrapped, with the original as the
				// inner exception.
				throw new Exception("Could not invoke plugin", e);
			}
			errorHandler(e);
		}
	}

	private Action<Exception> DefaultErrorHandler(Action<string> onError)
	{
		return e =>
		{
			DefaultErrorHandler(e);
			onError(e.Message);
		};
	}

	private void DefaultErrorHandler(Exception e)
	{
		Debug.LogException(e);
    }
}

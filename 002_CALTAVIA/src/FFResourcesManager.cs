/*
 * Queues Resources.LoadAsync requests on a singleton and invokes each request's callback from
 * Update once Unity marks it done, using the same pattern as the asset bundle manager. The
 * singleton's Awake must run before LoadByName, because the request list is created there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResourceAsyncLoadRequest
{
  public ResourceRequest Request;
  public Action<ResourceAsyncLoadRequest> Callback;

  public T GetAsset<T>() where T : UnityEngine.Object
  {
    if (Request.isDone) {
      return (T)Request.asset;
    }

    Debug.LogError("Tried to access asset while async loading is still in progress.");
    return null;
  }
}

public class FFResourcesManager : MonoBehaviour
{
	public static FFResourcesManager Instance;

  public List<ResourceAsyncLoadRequest> RunningAsyncLoadRequests;

  void Awake() {
		Instance = this;
    RunningAsyncLoadRequests = new List<ResourceAsyncLoadRequest>();
  }

  void Update()
  {
    // Iterating over a copy lets callbacks start new loads, and lets finished entries be removed,
    // without changing the collection being enumerated.
    foreach (var runningRequest in new List<ResourceAsyncLoadRequest>(RunningAsyncLoadRequests)) {
      if (runningRequest.Request.isDone) {
        if (runningRequest.Callback != null) {
          runningRequest.Callback(runningRequest);
        }
        RunningAsyncLoadRequests.Remove(runningRequest);
      }
    }
  }

  /// <summary>
  /// The callback receives the loaded asset, or null when nothing of type T exists at the path.
  /// </summary>
  public static ResourceAsyncLoadRequest LoadByName<T>(string pathToResouce, Action<T> callback) where T : UnityEngine.Object
  {
    ResourceAsyncLoadRequest req = new ResourceAsyncLoadRequest();
    req.Callback = obj => {
      T asset = obj.GetAsset<T>();
      if (asset != null) {
        callback(asset);
      } else {
        callback(null);
      }
    };
    req.Request = Resources.LoadAsync<T>(pathToResouce);
    Instance.RunningAsyncLoadRequests.Add(req);
    return req;
  }
}

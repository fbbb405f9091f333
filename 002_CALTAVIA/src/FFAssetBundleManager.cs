/*
 * Downloads or loads a configured list of Unity AssetBundles into a dictionary keyed by bundle Id,
 * then serves asynchronous asset loads from those bundles. Bundles come from StreamingAssets when
 * UseStreamingAssets is set, otherwise from the Unity cache or a versioned URL, with progress
 * exposed through public fields. Each static Load call starts a Unity async request, wraps it with
 * a callback and queues it on the singleton. Update then runs the callback once the request
 * finishes. Awake must run before any static call, because the calls go through Instance and its
 * collections.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs one Unity asset request with the callback that Update invokes once the request reports
/// isDone.
/// </summary>
public class AssetBundleAsyncLoadRequest
{
  public AssetBundleRequest Request;
  public Action<AssetBundleAsyncLoadRequest> Callback;

  /// <summary>
  /// Returns an empty array and logs an error while the request is still running, so callers should
  /// only read it from the callback.
  /// </summary>
  public T[] GetAssets<T>() where T : UnityEngine.Object
  {
    if (Request.isDone) {
      T[] assets = Array.ConvertAll(Request.allAssets, item => (T)item);
      return assets;
    }

    Debug.LogError("Tried to access assets while async loading is still in progress.");
    return new T[]{};
  }

  public T GetAsset<T>() where T : UnityEngine.Object
  {
    if (Request.isDone) {
      return (T)Request.asset;
    }

    Debug.LogError("Tried to access assets while async loading is still in progress.");
    return null;
  }
}

/// <summary>
/// Groups several load requests so progress can be polled as done versus total. An empty group
/// reports IsDone immediately, because 0 equals 0.
/// </summary>
public class AssetBundleBulkRequest
{
  public List<AssetBundleAsyncLoadRequest> Requests;

  public AssetBundleBulkRequest(AssetBundleAsyncLoadRequest[] requests)
  {
    Requests = new List<AssetBundleAsyncLoadRequest>(requests);
  }

  public int RequestsTotal
  {
    get {
      return Requests.Count;
    }
  }

  public int RequestsDone
  {
    get {
      int done = 0;
      foreach (var req in Requests) {
        if (req.Request.isDone) {
          done++;
        }
      }
      return done;
    }
  }

  public bool IsDone
  {
    get {
      return RequestsDone == RequestsTotal;
    }
  }
}


public class FFAssetBundleManager : MonoBehaviour
{
	public enum DownloadState {
		Idle,
		Downloading,
		Finished,
		Error,
	}
	
	public static FFAssetBundleManager Instance;

	public DownloadState State;
  public string CurrentDownloadName;
  public float CurrentDownloadProgress;
  public bool UseStreamingAssets;
  public bool NoCache;

	public string BaseUrl;

	public DownloadBundleEntry[] MainBundles;

  public List<AssetBundleAsyncLoadRequest> RunningAsyncLoadRequests;

	/// <summary>
	/// Builds the download root as BaseUrl, Application.version and the RuntimePlatform enum name,
	/// for example {BaseUrl}/{Application.version}/Android. The platformSubfolder value from the
	/// switch does not appear in the result.
	/// </summary>
	public string BaseUrlWithVersion {
    get {
			string platform = Application.platform.ToString ();
			string platformSubfolder = string.Empty;
			switch(platform)
			{
        case "OSXEditor":
          break;
        case "IPhonePlayer":
          platformSubfolder = "iOS";
          break;
        case "Android":
          platformSubfolder = "Android";
          break;
      }
      return string.Format ("{0}/{1}/{2}", BaseUrl, Application.version, platform.ToString ());
    }
  }

  public Dictionary<string, AssetBundle> ActiveBundles;

  public RuntimePlatform GetCurrentPlatform()
  {
    return Application.platform;
  }

  /// <summary>
  /// Clearing the cache when NoCache is set forces LoadFromCacheOrDownload to fetch every bundle
  /// again.
  /// </summary>
  void Awake() {
		Instance = this;
    State = DownloadState.Idle;
    ActiveBundles = new Dictionary<string, AssetBundle>();
    RunningAsyncLoadRequests = new List<AssetBundleAsyncLoadRequest>();
    if (NoCache) {
      Caching.ClearCache();
    }
  }

  public void InitializeBundles() {
    StartCoroutine(DownloadAllBundles());
  }

  public AssetBundle GetActiveBundle(string bundleName) {
    AssetBundle bundle;
    if (ActiveBundles.TryGetValue(bundleName, out bundle)) {
      return bundle;
    } else {
      Debug.LogError("Tried to access bundle with bundleName " + bundleName + ", which is not loaded.");
      return null;
    }
  }

  /// <summary>
  /// Downloads the bundles one after another in array order, because each nested coroutine finishes
  /// before the next starts. If a download throws, the coroutine ends and State never reaches
  /// Finished.
  /// </summary>
  public IEnumerator DownloadAllBundles() {
    State = DownloadState.Downloading;
    foreach (var bundle in MainBundles) {
      Debug.Log("Request start download of " + bundle.FileName);
      yield return DownloadAssetBundle(bundle, bundle.Version);
      Debug.Log("Request done of " + bundle.FileName);
    }
    State = DownloadState.Finished;
  }

  public AssetBundle GetLocalAssetBundle(string filename) {
    // The subfolder is the RuntimePlatform enum name, for example
    // StreamingAssets/Android/<filename>.
    string path = Application.streamingAssetsPath + "/" + GetCurrentPlatform() + "/" + filename;
    Debug.Log("Reading local asset bundle: " + path);
    return AssetBundle.LoadFromFile(path);
  }

  public IEnumerator DownloadAssetBundle(DownloadBundleEntry bundle, int version) {
    // A bundle whose Id is already in ActiveBundles is skipped, so calling this again never adds a
    // duplicate key.
    if (ActiveBundles.ContainsKey(bundle.Id)) {
      yield return null;
    } else if (UseStreamingAssets) {
      ActiveBundles.Add(bundle.Id, GetLocalAssetBundle(bundle.FileName));
      yield return null;
    } else {
      Debug.Log("DownloadAssetBundle: " + bundle.FileName + " " + version);
      // Caching must be ready before the cache can be queried or filled.
      while (!Caching.ready) {
        yield return null;
      }

      var url = string.Format ("{0}/{1}", BaseUrlWithVersion, bundle.FileName);

      Debug.Log(string.Format("AssetBundle Cache status of {0} is {1}", bundle.FileName, Caching.IsVersionCached (url, version)));

      CurrentDownloadName = bundle.DisplayName;
      CurrentDownloadProgress = 0;

      Debug.Log("Downloading Bundle: " + url);
      // The version number passed here decides whether the cached copy is reused or the bundle is
      // downloaded again.
      using(WWW www = WWW.LoadFromCacheOrDownload(url, version)) {
        while (!www.isDone) {
          CurrentDownloadProgress = www.progress;
          yield return null;
        }
        CurrentDownloadProgress = 1;

        // An error throws instead of setting State to Error, which stops the calling coroutine.
        if (www.error != null) {
          throw new Exception ("WWW download:" + www.error);
        }

        var assetBundle = www.assetBundle;
        ActiveBundles.Add(bundle.Id, assetBundle);
        Debug.Log ("Bundle loaded: "  + assetBundle.name);
      }
    }
  }

	#region Gets

  public string GetScenePathFromAssetBundle(string bundleName, int idx) {
  	AssetBundle assetBundle = GetActiveBundle (bundleName);

  	if (assetBundle != null) {
  		string[] scenePaths = assetBundle.GetAllScenePaths();
      // idx must be within the bundle's scene count, otherwise the array index throws.
      return scenePaths[idx];
  	}

  	return string.Empty;
  }
  #endregion

  #region Async

  void Update()
  {
    // Iterates over a copy because a callback may queue new requests, and finished entries are
    // removed from the live list during the loop. Callbacks run on the main thread, at the
    // earliest in the first Update after the request completes.
    foreach (var runningRequest in new List<AssetBundleAsyncLoadRequest>(RunningAsyncLoadRequests)) {
      if (runningRequest.Request.isDone) {
        if (runningRequest.Callback != null) {
          runningRequest.Callback(runningRequest);
        }
        RunningAsyncLoadRequests.Remove(runningRequest);
      }
    }
  }

  public static AssetBundle GetBundle(string bundleName)
  {
    return Instance.GetActiveBundle(bundleName);
  }

  public static AssetBundleBulkRequest BulkRequest(params AssetBundleAsyncLoadRequest[] requests)
  {
    AssetBundleBulkRequest breq = new AssetBundleBulkRequest(requests);
    return breq;
  }

  /// <summary>
  /// The optional filter runs inside the callback, after all assets of type T have loaded, and
  /// keeps only the assets it accepts.
  /// </summary>
  public static AssetBundleAsyncLoadRequest LoadAll<T>(string bundleName, Action<T[]> callback, Func<T, bool> queryFilter = null) where T : UnityEngine.Object
  {
    Debug.Log(string.Format("Loading all {0} from bundle {1}", typeof(T).FullName, bundleName));

    AssetBundle bundle = GetBundle(bundleName);
    AssetBundleAsyncLoadRequest req = new AssetBundleAsyncLoadRequest();
    req.Callback = obj => {
      T[] assets = obj.GetAssets<T>();

      if (queryFilter != null) {
        List<T> filteredAssets =new List<T>();
        foreach (T asset in assets) {
          if (queryFilter(asset)) {
            filteredAssets.Add(asset);
          }
        }
        assets = filteredAssets.ToArray();
      }

      Debug.Log("Done loading " + assets.Length + " " + typeof(T).FullName);
      callback(assets);
    };
    req.Request = bundle.LoadAllAssetsAsync<T>();
    Instance.RunningAsyncLoadRequests.Add(req);
    return req;
  }

  /// <summary>
  /// Passes the callback the first asset left after filtering, or null with a logged error when
  /// nothing matched.
  /// </summary>
  public static AssetBundleAsyncLoadRequest LoadOne<T>(string bundleName, Action<T> callback, Func<T, bool> queryFilter = null) where T : UnityEngine.Object
  {
    return LoadAll<T>(bundleName, obj => {
      if (obj.Length > 0) {
        callback(obj[0]);
      } else {
        Debug.LogError("LoadOne result was empty, returning default object!");
        callback(null);
      }
    }, queryFilter);
  }

  public static AssetBundleAsyncLoadRequest LoadByName<T>(string bundleName, Action<T> callback, string assetName) where T : UnityEngine.Object
  {
    Debug.Log(string.Format("Loading {0} from bundle {1}", assetName, bundleName));

    AssetBundle bundle = GetBundle(bundleName);
    // Returns null without queuing anything when the bundle is not in ActiveBundles.
    if (bundle == null) {
      Debug.LogError("Cannot process load request, bundle not loaded.");
      return null;
    }
    AssetBundleAsyncLoadRequest req = new AssetBundleAsyncLoadRequest();
    req.Callback = obj => {
      T asset = obj.GetAsset<T>();
      if (asset != null) {
        Debug.Log("Done loading " + asset.name);
        callback(asset);
      } else {
        Debug.LogError("Error loading " + bundleName + ":"+ assetName);
        callback(null);
      }
    };
    req.Request = bundle.LoadAssetAsync<T>(assetName);
    Instance.RunningAsyncLoadRequests.Add(req);
    return req;
  }
  #endregion
}

/*
 * Loads textures by file name, first from a local cache folder and otherwise by download from a
 * base URL. DownloadTexture creates a job and adds it to a shared queue. On a cache hit it
 * completes the job and calls back at once. On a miss it starts a WWW request, and Update polls
 * that request every frame. When the request finishes, Update decodes the image, writes the raw
 * bytes to the cache, calls back with the texture (or null on error) and removes the job from the
 * queue.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// State for one request, shared between DownloadTexture and Update; Done guards against handling a
/// job twice.
/// </summary>
public class DownloadJob
{
	public WWW UnityWWW;
	public Action<Texture2D> FinishedCallback;
	public int TextureSizeHeight;
	public int TextureSizeWidth;
	public string FileName;
	public float StartTime;
	public float EndTime;
	public float TimeNeeded
	{
		get { return EndTime - StartTime; }
	}
	public bool Error = false;
	public bool FromCache = false;
	public bool Done;
}

public class DownloadManager : MonoBehaviour
{
	public TextureFormat DefaultTextureFormat;
	public int DefaultTextureSize;
	public string BaseUrl = "https://docs.unity3d.com/uploads/Main/";

	public static DownloadManager Instance;

	private List<DownloadJob> JobQueue;

	/// <summary>
	/// Internal/temporary files stored in <see cref="UnityEngine.Application.persistentDataPath"/>
	/// </summary>
	public static string CachePath
	{
		get { return Application.persistentDataPath + "/DLCache/"; }	// C:\users\%user%\AppData\LocalLow\CompanyName\ProductName\
	}

	/// <summary>
	/// Flattens sub-paths so every cached file sits directly in the cache folder, e.g.
	/// "icons/a.png" becomes "icons+a.png".
	/// </summary>
	private string GetCachedFilename(string filename)
	{
		return filename.Replace('/', '+');
	}

	private Texture2D GetCachedTextureFile(string filename)
	{
		string path = CachePath + GetCachedFilename(filename);

		// Read or decode failures are logged and turn into a cache miss (null), so the caller
		// falls back to downloading.
		try
		{
			if (File.Exists(path))
			{
				byte[] cachedBytes = File.ReadAllBytes(path);
				Texture2D cachedTexture = new Texture2D(this.DefaultTextureSize, this.DefaultTextureSize, this.DefaultTextureFormat, false);
				cachedTexture.LoadImage(cachedBytes);	// NOTE: this DOES grow the texture to the actual image size
				return cachedTexture;
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning("GetCachedTextureFile() failed:" + ex.Message);
		}

		return null;
	}

	private bool WriteCachedTextureFile(string filename, byte[] bytes)
	{
		string path = CachePath + GetCachedFilename(filename);

		// A failed write only logs and returns false; the download result is still delivered.
		try
		{
			if (!Directory.Exists(CachePath)) {
				Directory.CreateDirectory(CachePath);
			}

			File.WriteAllBytes(path, bytes);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("Cannot write cache file: " + ex.Message);
			return false;
		}

		return true;
	}

	/// <summary>
	/// The last DownloadManager to run Awake becomes the static Instance, and the queue exists only
	/// after Awake.
	/// </summary>
	void Awake()
	{
		JobQueue = new List<DownloadJob>();
		DownloadManager.Instance = this;
	}

	/// <summary>
	/// Starts loading a texture, from the local cache if possible, otherwise from <see cref="BaseUrl"/>.
	/// </summary>
	/// <param name="fileName">file name relative to the base URL</param>
	/// <param name="callback">callback with one Texture2D parameter (null on error)</param>
	/// <param name="skipCache">true to always download</param>
	/// <returns>the queued download job</returns>
	public DownloadJob DownloadTexture(string fileName, Action<Texture2D> callback, bool skipCache = false)
	{
		DownloadJob job = new DownloadJob()
		{
			FinishedCallback = callback,
			StartTime = Time.time,
			FileName = fileName
		};
		JobQueue.Add(job);

		// On a hit the callback runs synchronously, before this method returns, and no WWW is ever
		// created for the job.
		if (!skipCache)
		{
			Texture2D cachedTexture = GetCachedTextureFile(fileName);
			if (cachedTexture != null)
			{
				job.Done = true;
				job.FromCache = true;
				job.FinishedCallback(cachedTexture);
				return job;
			}
		}

		job.UnityWWW = new WWW(BaseUrl + fileName);
		return job;
	}

	void Update()
	{
		// The loop walks a copy of the queue so that removing a finished job does not break the
		// enumeration.
		foreach(var job in new List<DownloadJob>(JobQueue))
		{
			// Done is checked first, which keeps cache-hit jobs with a null UnityWWW from being
			// dereferenced.
			if (!job.Done && job.UnityWWW.isDone)
			{
				if (string.IsNullOrEmpty(job.UnityWWW.error))
				{
					Texture2D downloadedTexture = new Texture2D(job.TextureSizeWidth, job.TextureSizeHeight, this.DefaultTextureFormat, false);
					job.UnityWWW.LoadImageIntoTexture(downloadedTexture);

					// The cache stores the downloaded file bytes, not the decoded texture, so a
					// later GetCachedTextureFile decodes them again.
					WriteCachedTextureFile(job.FileName, job.UnityWWW.bytes);
					job.FinishedCallback(downloadedTexture);
				}
				else
				{
					Debug.LogWarning("Download error: " + job.UnityWWW.error);
					job.Error = true;
					job.FinishedCallback(null);
				}

				job.EndTime = Time.time;
				job.Done = true;
				Debug.Log("Download complete after " + job.TimeNeeded + "s");

				JobQueue.Remove(job);
			}
		}
	}
}

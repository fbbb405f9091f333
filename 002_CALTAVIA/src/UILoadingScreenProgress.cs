/*
 * Drives the loading-screen progress bar and the fade-out while the game authenticates and enters
 * its first scene. Start keeps the object alive across scene loads, hooks the login and
 * queued-action events, and launches PreLoadResources. That coroutine fills the static
 * GameMetaData tables step by step, yielding a frame between steps and recording its share of the
 * work in ResourcesLoadProgress. Each frame, CheckState turns the authentication state, the
 * scene-load operation and that share into TargetFill and a status text, and the bar eases toward
 * TargetFill. Once both a scene load and a login completion have been seen, FadeOut removes the
 * error display, plays the fade tween and unloads the loading scene.
 */
using System.Collections;
using System.Linq;
using CALTAVIA.Network.Messages;
using UnityEngine;

public class UILoadingScreenProgress : MonoBehaviour
{
	public UISprite ProgressBar;
	public UILabel ProgressLabel;
	public TweenAlpha TweenFadeOut;

	/// <summary>
	/// Static, so other code can read it. It is set true only when this run actually loaded the
	/// data, not when GameMetaData was already initialized.
	/// </summary>
	public static bool FinishedLoadingResources;
	private float TargetFill;

	private bool LoginCompleted;
	private bool MainSceneLoaded;

	/// <summary>
	/// Share of preloading done, from 0 to 1; CheckState adds one eighth of it to the bar.
	/// </summary>
	private float ResourcesLoadProgress;
	private bool FadeOutTweenStarted;
	/// <summary>
	/// Latest signup or login action reported as queued; in the LOGIN state it is shown with its
	/// position in the queue.
	/// </summary>
	private ActionQueued.EventData QueuedAction;

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		LoginComplete.OnEvent += OnLoginCompleteEvent;

		ResourcesLoadProgress = 0f;
		MainSceneLoaded = false;
		LoginCompleted = false;
		FadeOutTweenStarted = false;

		StartCoroutine(PreLoadResources());

		ActionQueued.OnEvent += HandleOnActionQueuedEvent;
	}

	void OnDestroy()
	{
		ActionQueued.OnEvent -= HandleOnActionQueuedEvent;
	}

	void HandleOnActionQueuedEvent(ActionQueued data)
	{
		// Other queued action names are ignored, so the label keeps the last signup or login
		// entry.
		if (data.Data.Name == "signup" || data.Data.Name == "login")
		{
			QueuedAction = data.Data;
		}
	}

	/// <summary>
	/// Destroys the object that DontDestroyOnLoad keeps alive; FadeOut itself does not remove it.
	/// </summary>
	public void OnFadeOutTweenEnded()
	{
		NGUITools.Destroy(gameObject);
	}

	private IEnumerator PreLoadResources()
	{
		DisableLogging.Logger.Log("Preloading resources...");
		if (!GameMetaData.Initialized)
		{
			var startTime = Time.realtimeSinceStartup;

			DisableLogging.Logger.Log("Loading...");
			// Yields one frame before the first heavy load so the screen can draw; the same yield
			// separates each later step.
			yield return null;

			//load every building
			GameMetaData.AllBuildings = Resources.LoadAll<BuildingDefinition>("Meta/Buildings").ToList();
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.AllBuildings.Count + " buildings.");
			ResourcesLoadProgress = 0.1f;

			yield return null;

			GameMetaData.AllUnits = Resources.LoadAll<UnitDefinition>("Meta/Units").ToList();
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.AllUnits.Count + " units.");
			ResourcesLoadProgress = 0.2f;

			yield return null;

			// 2.0 is new way of loading items from one big json file. We got better
			// performance for small device by loading them from a string instead of many
			// small objects

			var timer		= Time.realtimeSinceStartup;
			var itemloading	= Resources.LoadAsync ("Meta/Items/allItems");
			while (!itemloading.isDone) {
				// While the async load runs, this step reports 0.45 times Unity's load progress,
				// so 0.5 gives 0.225.
				ResourcesLoadProgress	= 0.45f * itemloading.progress;
				yield return null;
			}

			GameMetaData.AllItems = ((ItemDefinitions) itemloading.asset).Items;
			GameMetaData.ItemTable = new System.Collections.Generic.Dictionary<string, ItemDefinition>();
			foreach(ItemDefinition item in GameMetaData.AllItems) {
				// Dictionary.Add throws on a repeated Key, which would end this coroutine before
				// Initialized is set.
				GameMetaData.ItemTable.Add(item.Key, item);
			}

			DisableLogging.Logger.Log ("Prefetched " + GameMetaData.AllItems.Count + " items. in " + (Time.realtimeSinceStartup - timer) + "seconds");


			ResourcesLoadProgress = 0.5f;

			yield return null;

			GameMetaData.AllResearchEntries = Resources.LoadAll<ResearchDefinition>("Meta/Research").ToList();
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.AllResearchEntries.Count + " research entries.");
			ResourcesLoadProgress = 0.7f;

			yield return null;

			GameMetaData.AllHeroSkills = Resources.LoadAll<ResearchDefinition>("Meta/HeroSkills").ToList();
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.AllHeroSkills.Count + " hero skill entries.");
			ResourcesLoadProgress = 0.78f;

			yield return null;

			GameMetaData.AllActiveSkills = Resources.LoadAll<ResearchDefinition>("Meta/ActiveSkills").ToList();
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.AllActiveSkills.Count + " active skill entries.");
			ResourcesLoadProgress = 0.8f;

			yield return null;

			GameMetaData.VipLevels = Resources.Load<VipDefinition>("Meta/Vip/VipDb");
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.VipLevels.Levels.Length + " vip levels.");
			ResourcesLoadProgress = 0.9f;

			yield return null;

			GameMetaData.Endgame = Resources.Load<EndgameGoalDefinitions>("Meta/Endgame/GoalsDb");
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.Endgame.Goals.Length + " endgame goal definitions.");
			ResourcesLoadProgress = 0.95f;

			yield return null;

			GameMetaData.AllEvents = Resources.LoadAll<EventDefinition>("Meta/Events").ToList();
			DisableLogging.Logger.Log("Prefetched " + GameMetaData.AllEvents.Count + " events.");
			ResourcesLoadProgress = 1.0f;

			yield return null;

			FinishedLoadingResources = true;
			DisableLogging.Logger.Log(string.Format("Finished loading data in {0:0.00}ms !", (Time.realtimeSinceStartup - startTime) * 1000f));

			// Set last, so a failure in any earlier step leaves it false and the next run of this
			// coroutine would load everything again.
			GameMetaData.Initialized = true;
		}
		else
		{
			DisableLogging.Logger.Log("GameMetaData already initialized.", Color.yellow);
		}
	}

	void Update()
	{
		CheckState();

		// Smoothly animate towards the target value
		ProgressBar.fillAmount = Mathf.Lerp(ProgressBar.fillAmount, TargetFill, 10 * Time.deltaTime);

		if (MainSceneLoaded && LoginCompleted && !FadeOutTweenStarted)
		{
			FadeOutTweenStarted = true;
			// Started by name, so renaming FadeOut breaks this call without a compile error.
			StartCoroutine("FadeOut");
		}
	}

	private IEnumerator FadeOut()
	{
		// The error display is removed first so it cannot reappear while the screen fades.
		Destroy(gameObject.GetComponent<UILoadingScreenErrorDisplay>());
		yield return null;
		TweenFadeOut.Play();
		// Waits one second for the tween, then unloads the loading scene only if it is still
		// loaded.
		yield return new WaitForSeconds(1.0f);
		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadingScreenRelease").isLoaded)
		{
			UnityEngine.SceneManagement.SceneManager.UnloadScene("LoadingScreenRelease");
		}
	}


	void OnLoginCompleteEvent(LoginComplete data)
	{
		LoginCompleted = true;
	}

	/// <summary>
	/// Unity calls this after each scene load. Because the object persists, the first load after
	/// Start sets the flag.
	/// </summary>
	void OnLevelWasLoaded(int i)
	{
		MainSceneLoaded = true;
	}

	private void CheckState()
	{
		ProgressLabel.text = "...";

		// Worked value: in the LOGIN state with preloading finished and no level load running,
		// progress is 0.5 + 1.0/8 = 0.625.
		float progress = 0.0f;
		if (GameAuthentication.State == GameAuthenticationState.INITIALIZING)
		{
			progress += 0.05f;
			ProgressLabel.text = "Initializing...";
		}
		else if (GameAuthentication.State == GameAuthenticationState.CREDENTIALS)
		{
			progress += 0.15f;
			ProgressLabel.text = "Loading account data...";
		}
		else if (GameAuthentication.State == GameAuthenticationState.SERVICES_IAP)
		{
			progress += 0.2f;
			ProgressLabel.text = "Loading store...";
		}
		else if (GameAuthentication.State == GameAuthenticationState.SERVICES_API)
		{
			progress += 0.25f;
			ProgressLabel.text = "Connecting to services...";
		}
		else if (GameAuthentication.State == GameAuthenticationState.RESOURCES)
		{
			progress += 0.4f;
			ProgressLabel.text = "Loading game data...";
		}
		else if (GameAuthentication.State == GameAuthenticationState.LOGIN)
		{
			progress += 0.5f;
			if (QueuedAction != null)
			{
				ProgressLabel.text = "QUEUED ACTION " + QueuedAction.Name + " (" + QueuedAction.Position + "/" + QueuedAction.Total + ")";
			}
			else
			{
				ProgressLabel.text = "Connecting to gameserver...";
			}
		}
		else if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.CONNECTED)
		{
			// The connection checks run only when the authentication state matches none of the
			// states above.
			progress += 0.7f;
			ProgressLabel.text = "Authenticating...";
		}
		else if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN)
		{
			ProgressLabel.text = "Logged in!";
			progress += 0.75f;
		}
		else
		{
			ProgressLabel.text = GameAuthentication.State.ToString();
		}

		// A pending scene load overrides the status text and adds up to one eighth to the
		// progress.
		if (GameAuthentication.LoadLevelOperation != null)
		{
			ProgressLabel.text = "Entering district...";
			progress += GameAuthentication.LoadLevelOperation.progress / 8;
		}

		progress += ResourcesLoadProgress / 8;
		TargetFill = progress;
	}
}

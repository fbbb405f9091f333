/*
 * Runs one modal login dialog whose panels are shown one at a time as a stack. Static Show
 * instantiates the dialog prefab under the first UIRoot, or reshows the instance kept in
 * CurrentWindow. Every static Show* helper calls it, prepares one panel and pushes it.
 * PopComponent hides the top panel, calls its close handler, and reveals the next panel or hides
 * the whole view when none remain. A counter of watched operations keeps the busy indicator
 * visible while any are pending.
 */
using CALTAVIA.Network.Requests;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISelectLoginProvider : MonoBehaviour
{
    /// <summary>
    /// Pairs a panel with an optional callback; Hide deactivates the panel and then passes the
    /// cancelled flag to that callback.
    /// </summary>
    public class GameObjectWithCloseHandler
    {
        private Action<bool> closeHandler;

        public GameObject gameObject { get; private set; }

        public GameObjectWithCloseHandler(GameObject go, Action<bool> ch)
        {   
            gameObject = go;
            closeHandler = ch;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide(bool cancelled)
        {
            gameObject.SetActive(false);
            if (closeHandler != null)
            {
                closeHandler(cancelled);
            }
        }
    }

	public const string FFCONNECT_HELP_URL = "http://support.game.example/faq/account";
	/// <summary>
	/// Static so every static helper reaches the same dialog instance; OnDestroy clears it.
	/// </summary>
	private static GameObject CurrentWindow;
	/// <summary>
	/// Number of pending watched operations; BusyObject is active while it is above zero.
	/// </summary>
	private int WatchedRequests;
	public Transform CompontentsRoot;
	public GameObject BusyObject;
	public GarnetecConnectLoginComponent LoginComponent;
	public GarnetecConnectMainComponent MainComponent;
	public GarnetecConnectSignupComponent SignupComponent;
	public GarnetecConnectPickComponent PickComponent;
	public GarnetecConnectConfirmComponent ConfirmComponent;
	public GarnetecConnectConfirmEmailComponent ConfirmEmailComponent;
	public GarnetecConnectChangeEmailComponent ChangeEmailComponent;
	public Stack<GameObjectWithCloseHandler> ComponentStack = new Stack<GameObjectWithCloseHandler>();
	
    public static void Show()
    {
	    if (CurrentWindow != null)
	    {
		    CurrentWindow.GetComponent<UIView>().Show(false);
	    }
	    else
	    {
		    var ffConnectDialog = Resources.Load<GameObject>("UiPrefabs/ModalSelectLoginProvider");
		    // With no UIRoot, no window is created and only an error is logged.
		    if (UIRoot.list.Count > 0)
		    {
			    CurrentWindow = NGUITools.AddChild(UIRoot.list[0].gameObject, ffConnectDialog);
			    CurrentWindow.GetComponent<UIView>().Show(true);
		    }
		    else
		    {
			    UnityEngine.Debug.LogError("At least one UIRoot element is required to show the dialog.");
		    }
	    }
    }
	
    private void OnDestroy()
    {
		// Clears the reference only when the destroyed object is the current window.
		if (CurrentWindow == gameObject)
		{
			CurrentWindow = null;
		}
    }

    public void StartBusy()
    {
		// The post-increment turns the indicator on only on the step from 0 to 1. For example,
		// three StartBusy calls and then three EndBusy calls show it once and hide it on the last
		// EndBusy.
		if (WatchedRequests++ == 0)
		{
	        BusyObject.SetActive(true);
	    }
    }
	
    public void EndBusy()
    {
		// Each EndBusy must pair with an earlier StartBusy, or the counter falls below zero and
		// never returns to it.
		if (--WatchedRequests == 0)
		{
	        BusyObject.SetActive(false);
	    }
    }
	
	public static GarnetecConnectHandler.ResultHandler<T> WatchBusy<T>(GarnetecConnectHandler.ResultHandler<T> handler)
	{
		Show();
		UISelectLoginProvider self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.StartBusy();
		// The returned wrapper runs the original handler first and only then lowers the busy
		// count.
		return (result, error) => { handler(result, error); self.EndBusy(); };
	}
	
    public static AbstractRequest WatchBusy(AbstractRequest request)
    {
		Show();
		UISelectLoginProvider self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.StartBusy();
        // The busy count is lowered when the request finishes, whether it succeeded or not.
        request.watch().OnFinished += (success) => self.EndBusy();
        return request;
    }

	public static GameObjectWithCloseHandler ShowLogin(string emailPreset, Action<bool> onClose = null)
	{
		Show();
		var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.LoginComponent.Preset(emailPreset);
		return self.PushComponent(self.LoginComponent.gameObject, onClose);
	}

    public static GameObjectWithCloseHandler ShowSignup(Action<bool> onClose = null)
    {
        Show();
        var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.SignupComponent.Reset();
		return self.PushComponent(self.SignupComponent.gameObject, onClose);
    }
	
	public static GameObjectWithCloseHandler ShowMain(Action<bool> onClose = null)
	{
		Show();
		var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		return self.PushComponent(self.MainComponent.gameObject, onClose);
	}

	public static GameObjectWithCloseHandler ShowPicker(CredentialStorage[] CredentialStorages, Action<bool> onClose = null)
	{
		Show();
		var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.PickComponent.Init(CredentialStorages);
		return self.PushComponent(self.PickComponent.gameObject, onClose);
	}

	public static GameObjectWithCloseHandler ShowMessage(string title, string body, string okText, string cancelText = null, Action<bool> onClose = null)
    {
        Show();
        var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
        self.ConfirmComponent.Init(title, body, okText, cancelText);
		return self.PushComponent(self.ConfirmComponent.gameObject, onClose);
    }

	public static GameObjectWithCloseHandler ShowConfirmEmail(Action<bool> onClose = null)
	{
		Show();
		var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.ConfirmEmailComponent.Init();
		return self.PushComponent(self.ConfirmEmailComponent.gameObject, onClose);
	}

	public static GameObjectWithCloseHandler ShowChangeEmail(Action<bool> onClose = null)
	{
		Show();
		var self = CurrentWindow.GetComponent<UISelectLoginProvider>();
		self.ChangeEmailComponent.Init();
		return self.PushComponent(self.ChangeEmailComponent.gameObject, onClose);
	}

	public GameObjectWithCloseHandler PushComponent(GameObject component, Action<bool> onClose)
	{
		// Every child of CompontentsRoot is deactivated, not only stacked panels, so only the
		// pushed panel is left visible. Pushing the same panel twice leaves two stack entries for
		// it.
		int i = CompontentsRoot.childCount - 1;
		while (i >= 0)
		{
			var child = CompontentsRoot.GetChild(i--).gameObject;
			child.SetActive(false);
		}
		
		var handler = new GameObjectWithCloseHandler(component, onClose);
		ComponentStack.Push(handler);
		handler.Show();
		return handler;
	}

	public GameObject PopComponent(bool cancelled)
	{
		// On an empty stack nothing is hidden and the whole view is hidden below.
		var current = (ComponentStack.Count > 0) ? ComponentStack.Pop() : null;
		if (current != null)
		{
			current.Hide(cancelled);
		}
		
		var next = (ComponentStack.Count > 0) ? ComponentStack.Peek() : null;
		if (next != null)
		{
			next.Show();
			return next.gameObject;
		}
		else
		{
			CurrentWindow.GetComponent<UIView>().Hide();
			return null;
		}
	}
	
	public GameObject PopComponent(GameObject target, bool cancelled)
	{
		if (ComponentStack.Count == 0)
		{
			return null;
		}

		if (ComponentStack.Peek().gameObject == target)
		{
			return PopComponent(cancelled);
		}

		// Removes a target that is not on top by rebuilding the stack. ToArray lists top first, so
		// it is reversed to push bottom first and keep the order. Only the lowest match is hidden.
		// For example, stack A,B,C with target B gives A pushed, B hidden, C pushed.
		var handlers = ComponentStack.ToArray();
		Array.Reverse(handlers);
		ComponentStack.Clear();
		bool found = false;
		foreach (GameObjectWithCloseHandler handler in handlers)
		{
			if (!found && handler.gameObject == target)
			{
				found = true;
				handler.Hide(cancelled);
			}
			else
			{
				ComponentStack.Push(handler);
			}
		}
		// Returns the top panel after removal; unlike the other PopComponent, nothing is shown
		// here.
		return ComponentStack.Peek().gameObject;
	}

    public void OpenHelpUrl()
    {
        Application.OpenURL(FFCONNECT_HELP_URL);
    }

    public static string FormatError(string errorId)
    {
        // Error ids without their own localization key fall back to the general error text, for
        // example "ui.ffconnect.error.timeout" when missing gives "ui.ffconnect.error.general".
        var key = "ui.ffconnect.error." + errorId;
        if (!GarnetecLocalization.HasKey(key))
        {
            key = "ui.ffconnect.error.general";
        }
        return GarnetecLocalization.GetFormattedValue(key);
    }
}

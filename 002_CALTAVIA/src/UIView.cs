/*
 * Shows and hides tweened UI panels and keeps static bookkeeping shared by all views: ActiveViews
 * for counting and bulk closing, and ViewStack for closing the most recently shown view. Show
 * registers the view, plays its tween and may close the others first. Hide plays the tween
 * backwards and unstacks the view, while removal from ActiveViews and deactivation wait for
 * HandleOnTweensFinished. Main views also switch the base and world cameras and their panels off
 * while shown and back on when hidden. OnUIViewVisibilityChanged reports each change to listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DisableLogging;

public class UIView : MonoBehaviour
{
    public delegate void UIViewVisibility(UIView view, bool visible);

    /// <summary>
    /// Created lazily by the getter, so reads get a list even after OnDestroy clears it.
    /// </summary>
    private static List<UIView> _ActiveViews;

    /// <summary>
    /// Set by Show and cleared by Hide of any view with ForceMoveGoldWidget; it is a single flag,
    /// not a count.
    /// </summary>
    private static bool ForceMoveGoldWidgetActive = false;


    private UITweenGroup Tween;

    public bool IsActive;
    public bool MainView;
    public bool CloseOther;
    public bool IgnoreManagement;
    public bool HideGoldWidget;
    public bool HideBottomMenuBar;
    public bool ForceMoveGoldWidget;
    public string TrackEventKey;

    /// <summary>
    /// Holds the MainView value saved by PreventCloseOther so Hide can restore it.
    /// </summary>
    private bool _MainView = false;

    /// <summary>
    /// Most recently shown view on top; HideTopmostView closes that one.
    /// </summary>
    private static Stack<UIView> ViewStack;

    public static List<UIView> ActiveViews
    {
        get
        {
            if (_ActiveViews == null)
                _ActiveViews = new List<UIView>();

            return _ActiveViews;
        }
        set { _ActiveViews = value; }
    }

    public static bool DoHideGoldWidget
    {
        get
        {
            if (ActiveViews != null)
            {
                foreach (var activeView in ActiveViews)
                {
                    if (activeView.HideGoldWidget)
                        return true;
                }
            }
            return false;
        }
    }

    public static int ActiveMainViewCount
    {
        get
        {
            if (ActiveViews != null)
            {
                int activeMainViews = 0;
                foreach (var view in ActiveViews)
                {
                    // Views suspended by PreventCloseOther still count as main views here.
                    if(view._MainView || view.MainView)
                        activeMainViews++;
                }
                return activeMainViews;
            }
            return 0;
        }
    }

    public static int ActiveViewCount
    {
        get
        {
            if(ActiveViews != null)
            {
                int activeViews = 0;
                foreach (var view in ActiveViews)
                {
                    // Views still playing their hide tween stay listed until it ends but are
                    // skipped here, since IsActive is already false.
                    if(view.IsActive && view.enabled)
                        activeViews++;
                }
                return activeViews;
            }
            return 0;
        }
    }

    public static bool MoveGoldWidget
    {
        get { return ActiveMainViewCount > 0 || UIView.ForceMoveGoldWidgetActive; }
    }

    private void Awake()
    {
        this.Tween = gameObject.GetComponent<UITweenGroup>();

        if (ActiveViews == null)
            ActiveViews = new List<UIView>();

        // Views start out active, so a plain Show does nothing until Hide has run; pass
        // forceImmediate to show anyway.
        IsActive = true;
        Tween.OnTweensFinished += new UITweenGroup.OnTweensFinishedHandler(HandleOnTweensFinished);
    }

	void OnDestroy() {
		SendMessage("OnViewHide", SendMessageOptions.DontRequireReceiver);
		ActiveViews = null;
		Tween.OnTweensFinished -= new UITweenGroup.OnTweensFinishedHandler(HandleOnTweensFinished);
	}

    void SetViewCullingStatus(CameraMovementController camController, bool enable)
    {
        if(camController != null && camController.AttachedCamera != null)
        {
            camController.AttachedCamera.enabled = enable;
            // Panels are looked up by tag on each call; a missing tag is skipped.
            GameObject worldView = GameObject.FindGameObjectWithTag("UIWorldView");
            GameObject baseView = GameObject.FindGameObjectWithTag("UIBaseView");
            if (worldView != null)
            {
                worldView.GetComponent<UIPanel>().enabled = enable;
            }
            if (baseView != null)
            {
                baseView.GetComponent<UIPanel>().enabled = enable;
            }
        }
    }

    void CheckMainCameraState()
    {
        if (IsActive)
        {
            // Active main view: both scene cameras and their panels are switched off; an inactive
            // one switches them back on.
            SetViewCullingStatus(CameraMovementController.BaseCamera, false);
            SetViewCullingStatus(CameraMovementController.WorldCamera, false);
        }
        else
        {
            SetViewCullingStatus(CameraMovementController.BaseCamera, true);
            SetViewCullingStatus(CameraMovementController.WorldCamera, true);
        }
    }

    /// <summary>
    /// Runs after both the forward and the reverse tween.
    /// </summary>
    void HandleOnTweensFinished()
    {
        if(!IsActive)
        {
            // Only after the reverse tween ends is the view removed and deactivated, so the hide
            // animation can play out.
            ActiveViews.Remove(this);
            gameObject.SetActive(false);
            UIDynamicContentOrder.SendToBackground(this);
        }
        // Listeners thus hear of a change twice: once from the OnViewShow or OnViewHide message
        // and again here.
        if (OnUIViewVisibilityChanged != null)
            OnUIViewVisibilityChanged(this, this.IsActive);

        // For a main view, the cameras are switched off here once the show tween ends.
        if (this.MainView)
            CheckMainCameraState();

    }

    public static void CloseAllViews()
    {
        // Main views are closed too; CloseAllSecondaryViews keeps them.
        ActiveViews.ForEach(obj => obj.Hide());
    }

    public static void CloseAllSecondaryViews()
    {
        ActiveViews.ForEach(obj =>
        {
            if(!obj.MainView)
                obj.Hide();
        });
    }

    public static bool HideTopmostView()
    {
        // Hides the top view; Hide removes it from the stack.
        if (ViewStack != null && ViewStack.Count > 0)
        {
            UIView currentTopView = ViewStack.Peek();
            currentTopView.Hide();
            return true;
        }
        return false;
    }

    public static void ResetViewStack()
    {
        ViewStack = null;
    }

    public void Show(bool forceImmediate = false)
    {
        // forceImmediate reruns the show steps even if already active.
        if (!this.IsActive || forceImmediate)
        {
            Logger.Log("UIView.Show: " + gameObject.name);

            IsActive = true;

            if(this.MainView || this.CloseOther)
                CloseAllViews();

            if (UITaskList.Instance != null)
                UITaskList.Instance.Close();

            // IgnoreManagement views are never listed, so bulk closing, counts and
            // ActiveViewForName skip them, though they still join ViewStack.
            if(!this.IgnoreManagement && !ActiveViews.Contains(this))
                ActiveViews.Add(this);

            if (this.ForceMoveGoldWidget)
                UIView.ForceMoveGoldWidgetActive = true;

            gameObject.SetActive(true);

            if (ViewStack == null)
                ViewStack = new Stack<UIView>();

            // Contains keeps a re-shown view from being pushed twice; it stays where it first went
            // in.
            if (!ViewStack.Contains(this))
                ViewStack.Push(this);

            UIDynamicContentOrder.SendToForeground(this);
            Tween.Play();
            SendMessage("OnViewShow", SendMessageOptions.DontRequireReceiver);

            if (!string.IsNullOrEmpty(this.TrackEventKey))
            {
                // Only views with a TrackEventKey report the open.
                GameApi.Instance.ClientEvent("viewOpened", new KeyValuePair<string, string>("viewKey", this.TrackEventKey));
            }

        }
    }

    public void Hide()
    {
        if (IsActive)
        {
            Logger.Log("UIView.Hide: " + gameObject.name);

            IsActive = false;

            if (gameObject.activeSelf)
                Tween.PlayReverse();

            // Re-enables the scene cameras right away, without waiting for the tween.
            if (this.MainView)
                CheckMainCameraState();

            // Pops when this view is on top; otherwise removes it from within the stack.
            if (ViewStack != null && ViewStack.Count > 0 && ViewStack.Peek() == this)
                ViewStack.Pop();
            else if (ViewStack != null && ViewStack.Count > 0)
            {
                Debug.Log("Tried to Pop() from stack, but next view is" + ViewStack.Peek().gameObject.name);
                // Enumerating a stack goes top first, so Reverse restores bottom-first order
                // before pushing; e.g. A,B,C with C on top, minus B, becomes A,C with C still on
                // top.
                ViewStack = new Stack<UIView>(ViewStack.Where(v => v != this).Reverse());
            }

            SendMessage("OnViewHide", SendMessageOptions.DontRequireReceiver);

            // Clears the single shared flag, whichever view set it.
            if (this.ForceMoveGoldWidget)
                UIView.ForceMoveGoldWidgetActive = false;

            // Restores MainView after PreventCloseOther, so the next Show closes other views
            // again; _MainView stays set.
            if (!this.MainView && _MainView)
            {
                this.MainView = _MainView;
            }

        }
    }

    public void ReplayTween()
    {
        Tween.Reset();
        Tween.Play();
    }

    public void PreventCloseOther()
    {
        // Until the next Hide, Show will not close other views for this one, but it still counts
        // as a main view.
        this._MainView = this.MainView;
        this.MainView = false;
    }

    public void Toggle()
    {
        Logger.Log(gameObject.name + ".Toggle()");
        if (IsActive)
            Hide();
        else
            Show();
    }

    public static event UIViewVisibility OnUIViewVisibilityChanged;

    // Recherche dans les vues actives pour obtenir une vue donnée et visible.
    public static UIView ActiveViewForName(string name)
    {
        foreach (var activeView in ActiveViews)
        {
            if ((activeView.gameObject.name == name) && activeView.IsActive)
            {
                return activeView;
            }
        }

        return null;
    }

    /// <summary>
    /// Reached through SendMessage from Show, Hide and OnDestroy.
    /// </summary>
    private void OnViewHide()
    {
        if (OnUIViewVisibilityChanged != null)
            OnUIViewVisibilityChanged(this, false);
    }

    private void OnViewShow()
    {
        if (OnUIViewVisibilityChanged != null)
            OnUIViewVisibilityChanged(this, true);
    }
}

/*
 * Runs one screen overlay that shows paged speech-bubble dialogs, a pointer attached to a scene
 * object, and labels marking borders between worlds. The first instance is kept in the static
 * Instance field, so other code reaches it without a reference. A dialog call loads its pages into
 * a queue and shows the first one. Each DialogClicked shows the next page, and after the last one
 * it hides the dialog and runs the stored callback with true. World-border labels are shared per
 * composed key, counted through their target tiles, and told the current world id through
 * WorldIdChanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIOverlay : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys its own GameObject in Awake.
	/// </summary>
	public static UIOverlay Instance;

	public BoxCollider AttachedCollider;
	public UIDialog Dialog;
	public UIDialog SpecialDialog;
	public UIAttachablePointer Pointer;
	public TweenAlpha BackgroundTween;

	public GameObject WorldBorderLabelPrefab;

    public Action<bool> CallbackOnFinish;
	
	public bool IsShowing { 
		get {
			return Current != null;
		}
	}

	/// <summary>
	/// Sprite name the regular dialog had at Start, restored whenever a dialog call passes no
	/// sprite name.
	/// </summary>
	private string DefaultSpriteName;
	/// <summary>
	/// Pages not yet shown; DialogClicked takes them one at a time.
	/// </summary>
	private Queue<string> TextQueue;
	/// <summary>
	/// Dialog now visible, or null when none is; IsShowing and DialogClicked both depend on this.
	/// </summary>
	private UIDialog Current;

    private Dictionary<string, UIWorldBorderLabel> WorldBorderLabels;
    /// <summary>
    /// Set only by ShowDialog and read by HideDialog to decide whether to turn the blocking
    /// collider off again.
    /// </summary>
    private bool DisableColliderAfterInteraction;

    private WorldMap WorldMapRef;

	void Awake()
	{
		// A duplicate returns before creating the dictionary, so the first instance keeps its
		// labels.
		if (Instance != null) {
            DisableLogging.Logger.LogWarning("UIOverlay != null, destroying gameObject");
            Destroy(gameObject);
            return;
		}

		Instance = this;

        WorldBorderLabels = new Dictionary<string, UIWorldBorderLabel>();
	}

    void Start() 
    {
		// Read in Start, after Awake, so this is whatever sprite the dialog has when the scene
		// begins.
		DefaultSpriteName = Dialog.Sprite.spriteName;

        WorldMapRef = FindObjectOfType<WorldMap>();
        // Labels registered between Awake and Start get the map's last world id here; without a
        // world map they keep the id they were given.
        if (WorldMapRef != null)
        {
            foreach (UIWorldBorderLabel worldBorderLabel in WorldBorderLabels.Values)
            {
                worldBorderLabel.SetCurrentWorldId(WorldMapRef.LastWorldId);
            }
        }
    }

    [ContextMenu("ShowSpecial")]
    public void ShowSpecial(Action<bool> callback = null)
    {
        Current = SpecialDialog;
        SpecialDialog.Show("void");

        CallbackOnFinish = null;

        BackgroundTween.Play();
        AttachedCollider.enabled = true;

        CallbackOnFinish = callback;
    }

    public void ShowSingleDialog(string text, Action<bool> callback = null)
    {
        // The single-page form darkens the background, blocks input, uses the default sprite and
        // turns the collider off when the dialog closes.
        ShowDialog(new string[] { text },
                    darkenBackground: true,
                    preventInteraction: true,
                    spriteName: string.Empty,
                    callback: callback,
                    disableColliderAfterInteraction: true);
    }

    public void ShowDialog(string text, bool darkenBackground = true, bool preventInteraction = true, string spriteName = "", Action<bool> callback = null, bool disableColliderAfterInteraction = false)
    {
        ShowDialog(new string[] { text }, darkenBackground, preventInteraction, spriteName, callback, disableColliderAfterInteraction);
    }
	
	public void ShowDialog(string[] text, bool darkenBackground=true, bool preventInteraction=true, string spriteName="", Action<bool> callback=null, bool disableColliderAfterInteraction=false)
	{
		Current = Dialog;
        DisableColliderAfterInteraction = disableColliderAfterInteraction;

		// The array needs at least one entry, because the first page is dequeued and shown at
		// once; the rest wait for clicks.
		TextQueue = new Queue<string>(text);
		Dialog.Show(TextQueue.Dequeue());

        CallbackOnFinish = callback;

		if (darkenBackground) {
			BackgroundTween.Play();
		}

		// The collider is set on every call, so passing false also turns off a collider that an
		// earlier dialog left on.
		AttachedCollider.enabled = preventInteraction;

		if (!string.IsNullOrEmpty(spriteName)) {
			Dialog.Sprite.spriteName = spriteName;
		} else {
			Dialog.Sprite.spriteName = DefaultSpriteName;
		}
	}

	/// <summary>
	/// Replaces the text of the dialog that is showing; Current must not be null.
	/// </summary>
	public void UpdateDialogText(string text) {
		Current.UpdateText(text);
	}
					
	public void HideDialog()
	{
		if (Current != null) {
			Current.Hide();
			Current = null;

			// The background is reversed only after it fully reached its darkened value. A dialog
			// shown with darkenBackground false therefore leaves the tween where it is.
			if (BackgroundTween.value == BackgroundTween.to) {
				BackgroundTween.PlayReverse();
			}

            if (DisableColliderAfterInteraction)
            {
                AttachedCollider.enabled = false;
            }
		}
	}

	public void DialogClicked()
	{
		if (Current == null) {
			return;
		}

		// Clicks are ignored until the speech bubble's tween reaches its end state, so a click
		// during the opening animation does not skip a page.
		if (!Current.TweenSpeechbubble.EndState) {
			return;
		}

		if (TextQueue != null && TextQueue.Count > 0) {
			UpdateDialogText(TextQueue.Dequeue());
			return;
		}
			
        // The callback is taken and cleared before HideDialog and only called afterwards. A
        // callback that opens another dialog therefore sets its own state without it being hidden
        // or overwritten here.
        Action<bool> callback = CallbackOnFinish;
        CallbackOnFinish = null;
			
		HideDialog();

        if (callback != null) {
            callback(true);
        }
	}
	
	public void ShowPointer(GameObject targetObject, Vector3? Offset = null, float angle = 0f, string dialog = "")
	{
		Pointer.gameObject.SetActive(true);
		Pointer.Attach(targetObject);
		Pointer.SetOffset(Offset);
		Pointer.SetText(dialog);
		Pointer.SetRotation(angle);
	}

	public void HidePointer()
	{
		Pointer.gameObject.SetActive(false);
	}

    /// <summary>
    /// The key joins several parts in order: the two scaled coordinates, added as numbers before
    /// ToString; both world ids split by a comma; 'h' or 'v'; and the X coordinate for horizontal
    /// borders or the Y coordinate for vertical ones. Tiles that produce the same key share one
    /// label.
    /// </summary>
    public string RegisterWorldBorder(ClickableTile tile, int worldId, bool horizontal)
    {
        var gameApi = GameApi.Instance;

        // compose unique world border ident
        string key = ((tile.CoordX / GameApi.MAP_WIDTH + 120) + (tile.CoordY / GameApi.MAP_HEIGHT + 64)).ToString() +
                        worldId.ToString() + ',' + tile.GetWorldId() + (horizontal ? 'h' : 'v') + (horizontal ? tile.CoordX : tile.CoordY).ToString();

        // This may run before Start, so the world map is looked up here as well; if there is none,
        // new labels start with world id 0.
        if (WorldMapRef == null)
        {
            WorldMapRef = FindObjectOfType<WorldMap>();
        }


        UIWorldBorderLabel worldBorderLabel;

        if (!WorldBorderLabels.TryGetValue(key, out worldBorderLabel))
        {
            worldBorderLabel = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, WorldBorderLabelPrefab).GetComponent<UIWorldBorderLabel>();

            worldBorderLabel.Init(horizontal,
                (WorldMapRef == null ? 0 : WorldMapRef.LastWorldId),
                worldId, tile.GetWorldId(),
                gameApi.GetWorldName(worldId),
                gameApi.GetWorldName(tile.GetWorldId()));

            WorldBorderLabels[key] = worldBorderLabel;
        }

        // Each call adds the tile as a target, even when the label already existed, so each
        // registration needs an UnregisterWorldBorder with the returned key.
        worldBorderLabel.AddTarget(tile.transform);
        return key;
    }

    public void UnregisterWorldBorder(ClickableTile tile, string key)
    {
        UIWorldBorderLabel worldBorderLabel;

        // RemoveTarget runs only for a known key. When it reports no targets left, the label is
        // dropped and destroyed, and a later registration with that key builds a new one.
        if (WorldBorderLabels.TryGetValue(key, out worldBorderLabel)
            && worldBorderLabel.RemoveTarget(tile.transform) == 0)
        {
            WorldBorderLabels.Remove(key);
            NGUITools.Destroy(worldBorderLabel.gameObject);
        }
    }

    /// <summary>
    /// Only newId is used; every label is told the new current world.
    /// </summary>
    public void WorldIdChanged(int newId, int oldId)
    {
        foreach (UIWorldBorderLabel worldBorderLabel in WorldBorderLabels.Values)
        {
            worldBorderLabel.SetCurrentWorldId(newId);
        }
    }
}

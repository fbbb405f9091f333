/*
 * Builds the core GameMain UI under the UI root and supplies the shared helpers the other scene
 * builders use. BuildCore adds the UI camera, the base and world cameras with their map roots and
 * HUD roots, the bottom menu with the map-switch button, notifications, the overlay with its
 * dialogs, the tooltip and the modal views. Child, View, Label, Button and Fade create the named
 * children that the scene's components look up by field name. The bottom menu path made here is
 * later reused by the messaging toggle.
 */
using UnityEngine;

namespace Start
{
    // The UI core of GameMain: the UI camera, the base and world cameras, map roots ("BaseMap",
    // "WorldMap") and HUD roots ("UI Root/BaseView", "UI Root/WorldView") switched by
    // UISwitchMapView, the bottom menu ("UI Root/BottomMenu/MainMenu"), notifications, the overlay,
    // the dialog manager and the shared views of UIViewManager. A scene object named after a
    // component's field is that field's reference (see EngineLoop.FillSerializedFields), so a view
    // built as View(uiRoot, "HeroView") is UIViewManager.HeroView.
    public static partial class Scenes
    {
        static partial void BuildCore(GameObject uiRoot)
        {
            var uiCamera = Child(uiRoot, "Camera");
            uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<UICamera>();

            var switchMapView = Child(uiRoot, "SwitchMapView").AddComponent<UISwitchMapView>();
            // Both map cameras and map roots are created at the scene root, not under the UI root;
            // only the flag tells the base camera from the world camera.
            switchMapView.BaseCamera = MapCamera("BaseCamera", true);
            switchMapView.WorldCamera = MapCamera("WorldCamera", false);
            switchMapView.BaseRootObject = new GameObject("BaseMap");
            switchMapView.WorldRootObject = new GameObject("WorldMap");
            // The tags "UIBaseView" and "UIWorldView" must exist in the project's tag list, or
            // assigning them throws.
            switchMapView.BaseUiRootObject = HudRoot(uiRoot, "BaseView", "UIBaseView");
            switchMapView.WorldUiRootObject = HudRoot(uiRoot, "WorldView", "UIWorldView");

            var bottomMenu = Child(uiRoot, "BottomMenu");
            bottomMenu.AddComponent<UIBottomBar>().Panel = bottomMenu.AddComponent<UIPanel>();
            var mainMenu = Child(bottomMenu, "MainMenu");
            // The switch button is also the parent of the two map icons that UIChangeMainMenu
            // shows or hides.
            var switchButton = Button(mainMenu, "MainMenuButtonSwitch", new EventDelegate(switchMapView, "Switch")).gameObject;
            var changeMenu = mainMenu.AddComponent<UIChangeMainMenu>();
            changeMenu.OnlyBaseView = new[] { Child(switchButton, "IconWorldMap") };
            changeMenu.OnlyWorldView = new[] { Child(switchButton, "IconBase") };
            // The world-only icon starts hidden, so at first the switch button shows only
            // IconWorldMap.
            changeMenu.OnlyWorldView[0].SetActive(false);

            var notifications = Child(uiRoot, "Notifications");
            notifications.AddComponent<UITable>();
            // Each notification fades through its tween group, stays 3 seconds, and tweens in 0.3
            // seconds. Its multi-line entries use LabelPrefab, a label with an icon child.
            notifications.AddComponent<UINotificationController>().PrefabNotification = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("Notification");
                go.AddComponent<UIWidget>();
                go.AddComponent<UITweenGroup>().Tweens = new UITweener[] { Fade(go) };
                var popup = go.AddComponent<UINotificationPopup>();
                popup.ShowSeconds = 3f;
                popup.TweenTime = 0.3f;
                popup.Table = Child(go, "Table").AddComponent<UITable>();
                popup.SingleLineLabel = Label(go, "Label").gameObject.AddComponent<FFEmojiLabelAddon>();
                popup.LabelPrefab = new GameObject("Entry");
                popup.LabelPrefab.AddComponent<UILabel>();
                Child(popup.LabelPrefab, "Icon").AddComponent<UISprite>();
                return go;
            });

            var overlay = Child(uiRoot, "Overlay").AddComponent<UIOverlay>();
            // The overlay's collider starts disabled. Button finds this collider and adds no
            // second one, so overlay clicks reach DialogClicked only once the collider is enabled.
            overlay.AttachedCollider = overlay.gameObject.AddComponent<BoxCollider>();
            overlay.AttachedCollider.enabled = false;
            Button(overlay.gameObject, null, new EventDelegate(overlay, "DialogClicked"));
            overlay.BackgroundTween = Child(overlay.gameObject, "Background").AddComponent<TweenAlpha>();
            // The background sprite starts fully transparent, and its tween darkens it to 0.6
            // alpha when played.
            overlay.BackgroundTween.gameObject.AddComponent<UISprite>().alpha = 0f;
            overlay.BackgroundTween.to = 0.6f;
            overlay.BackgroundTween.enabled = false;
            overlay.Dialog = Dialog(overlay, "Dialog");
            overlay.SpecialDialog = Dialog(overlay, "SpecialDialog");
            overlay.Pointer = Child(overlay.gameObject, "Pointer").AddComponent<UIAttachablePointer>();
            overlay.Pointer.gameObject.AddComponent<UIWidget>();
            // The pointer starts hidden.
            overlay.Pointer.gameObject.SetActive(false);

            Child(uiRoot, "UIDialogManager").AddComponent<UIDialogManager>();

            var tooltip = Child(uiRoot, "Tooltip");
            tooltip.AddComponent<UIWidget>();
            var tooltipTween = tooltip.AddComponent<UITweenGroup>();
            tooltipTween.Tweens = new UITweener[] { Fade(tooltip) };
            var customTooltip = tooltip.AddComponent<UICustomTooltip>();
            customTooltip.Tween = tooltipTween;
            // The tooltip fades as a whole through its tween group, with a text label and an icon.
            customTooltip.LabelText = Label(tooltip, "Text");
            customTooltip.SpriteIcon = Child(tooltip, "Icon").AddComponent<UISprite>();

            Label(View(uiRoot, "ConnectionLostView").gameObject, "Text", "ui.connection_lost");
            Label(View(uiRoot, "BusyModal").gameObject, "Text", "ui.busy");

            var modal = View(uiRoot, "ModalDialogView").gameObject.AddComponent<UIModalDialog>();
            modal.TitleLabel = Label(modal.gameObject, "Title");
            modal.TextLabel = Label(modal.gameObject, "Text");
            // Each modal button first calls the dialog's own handler, then hides the view.
            Button(modal.gameObject, "ButtonOkay", new EventDelegate(modal, "ClickOkayButton"), new EventDelegate(modal.GetComponent<UIView>(), "Hide"));
            Button(modal.gameObject, "ButtonClose", new EventDelegate(modal, "ClickCloseButton"), new EventDelegate(modal.GetComponent<UIView>(), "Hide"));

            var confirmation = View(uiRoot, "ModalConfirmation").gameObject.AddComponent<UIModalConfirmation>();
            confirmation.TitleLabel = Label(confirmation.gameObject, "Title");
            confirmation.TextLabel = Label(confirmation.gameObject, "Text");
            // Confirm and Cancel only call the confirmation's methods; no Hide is wired here.
            confirmation.ConfirmLabel = Label(Button(confirmation.gameObject, "ButtonConfirm", new EventDelegate(confirmation, "Confirm")).gameObject, "Label", "ui.yes");
            confirmation.DeclineLabel = Label(Button(confirmation.gameObject, "ButtonCancel", new EventDelegate(confirmation, "Cancel")).gameObject, "Label", "ui.no");
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // SetParent keeps the world position; a fresh object sits at the origin, so it sits at
            // the world origin under the parent.
            go.transform.SetParent(parent.transform);
            return go;
        }

        // A view as its prefab holds it: inactive until shown, faded in and out by its tween group.
        public static UIView View(GameObject parent, string name)
        {
            var go = Child(parent, name);
            // Deactivating before adding components delays their Awake until the view is first
            // shown.
            go.SetActive(false);
            go.AddComponent<UIPanel>();
            var view = go.AddComponent<UIView>();
            go.AddComponent<UITweenGroup>().Tweens = new UITweener[] { Fade(go) };
            return view;
        }

        // A label; with a term, I2's Localize component sets its text.
        public static UILabel Label(GameObject parent, string name, string term = null)
        {
            var label = Child(parent, name).AddComponent<UILabel>();
            if (term != null) label.gameObject.AddComponent<I2.Loc.Localize>().Term = term;
            return label;
        }

        // A button as a prefab wires it: its onClick list calls the given methods. A null name
        // makes the parent itself the button.
        public static UIButton Button(GameObject parent, string name, params EventDelegate[] onClick)
        {
            var go = name == null ? parent : Child(parent, name);
            // A collider already on the object, even a disabled one, is reused, so the button only
            // takes clicks while that collider is enabled.
            if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
            var button = go.AddComponent<UIButton>();
            button.onClick.AddRange(onClick);
            return button;
        }

        static TweenAlpha Fade(GameObject go)
        {
            var tween = go.AddComponent<TweenAlpha>();
            // Fades from 0 to 1 alpha over 0.2 seconds. The tween is disabled so it does not run
            // until played.
            tween.from = 0f;
            tween.to = 1f;
            tween.duration = 0.2f;
            tween.enabled = false;
            return tween;
        }

        static GameObject MapCamera(string name, bool isBase)
        {
            var go = new GameObject(name);
            go.AddComponent<Camera>();
            go.AddComponent<CameraTouchMovement>();
            // The camera gets touch movement and a movement controller, and the flag marks which
            // map the controller moves.
            go.AddComponent<CameraMovementController>().IsBaseCamera = isBase;
            return go;
        }

        static GameObject HudRoot(GameObject uiRoot, string name, string tag)
        {
            var go = Child(uiRoot, name);
            go.tag = tag;
            go.AddComponent<UIPanel>();
            go.AddComponent<UITweenGroup>().Tweens = new UITweener[] { Fade(go) };
            return go;
        }

        static UIDialog Dialog(UIOverlay overlay, string name)
        {
            var dialog = Child(overlay.gameObject, name).AddComponent<UIDialog>();
            // Clicking either dialog also calls the overlay's DialogClicked.
            Button(dialog.gameObject, null, new EventDelegate(overlay, "DialogClicked"));
            dialog.Sprite = dialog.gameObject.AddComponent<UISprite>();
            dialog.Label = Label(dialog.gameObject, "Text");
            dialog.TweenSprite = dialog.gameObject.AddComponent<UITweenGroup>();
            dialog.TweenSprite.Tweens = new UITweener[] { Fade(dialog.gameObject) };
            // The dialog object and its text label each have their own tween group, so the bubble
            // and its text can fade apart.
            dialog.TweenSpeechbubble = dialog.Label.gameObject.AddComponent<UITweenGroup>();
            dialog.TweenSpeechbubble.Tweens = new UITweener[] { Fade(dialog.Label.gameObject) };
            return dialog;
        }
    }
}

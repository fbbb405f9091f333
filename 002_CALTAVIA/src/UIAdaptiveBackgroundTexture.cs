using UnityEngine;
using System.Collections;

/// <summary>
/// Dynamically adjusts the UITexture to be used as background of a single view.
/// </summary>
public class UIAdaptiveBackgroundTexture : MonoBehaviour {
	private UITexture UITex;

	private bool LiveRender {
		get {
			return (GameApi.DeviceClass == PerformanceClass.High);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake() {
		UITex = GetComponent<UITexture>();
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable() {
	}

	private void LateUpdate() {
		// Rendering with the blur script switched on fills its texture; the camera's enabled flag
		// is restored afterwards so the manual render leaves its state as it was.
		bool wasEnabled = CameraMovementController.ActiveCamera.enabled;
		SuperBlurBlitToTexture blurScript = CameraMovementController.ActiveCameraController.BlurScript;
		if (blurScript != null) blurScript.enabled = true;
		CameraMovementController.ActiveCamera.Render();
		if (blurScript != null) blurScript.enabled = false;
		CameraMovementController.ActiveCamera.enabled = wasEnabled;

		if (blurScript != null) {
			UITex.mainTexture = blurScript.LastRenderered;
		}

		// On devices below the high performance class the blur is rendered only once and then the
		// component stops updating.
		if (!LiveRender) {
			enabled = false;
		}
	}

	private IEnumerator RenderBlured() {
		yield return new WaitForEndOfFrame();
	}
}

/*
 * Shows a green "Back" button whenever the active scene differs from the one active when the
 * component woke, and reloads that first scene on click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WP8NativePreviewBackButton : WPNFeaturePreview
{
  private string initalSceneName = "scene";

  public WP8NativePreviewBackButton()
  {
  }

  public static WP8NativePreviewBackButton Create()
  {
    return new GameObject("BackButton").AddComponent<WP8NativePreviewBackButton>();
  }

  /// <summary>
  /// Surviving scene loads keeps the button in later scenes, and the name stored here is where it
  /// returns.
  /// </summary>
  private void Awake()
  {
    Object.DontDestroyOnLoad((Object) this.gameObject);
		this.initalSceneName = SceneManager.GetActiveScene().name;
  }

  private void OnGUI()
  {
    float width = 120f;
    // With width 120, the button is 120 by 48 pixels, 144 from the right edge and 24 from the top.
    float x = (float) Screen.width - width * 1.2f;
    float y = width * 0.2f;
	if (!SceneManager.GetActiveScene().name.Equals(this.initalSceneName))
    {
      Color color = GUI.color;
      GUI.color = Color.green;
      if (GUI.Button(new Rect(x, y, width, width * 0.4f), "Back"))
      {
				SceneManager.LoadScene(this.initalSceneName);
      }
      GUI.color = color;
    }
  }
}

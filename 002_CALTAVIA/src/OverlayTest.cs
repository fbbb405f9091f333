/*
 * Context-menu hooks that show the overlay dialog with one message or three messages.
 */
using UnityEngine;
public class OverlayTest : MonoBehaviour
{
	[ContextMenu("TestSingle")]
	public void TestSingle()
	{
		UIOverlay.Instance.ShowDialog("ROFL");
	}

	[ContextMenu("TestMulti")]
	public void TestMulti()
	{
		UIOverlay.Instance.ShowDialog(new string[]
		{
			"rofl1",
			"rofl2",
			"rofl3",
		});
	}
}

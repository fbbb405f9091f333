/*
 * Serializable method name on a target MonoBehaviour, called through SendMessage with the sender
 * as argument, and only in play mode.
 */
using UnityEngine;

namespace I2.Loc
{
	[System.Serializable]
	public class EventCallback
	{
		public MonoBehaviour Target;
		public string MethodName = string.Empty;

		public void Execute( UnityEngine.Object Sender=null )
		{
			if (HasCallback() == false || !Application.isPlaying)
				return;

			// A target without the method is silently ignored.
			Target.gameObject.SendMessage( MethodName, Sender, SendMessageOptions.DontRequireReceiver);
		}
		public bool HasCallback()
		{
			return Target != null && !string.IsNullOrEmpty(MethodName);
		}
	}
}

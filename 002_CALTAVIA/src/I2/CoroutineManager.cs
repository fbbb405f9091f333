/*
 * Runs coroutines for code with no MonoBehaviour of its own, on a hidden object created on first
 * use.
 */
using UnityEngine;
using System.Collections;

namespace I2
{
	public class CoroutineManager : MonoBehaviour
	{
		private static CoroutineManager mInstance;

		public static Coroutine Start( IEnumerator coroutine )
		{
			if (mInstance == null)
			{
				GameObject newObj = new GameObject("_Coroutiner");
				newObj.hideFlags |= HideFlags.HideAndDontSave;
				mInstance = newObj.AddComponent<CoroutineManager>();

				// Kept across scene loads only while playing.
				if (Application.isPlaying)
					DontDestroyOnLoad(newObj);
			}

			return mInstance.StartCoroutine( coroutine );
		}

	}
}

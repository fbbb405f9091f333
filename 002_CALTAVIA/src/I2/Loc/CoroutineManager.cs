/*
 * Lazily creates one hidden GameObject carrying this component and returns it from pInstance,
 * recreating it if it was destroyed.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CoroutineManager : MonoBehaviour
	{
		static CoroutineManager mInstance;

		public static CoroutineManager pInstance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject newObj = new GameObject("GoogleTranslation");
					newObj.hideFlags |= HideFlags.HideAndDontSave;
					mInstance = newObj.AddComponent<CoroutineManager>();
				}

				return mInstance;
			}
		}
	}
}

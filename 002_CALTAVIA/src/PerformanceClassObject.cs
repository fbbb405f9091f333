/*
 * Disables the object on Start when DeviceClass is below RequiredClass.
 */
using UnityEngine;

public class PerformanceClassObject : MonoBehaviour 
{
	public PerformanceClass RequiredClass;

	void Start()
	{
		if (GameApi.DeviceClass < RequiredClass)
		{
			gameObject.SetActive(false);
		}
	}

}

using UnityEngine;

/// <summary>
/// Shows or hides its object once at Start by comparing a feature flag to MustBeEnabled.
/// </summary>
public class UIFeatureDependency : MonoBehaviour {

	/// <summary>
	/// Which feature should be checked?
	/// </summary>
	public FFFeatures.FeatureType FeatureType;

	/// <summary>
	/// Should the flag be checked against true or false. Set true if we want the UI element to be visible if the feature is set to "enabled".
	/// </summary>
	public bool MustBeEnabled;

	private void Start()	{
		gameObject.SetActive(FFFeatures.IsFeatureEnabled(FeatureType) == MustBeEnabled);
	}

}

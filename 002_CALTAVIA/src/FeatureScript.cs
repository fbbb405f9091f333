/*
 * Replaces this object's renderer material when its feature flag is enabled and a replacement is
 * assigned.
 */
using UnityEngine;

public class FeatureScript : MonoBehaviour
{
	public Material ReplacementMatieral;
	public FFFeatures.FeatureType FeatureType;

	// Use this for initialization
	void Start () {
		if (FFFeatures.IsFeatureEnabled(FeatureType) && ReplacementMatieral != null) {
			// The object must have a Renderer component, otherwise GetComponent returns null and
			// the assignment throws.
			GetComponent<Renderer>().material = ReplacementMatieral;
		}
	}
}

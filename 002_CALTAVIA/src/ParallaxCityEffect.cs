using UnityEngine;

public class ParallaxCityEffect : MonoBehaviour {
	public Transform CameraTransform;
	[Range(0.1f, 2)]
	public float CityParallaxSpeed;

	Vector3 PreviousPosition;
	
	// Use this for initialization
	void Start () {
		PreviousPosition = CameraTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 diff = CameraTransform.position - PreviousPosition;

		// Moves the city against the camera. With speed 0.5, a camera step of 2 units shifts the
		// city back by 1 unit.
		if (diff != Vector3.zero)
		       transform.position -= diff * CityParallaxSpeed;
		
		PreviousPosition = CameraTransform.position;
	}
}

/*
 * Mirrors a slider's value onto this object's sprite fill amount every frame.
 */
using UnityEngine;

public class UISilderFillingBackground : MonoBehaviour
{
	public UISlider Slider;

	private UISprite Sprite;

	void Start () {
		Sprite = GetComponent<UISprite>();
	}
	
	void Update () {
		// Without an assigned slider, the fill amount is left unchanged.
		if(Slider != null)
		{
			Sprite.fillAmount = Slider.value;
		}
	}
}

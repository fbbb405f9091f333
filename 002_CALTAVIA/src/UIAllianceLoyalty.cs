/*
 * Writes the player's loyalty, formatted as currency, into this object's label whenever the value
 * changes.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIAllianceLoyalty : MonoBehaviour {

	private int CachedValue = -1;

	void Start()
	{
	}

	void Update()
	{
		if (CachedValue != GameApi.Instance.Loyalty)
		{
			GetComponent<UILabel>().text = NumberFormatter.Currency(GameApi.Instance.Loyalty);
			CachedValue = GameApi.Instance.Loyalty;
		}
	}
}

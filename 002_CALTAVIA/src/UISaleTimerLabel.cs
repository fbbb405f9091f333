/*
 * Refreshes a label every second with the remaining sale time from GameApi. A random first delay
 * under one second spreads the ticks of several such labels.
 */
using System;
using UnityEngine;

public class UISaleTimerLabel : MonoBehaviour
{
	public UILabel Label;

	private void Start()
	{
		// Replaces any inspector-assigned Label with the UILabel on this same object, so one must
		// exist there.
		this.Label = base.GetComponent<UILabel>();
		base.InvokeRepeating("Tick", UnityEngine.Random.Range(0f, 1f), 1f);
	}

	private void Tick()
	{
		this.Label.text = NumberFormatter.Duration(GameApi.Instance.SaleSecondsLeft, true, false);
	}
}

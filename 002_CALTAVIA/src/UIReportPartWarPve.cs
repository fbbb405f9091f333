/*
 * Offers the SetReport(PlayerReport) entry point shared by the report part components.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;

public class UIReportPartWarPve : MonoBehaviour 
{
	void Start () 
	{
	
	}

	public void SetReport ( PlayerReport report )
	{
	}
}

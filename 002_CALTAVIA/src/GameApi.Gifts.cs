/*
 * Tracks the server's present timers and the list of special presents. StartFeaturePresents zeroes
 * that state, then subscribes to two server messages that copy their data into the shared fields
 * and notify listeners. A re-login puts the fields back to their start values.
 */
using UnityEngine;
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi
{
	private void StartFeaturePresents()
	{
		SpecialPresents = 0;
		NextSpecialPresents = 0;
		NextAnniversary = 0;
		SpecialPresentIds = new string[0];
		
		NextPresentUpdated.OnEvent += data => {
			_PlayerStatus.NextPresent = data.Data.Timestamp;
			if(OnNextPresent != null)
			{
				OnNextPresent(_PlayerStatus.NextPresent);
			}
		};
		
		SpecialPresentsUpdated.OnEvent += data => {
			SpecialPresents = data.Data.Count;
			// A missing id list becomes an empty array, so OnSpecialPresents is given an empty
			// array rather than null.
			if(data.Data.Ids != null) {
				SpecialPresentIds = data.Data.Ids;
			} else {
				SpecialPresentIds = new string[0];
			}
			
			if(NextSpecialPresents != data.Data.Timestamp) {
				NextSpecialPresents = data.Data.Timestamp;
			}
			NextAnniversary = data.Data.Anniversary;
			
			if(OnSpecialPresents != null)
			{
				OnSpecialPresents(SpecialPresentIds);
			}
		};
		
		// Clears the present state on re-login until the server sends fresh values.
		OnReLogin += delegate
		{
			SpecialPresents = 0;
			NextSpecialPresents = 0;
			NextAnniversary = 0;
			SpecialPresentIds = new string[0];
		};
	}
}

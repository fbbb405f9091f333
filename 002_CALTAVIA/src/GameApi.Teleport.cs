/*
 * Follows a teleport through its server messages. TeleportBegin stores the status and reports
 * state 0. TeleportEnd moves the player's city on success, raises a world change if the world
 * differs, copies the destination into the status, reports 1 or -1, and then clears the status, so
 * TeleportStatus is null outside a teleport.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi
{
	public TeleportStatus TeleportStatus {
		get;
		private set;
	}
	
	public TeleportTo TeleportTo(int x, int y, bool useCredits = true) {
		return Client.Send(new TeleportTo(x, y, useCredits));
	}
	
	public TeleportToWorld TeleportToWorld(int worldId, bool useCredits = true) {
		return Client.Send(new TeleportToWorld(worldId, useCredits));
	}
	
	public GetWorldInfo GetWorldInfo()
	{
		return Client.Send(new GetWorldInfo());
	}
	
	public event CityWorldIdChangedHandler OnCityWorldIdChanged;
	
	public event TeleportStatusHandler OnTeleportStatus;
	
	public event WorldInfoHandler OnWorldInfo;
	
	private void StartFeatureTeleport()
	{
		TeleportBegin.OnEvent += data => {
			TeleportStatus = data.Data;
			
			if(OnTeleportStatus != null) {
				OnTeleportStatus(0, data.Data);
			}
		};
		
		TeleportEnd.OnEvent += data => {
			// Captured before the overwrite, so the change event can compare old and new world
			// ids.
			int oldWorldId = _PlayerCity.WorldId;
			if(data.Data.Success) {
				_PlayerCity.X = data.Data.X;
				_PlayerCity.Y = data.Data.Y;
				_PlayerCity.WorldId = data.Data.WorldId;
				if(OnCityWorldIdChanged != null && _PlayerCity.WorldId != oldWorldId) {
					OnCityWorldIdChanged(_PlayerCity.WorldId, oldWorldId);
				}
			}
			
			// The status is null when no TeleportBegin was seen.
			if(TeleportStatus != null) {
				TeleportStatus.X = data.Data.X;
				TeleportStatus.Y = data.Data.Y;
				TeleportStatus.WorldId = data.Data.WorldId;
			}
			
			if(OnTeleportStatus != null) {
				// Listeners receive 1 on success and -1 on failure, together with the status just
				// before it is cleared.
				OnTeleportStatus(data.Data.Success ? 1 : -1, TeleportStatus);
			}
			
			TeleportStatus = null;
		};
		
		WorldInfo.OnEvent += data => {
			if(OnWorldInfo != null) {
				OnWorldInfo(data.Data.Worlds, data.Data.Cooldown);
			}
		};
	}
}

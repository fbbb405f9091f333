/*
 * Cached state of one map tile: ground type, an optional city or resource field, and burn and
 * shield end times. Burning and shielded hold only when a city exists and its end time is still
 * ahead of GameApi's server time.
 */
using CALTAVIA.Network.Messages;

public class WorldMapTile {
	public BackgroundTileType GroundType = BackgroundTileType.GRASS;
    public MapEventAddCity.AddCityData City;
    public MapEventAddResource.AddResourceData ResourceField;
	public long BurnUntil = 0;
    public bool Blocked = false;
	public long ShieldUntil = 0;
	public bool Holiday = false;

	public bool IsBurning
	{
		get
		{
			return City != null && BurnUntil > GameApi.Instance.GetServerTime();
		}
	}

	public bool IsShielded {
		get {
			return City != null && ShieldUntil > GameApi.Instance.GetServerTime();
		}
	}

    public override string ToString()
    {
        return "[WorldMapTile City:"+ (City != null) +" Resource:"+ (ResourceField != null) +"]";
    }
}

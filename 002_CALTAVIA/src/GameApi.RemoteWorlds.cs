/*
 * Maps global map coordinates onto a grid of 768 by 384 cells. Cell (0,0) belongs to WorldId, and
 * other cells are owned by remote worlds whose Areas list "gx,gy" strings. The file converts
 * between local and real coordinates and answers name, visibility and access queries by server
 * time. On each RemoteWorldsUpdated message it stores the list, notifies listeners, and schedules
 * a job at the nearest future time window edge; that job notifies again and reschedules itself.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using CALTAVIA.Network.Messages;
using System;

public partial class GameApi {
	/// <summary>
	/// Math.Floor keeps negative coordinates in the right cell: x=1000, y=-10 gives cell "1,-1",
	/// where integer division would give 0 for y. Returns 0 when no remote world lists the cell.
	/// </summary>
	public int WorldIdForCoordinates(int x, int y) {
		int gridX = (int)Math.Floor(x / 768d);
		int gridY = (int)Math.Floor(y / 384d);
		if(gridX == 0 && gridY == 0) {
			return WorldId;
		} else {
			string croods = gridX + "," + gridY;
			foreach(RemoteWorldData world in _RemoteWorlds.Worlds) {
				if(Array.IndexOf(world.Areas, croods) >= 0) {
					return world.Id;
				}
			}
			return 0;
		}
	}
	
	public void ToClampedWorldCoords(ref int x, ref int y) {
		// Takes the cell index from the 768 and 384 divisors and removes that many MAP_WIDTH and
		// MAP_HEIGHT offsets.
		x -= (int)Math.Floor(x / 768d) * MAP_WIDTH;
		y -= (int)Math.Floor(y / 384d) * MAP_HEIGHT;
	}
	public void ToClampedWorldCoords(int x,int y, out int xOut, out int yOut) {
		
		xOut = x - (int)Math.Floor(x / 768d) * MAP_WIDTH;
		yOut = y - (int)Math.Floor(y / 384d) * MAP_HEIGHT;
	}
	
	public int ToClampedWorldCoordsX(int x) {
		return x - (int)Math.Floor(x / 768d) * MAP_WIDTH;
	}
	
	public int ToClampedWorldCoordsY(int y) {
		return y - (int)Math.Floor(y / 384d) * MAP_HEIGHT;
	}
	
	/// <summary>
	/// Reverses the clamping by adding the first area's offset of the target world: an area "2,-1"
	/// adds 2*MAP_WIDTH to x and subtracts MAP_HEIGHT from y. A worldId of 0 means the city's
	/// world. The method returns false, leaving the coordinates unchanged, when the world is
	/// unknown or has no areas.
	/// </summary>
	public bool ToRealWorldCoords(int x, int y, out int xOut, out int yOut, int worldId = 0) {
		xOut = x;
		yOut = y;
		
		if(worldId == 0) {
			worldId = CityWorldId;
		}
		
		if(worldId == WorldId) {
			return true;
		}
		
		foreach(RemoteWorldData world in _RemoteWorlds.Worlds) {
			if(world.Id == worldId && world.Areas.Length > 0) {
				string[] croods = world.Areas[0].Split(',');
				xOut = x + int.Parse(croods[0]) * MAP_WIDTH;
				yOut = y + int.Parse(croods[1]) * MAP_HEIGHT;
				return true;
			}
		}
		return false;
	}
	
	public event RemoteWorldsHandler OnRemoteWorldsUpdated;
	
	public RemoteWorldData[] RemoteWorlds {
		get {
			return _RemoteWorlds.Worlds;
		}
	}
	
	/// <summary>
	/// Unknown ids fall back to a generated name such as "World 7".
	/// </summary>
	public string GetWorldName(int worldId) {
		if(worldId == WorldId) {
			return WorldName;
		} else {
			RemoteWorldData[] worlds = RemoteWorlds;
			foreach(RemoteWorldData world in worlds) {
				if(world.Id == worldId) {
					return world.Name;
				}
			}
			return "World " + worldId;
		}
	}
	
	/// <summary>
	/// Id 0 is never accessible; the city world and WorldId succeed before any time window is
	/// checked.
	/// </summary>
	public bool IsWorldAccessible(int worldId) {
		if(worldId == 0) {
			return false;
		}
		
		if(worldId == CityWorldId) {
			return true; // Player always has access to the world they currently rest in
		}
		
		if(worldId == WorldId) {
			return true; // Player always has access to the global world
		}
		
		long now = GetServerTime();
		foreach(RemoteWorldData world in RemoteWorlds) {
			if(world.Id == worldId) {
				if(world.IsAccessible(now)) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the same short cuts as IsWorldAccessible, but checks the visibility window instead.
	/// </summary>
	public bool IsWorldVisible(int worldId) {
		if(worldId == 0) {
			return false;
		}
		
		if(worldId == CityWorldId) {
			return true; // Player always has access to the world they currently rest in
		}
		
		if(worldId == WorldId) {
			return true; // Player always has access to the global world
		}
		
		long now = GetServerTime();
		foreach(RemoteWorldData world in RemoteWorlds) {
			if(world.Id == worldId) {
				if(world.IsVisible(now)) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	private void StartFeatureRemoteWorlds() {
		_RemoteWorlds = new RemoteWorldsContainer();
		RemoteWorldsUpdated.OnEvent += data => {
			SetRemoteWorlds(data.Data.Worlds);
		};
	}
	
	/// <summary>
	/// The list is stored before listeners run, and rescheduling follows, so both see the new
	/// worlds.
	/// </summary>
	private void SetRemoteWorlds(RemoteWorldData[] worlds) {
		_RemoteWorlds.Worlds = worlds;
		
		if(OnRemoteWorldsUpdated != null) {
			OnRemoteWorldsUpdated(_RemoteWorlds.Worlds);
		}
		
		RescheduleRemoteWorlds();
	}
	
	/// <summary>
	/// Finds the earliest of the four window timestamps that lies strictly after now, across all
	/// worlds; a result of 0 means no edge is left.
	/// </summary>
	private void RescheduleRemoteWorlds() {
		long now = GetServerTime();
		long next = 0;
		foreach(RemoteWorldData world in _RemoteWorlds.Worlds) {
			if(world.VisibleStart > now) {
				if(next == 0 || next > world.VisibleStart) {
					next = world.VisibleStart;
				}
			}
			if(world.VisibleEnd > now) {
				if(next == 0 || next > world.VisibleEnd) {
					next = world.VisibleEnd;
				}
			}
			if(world.AccessibleStart > now) {
				if(next == 0 || next > world.AccessibleStart) {
					next = world.AccessibleStart;
				}
			}
			if(world.AccessibleEnd > now) {
				if(next == 0 || next > world.AccessibleEnd) {
					next = world.AccessibleEnd;
				}
			}
		}
		
		// A job is added only when the next edge differs from the one already recorded, so
		// repeated updates with the same edges do not stack jobs.
		if(next != _RemoteWorlds.NextChange) {
			_RemoteWorlds.NextChange = next;
			if(next > 0) {
				Scheduler.AddJob(next, delegate() {
					if(OnRemoteWorldsUpdated != null) {
						OnRemoteWorldsUpdated(_RemoteWorlds.Worlds);
					}
					RescheduleRemoteWorlds();
				});
			}
		}
	}
}

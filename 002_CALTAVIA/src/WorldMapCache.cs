/*
 * Caches map tiles in areas keyed "AreaX,AreaY", and each area holds its tiles keyed "X_Y". Adjust
 * decides which areas exist. Set writes only into an existing area and drops the tile otherwise.
 * Get returns one shared default tile for anything unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class WorldMapCache {
	private WorldMapTile EmptyTile;

	private int AreaWidth;
	private int AreaHeight;
	
	// Key: "AreaX,AreaY"
	Dictionary<string, Area> Areas;

    public WorldMapCache(int areaWidth, int areaHeight)
	{
		this.AreaWidth = areaWidth;
		this.AreaHeight = areaHeight;

		this.EmptyTile = new WorldMapTile();
		this.Areas = new Dictionary<string, Area>();
	}

	private string AreaKey(int coordX, int coordY)
	{
		// Flooring sends negative coordinates to the correct area: with width 10, x = 25 gives
		// area 2, while x = -3 gives -0.3, which floors to area -1.
		return Mathf.FloorToInt((float)coordX / this.AreaWidth) + "," + Mathf.FloorToInt((float)coordY / this.AreaHeight);
	}

	public WorldMapTile GetByPlayerId(Int64 Id) {
		WorldMapTile foundTile = null;

		foreach(Area area in this.Areas.Values) {
			foundTile = area.GetByPlayerId(Id);
			if (foundTile != null) {
				return foundTile;
			}
		}
		return null;
	}

	public void Set(int coordX, int coordY, WorldMapTile tile)
	{
		Area area;
		if (Areas.TryGetValue(AreaKey(coordX, coordY), out area))
		{
			area.Set(coordX, coordY, tile);
		}
	}

	public WorldMapTile Get(int coordX, int coordY)
	{
		WorldMapTile tile = null;
		
		Area area;
		if (Areas.TryGetValue(AreaKey(coordX, coordY), out area))
		{
			tile = area.Get(coordX, coordY);
		}
		// Every missing tile returns the same EmptyTile instance, so a change made to it shows up
		// everywhere.
		return (tile != null) ? tile : EmptyTile;
	}

    /// <summary>
    /// Areas whose keys are in newKeys keep their tiles, the other areas are removed, and new keys
    /// get empty areas. Removals are collected first because the dictionary cannot change while it
    /// is being enumerated.
    /// </summary>
    public void Adjust(Dictionary<string, bool>.KeyCollection newKeys, Dictionary<string, bool>.KeyCollection oldKeys)
	{
		// Remove areas that don't exist anymore
		var keysToAdd = new List<string>(newKeys);
		List<string> keysToRemove = new List<string>();
		
		foreach (var oldKey in Areas)
		{
			if (newKeys.Contains(oldKey.Key))
			{
				keysToAdd.Remove(oldKey.Key);
			}
			else
			{
				keysToRemove.Add(oldKey.Key);
			}
		}
		
		foreach (var key in keysToRemove)
		{
			Areas.Remove(key);
		}
		foreach (var key in keysToAdd)
		{
			Areas.Add(key, new Area());
		}
	}

	/// <summary>
	/// Takes area indices, not tile coordinates, and returns whether that area existed.
	/// </summary>
	public bool ClearArea(int areaX, int areaY) {
		String key = areaX + "," + areaY;

		return Areas.Remove( key );
	}

	private class Area
    {
        // Key: "X_Y"
        private Dictionary<string, WorldMapTile> Tiles;

        public Area()
        {
            Tiles = new Dictionary<string, WorldMapTile>();
        }

        private string TileKey(int coordX, int coordY)
        {
            return coordX + "_" + coordY;
        }

        public WorldMapTile Get(int coordX, int coordY)
        {
            WorldMapTile tile = null;
            Tiles.TryGetValue(TileKey(coordX, coordY), out tile);
            return tile;
        }

        public void Set(int coordX, int coordY, WorldMapTile tile)
        {
            Tiles[TileKey(coordX, coordY)] = tile;
        }

        /// <summary>
        /// Returns the first tile, in dictionary order, whose city belongs to the player.
        /// </summary>
        public WorldMapTile GetByPlayerId(Int64 Id)
        {
            foreach (WorldMapTile tile in this.Tiles.Values)
            {
                if (tile.City != null && tile.City.PlayerId == Id)
                {
                    return tile;
                }
            }
            return null;
        }

    }
}

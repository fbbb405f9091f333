/*
 * Named, serializable world-space box with an id and area indices. Clamp keeps a point inside the
 * box after shrinking it by the padding on each axis.
 */
using CALTAVIA.Network.Messages;
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class WorldMapRectangle {
	public Vector3 Min;
	public Vector3 Max;

	public string Name;
	public Int64 Id;
	public bool Accessible;

	public Vector3 Clamp(Vector3 point, Vector3 padding) {
		return Vector3.Max(this.Min + padding, Vector3.Min(point, this.Max - padding));
	}
    public int AreaX;
    public int AreaY;
}

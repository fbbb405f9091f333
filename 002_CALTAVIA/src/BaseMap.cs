using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base view's map. Its direct children are the building slots (scene path
/// "/BaseMap/EmptySlot_{Id}"); they are listed by slot id once the map has started.
/// </summary>
public class BaseMap : MonoBehaviour
{
	public static bool Ready { get; private set; }
	public static Dictionary<int, BaseBuildingSlot> Slots = new Dictionary<int, BaseBuildingSlot>();

	void Start()
	{
		Slots.Clear();
		foreach(Transform child in transform)
		{
			BaseBuildingSlot slot = child.GetComponent<BaseBuildingSlot>();
			if(slot != null)
			{
				Slots[slot.Id] = slot;
			}
		}
		Ready = true;
	}

	void OnDestroy()
	{
		Ready = false;
		Slots.Clear();
	}
}

/**
 * ScriptableObject defining all Items
 * in the game.
 */ 
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asset wrapper so the item list can be stored as one ScriptableObject.
/// </summary>
public class ItemDefinitions : ScriptableObject
{
    public List<ItemDefinition> Items;
}

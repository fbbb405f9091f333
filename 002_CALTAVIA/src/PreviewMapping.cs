/*
 * Serializable pair of building key and sprite, editable in Unity inspectors.
 */
using System;
using UnityEngine;

[Serializable]
public class PreviewMapping
{
    public string BuildingKey;
    public Sprite PreviewSprite;
}

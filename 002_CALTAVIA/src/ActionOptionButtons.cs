/*
 * Serializable pair that links one ActionOption to the prefab that shows it.
 */
using System;
using UnityEngine;

[Serializable]
public class ActionOptionButtons
{
    public ActionOption Option;
    public GameObject Prefab;
}

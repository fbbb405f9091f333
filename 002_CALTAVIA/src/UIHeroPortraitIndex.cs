/*
 * Holds a single integer Index on a GameObject, with no other behaviour.
 */
using UnityEngine;

public class UIHeroPortraitIndex : MonoBehaviour
{
	public int Index;
}

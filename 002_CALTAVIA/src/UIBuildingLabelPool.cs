/*
 * Keeps one pool of label objects. The first instance becomes Instance, and any later one destroys
 * itself. Start pre-creates WarmupCount inactive copies of Prefab under this object, so SetupLabel
 * must not run before Start. SetupLabel takes a copy, activates it and sends OnSpawned;
 * DespawnLabel pushes it back, sends OnDespawned and deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DisableLogging;

public class UIBuildingLabelPool : MonoBehaviour {
	
	public static UIBuildingLabelPool Instance;
	public int WarmupCount;
	public GameObject Prefab;
	
	Stack<Transform> ElementsAvailable;
	
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		ElementsAvailable = new Stack<Transform>();
		for (int i = 0; i < WarmupCount; ++i)
		{
			GameObject container = NGUITools.AddChild (this.gameObject, Prefab);
			container.transform.parent = this.transform;
			container.SetActive(false);
			ElementsAvailable.Push(container.transform);
		}
	}
	
	Transform RequestElement()
	{
		Transform toReturn;
		if (ElementsAvailable.Count > 0)
		{
			toReturn = ElementsAvailable.Pop();
		}
		else
		{
			// When the stack is empty, WarmupCount becomes a running total. With a warmup of 20,
			// the first extra label is logged as #21.
			WarmupCount++;
			Logger.LogWarning ("ElementsAvailable exhausted, creating extra element #" + WarmupCount);
			GameObject container = NGUITools.AddChild (this.gameObject, Prefab);
			container.transform.parent = this.transform;
			container.SetActive(false);
			toReturn = container.transform;
		}
		return toReturn;
	}
	
	public GameObject SetupLabel()
	{
		Transform t = RequestElement();
		t.gameObject.SetActive(true);
		t.gameObject.SendMessage("OnSpawned");
		return t.gameObject;
	}
	
	public void DespawnLabel(GameObject labelObject)
	{
		ElementsAvailable.Push (labelObject.transform);
		labelObject.SendMessage("OnDespawned");
		labelObject.gameObject.SetActive(false);
	}
	
}

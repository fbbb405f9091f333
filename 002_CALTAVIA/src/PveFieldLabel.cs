/*
 * Shows a UI label that follows this building and fills it from the building's tile type and an
 * optional troop. Labels come from a static stack shared by all instances. The stack is created
 * lazily with five labels and grows by one whenever it is empty, and Remove pushes the label back.
 * Labels are parented under the object tagged UILabelPool, which is looked up on the first Show.
 * OnDestroy on any instance clears the shared stack and drops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PveFieldLabel : MonoBehaviour
{
    public GameObject LabelPrefab;
    public Transform  UITransform;
    public Vector3    LabelOffset;

    public GameObject AttachedLabel { get; private set; }
    /// <summary>
    /// Shared by every instance and null until a label is first needed; OnDestroy sets it back to
    /// null.
    /// </summary>
    public static Stack<Transform> LabelPool = null;

    private Transform AssertLabelPool()
    {
        if (LabelPool == null)
        {
            // pre-create the pool if it wasn't present
            LabelPool = new Stack<Transform>();
            for (int i = 0; i < 5; ++i)
            {
                GameObject go = Instantiate(LabelPrefab) as GameObject;
                LabelPool.Push(go.transform);
                go.SetActive(false);
            }
        }

        // Covers both a freshly built pool and one drained by other labels, so the Pop below never
        // runs on an empty stack.
        if (LabelPool.Count == 0)
        {
            // increase the pool's capacity for temporary useage
            GameObject go = Instantiate(LabelPrefab) as GameObject;
            LabelPool.Push(go.transform);
            go.SetActive(false);
        }

        return LabelPool.Pop();
    }

    private bool AssertUITransform()
    {
        if (UITransform == null)
        {
            // locate the usually globally defined UILabelPool
            // we do it this way because Awake() is not guaranteed to fire in any specific order :<
            GameObject go = GameObject.FindGameObjectWithTag("UILabelPool");
            if (go != null)
                UITransform = go.transform;
        }
        
        return UITransform != null;
    }

    public void Show(ClickableWorldBuilding building, MapTroop troop = null)
    {
        if (AttachedLabel != null)
        {
            UIPveBuildingLabel ui = AttachedLabel.GetComponent<UIPveBuildingLabel>();
            // The label is already attached, so only its content is refreshed; for example, tile
            // type Farm gives the key ui.selected_Farm.
            string tile_name_key = "ui.selected_" + building.GetTileType () ;
			ui.Initialize(building, GarnetecLocalization.GetFormattedValue(tile_name_key), troop);
        }
        else
        {
            if (AssertUITransform())
            {
                // Pooled labels are inactive, so the label is activated only after it has been
                // reparented and reset under the UI root.
                AttachedLabel = AttachToParent(AssertLabelPool().gameObject, UITransform.gameObject);
                AttachedLabel.SetActive(true);
                
                // attach new ui to us
                UIFollowTarget followTarget = AttachedLabel.GetComponent<UIFollowTarget>();
                followTarget.target = transform;
                followTarget.enabled = true;
                followTarget.DynamicOffset = LabelOffset;

                // initialize ui
                UIPveBuildingLabel ui = AttachedLabel.GetComponent<UIPveBuildingLabel>();
                string tile_name_key = "ui.selected_" + building.GetTileType ();
				ui.Initialize(building, GarnetecLocalization.GetFormattedValue(tile_name_key), troop);
            }
            else
            {
                Debug.LogWarning("UILabelPool not present?!");
            }
        }
    }

    void OnDestroy()
    {
        // the static section isn't clearned after a game scene has exited
        // so clean it up on our own
        if (LabelPool != null)
        {
            LabelPool.Clear();
            LabelPool = null;
        }
    }

    public void Remove()
    {
        if (AttachedLabel != null)
        {
            // put ui element back into the pool
            if (LabelPool != null)
                LabelPool.Push(AttachedLabel.transform);

            AttachedLabel.SetActive(false);
            AttachedLabel = null;
        }
    }
    
    public void Select()
    {
    }

    public void Unselect()
    {
    }

    private GameObject AttachToParent(GameObject go, GameObject parent)
    {
       var xFormGo = go.transform;
       // Resets the local transform to identity under the parent and copies the parent's layer.
       xFormGo.parent = parent.transform;
       xFormGo.localPosition = Vector3.zero;
       xFormGo.localRotation = Quaternion.identity;
       xFormGo.localScale = Vector3.one;
       go.layer = parent.layer;
       return go;
    }
}

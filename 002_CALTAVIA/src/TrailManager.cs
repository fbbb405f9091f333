/*
 * Keeps a singleton pool of troop trail objects. GetTroopsTrail hands out a pooled trail, or
 * instantiates the prefab when the pool is empty. ReturnTroopsTrail keeps a returned trail only
 * while the pool holds fewer than MinTroopsTrails entries and destroys the rest.
 */
using DisableLogging;
using System.Collections.Generic;
using UnityEngine;

public class TrailManager : MonoBehaviour
{
    public static TrailManager Instance;

    public GameObject TroopsTrailPrefab;
    private List<GameObject> TroopsTrailsPool;

    public int MinTroopsTrails = 1;


    void Awake()
    {
        // A second instance destroys its own game object, so Instance keeps pointing at the first
        // one.
        if (Instance != null)
        {
            DisableLogging.Logger.LogError("TrailManager.Instance != null. Destroying...");
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    void Start()
    {
        // The pool is created in Start, so GetTroopsTrail and ReturnTroopsTrail must not be called
        // before Start has run.
        TroopsTrailsPool = new List<GameObject>();
    }

    public FFPathMesh GetTroopsTrail()
    {
        GameObject trail = null;
        if (TroopsTrailsPool.Count == 0)
        {

            trail = GameObject.Instantiate(TroopsTrailPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        else
        {
            trail = TroopsTrailsPool[0];
            TroopsTrailsPool.RemoveAt(0);
        }

        return trail.GetComponent<FFPathMesh>();
    }

    public void ReturnTroopsTrail(FFPathMesh trail)
    {

        // With the default MinTroopsTrails of 1, at most one trail waits in the pool.
        if (TroopsTrailsPool.Count < MinTroopsTrails)
        {
            TroopsTrailsPool.Add(trail.gameObject);
        }
        else
        {
            Destroy(trail.gameObject);
        }
    }
}

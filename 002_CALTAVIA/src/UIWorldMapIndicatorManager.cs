/*
 * Creates and removes world-map indicator widgets. Any caller can queue indicator data through the
 * static AddIndicator. Update creates at most one indicator per frame once a WorldMap exists and
 * records it in a static map from key to object, which removal uses. A stored platform setting
 * switches the whole panel on or off at Start and whenever that entry changes. OnDestroy drops
 * both static collections, so queued data is lost.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWorldMapIndicatorManager : MonoBehaviour
{
    const string SETTINGS_STORAGE_KEY = "show_home_indicator";

    public GameObject Prefab;

    public float ClampBottom = 0f;
    public float ClampTop = 0f;
    public float ClampLeft = 0f;
    public float ClampRight = 0f;
    
    /// <summary>
    /// These are static so data can be queued before any manager exists; Update relies on
    /// AddIndicator having created them.
    /// </summary>
    private static Queue<WorldMapIndicatorData> AddIndicatorQueue;
    private static Dictionary<string, UnityEngine.GameObject> ActiveIndicators;

    public static void AddIndicator(WorldMapIndicatorData data)
    {
        if (AddIndicatorQueue == null)
            AddIndicatorQueue = new Queue<WorldMapIndicatorData>();

        if (ActiveIndicators == null)
            ActiveIndicators = new Dictionary<string, GameObject>();

        AddIndicatorQueue.Enqueue(data);
    }

    void Start()
    {
        // A missing setting reads as 0, so the panel starts disabled.
        if (ClientPlatform.StorageGet(SETTINGS_STORAGE_KEY, 0) == 0)
        {
            DisableFeature();
        }
        else
        {
            EnableFeature();
        }

        ClientPlatform.OnStorageEntryChanged += ClientPlatform_OnStorageEntryChanged;
    }

    private void OnDestroy()
    {
        ClientPlatform.OnStorageEntryChanged -= ClientPlatform_OnStorageEntryChanged;

        if (ActiveIndicators != null)
            ActiveIndicators.Clear();

        ActiveIndicators = null;
        AddIndicatorQueue = null;
    }

    /// <summary>
    /// Iterates over a copy because entries are removed inside the loop. It removes every indicator
    /// at the given coordinates, not only the first.
    /// </summary>
    private void RemoveIndicator(int coordX, int coordY)
    {
        foreach (var pair in new Dictionary<string, GameObject>(ActiveIndicators))
        {
            var uiComponent = pair.Value.GetComponent<UIWorldMapIndicator>();

            if (uiComponent.TargetCoordX == coordX
                && uiComponent.TargetCoordY == coordY)
            {
                Destroy(pair.Value);
                ActiveIndicators.Remove(pair.Key);
            }
        }
    }

    void ClientPlatform_OnStorageEntryChanged(string key, int value)
    {
        if (key == SETTINGS_STORAGE_KEY)
        {
            if (value == 1)
                EnableFeature();
            else
                DisableFeature();
        }
    }

    private void DisableFeature()
    {
        GetComponent<UIPanel>().enabled = false;
    }

    private void EnableFeature()
    {
        GetComponent<UIPanel>().enabled = true;
    }

    public static void RemoveIndicator(string key)
    {
        if (ActiveIndicators != null && ActiveIndicators.ContainsKey(key))
        {
            var go = ActiveIndicators[key];
            // In Unity a destroyed GameObject compares equal to null, so an already destroyed
            // indicator is skipped, but its key is still removed.
            if (go != null) Destroy(go);

            ActiveIndicators.Remove(key);
        }
    }

    void Update()
    {
        // Dequeuing one item per frame spreads instantiation out, and items wait in the queue
        // while no world map exists.
        if (WorldMap.Instance != null &&  AddIndicatorQueue != null && AddIndicatorQueue.Count > 0)
        {
            var indicatorData = AddIndicatorQueue.Dequeue();

            // An indicator without a key gets a fresh GUID so it can still be stored. A repeated
            // non-empty key makes Dictionary.Add throw.
            if (string.IsNullOrEmpty(indicatorData.Key))
            {
                var guid = System.Guid.NewGuid();
                indicatorData.Key = guid.ToString();
            }

            GameObject indicator = NGUITools.AddChild(gameObject, Prefab);
            UIWorldMapIndicator info = indicator.GetComponent<UIWorldMapIndicator>();
            info.Initialize(indicatorData.CoordX, indicatorData.CoordY, indicatorData.Label, indicatorData.Key);
            ActiveIndicators.Add(indicatorData.Key, indicator);

        }
    }

}

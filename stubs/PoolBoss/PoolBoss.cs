// Stand-in for the PoolBoss pooling asset: Spawn reuses a despawned instance of the prefab or clones a new one,
// Despawn deactivates an instance and keeps it under the pool for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

public class PoolBoss : MonoBehaviour
{
    private static PoolBoss _instance;
    private static readonly Dictionary<Transform, Transform> PrefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
    private static readonly Dictionary<Transform, Stack<Transform>> Despawned = new Dictionary<Transform, Stack<Transform>>(ReferenceEqualityComparer.Instance);

    public static PoolBoss Instance
    {
        get
        {
            if (_instance == null) _instance = new GameObject("PoolBoss").AddComponent<PoolBoss>();
            return _instance;
        }
    }

    public void Initialize() { }

    public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        Transform item = null;
        Stack<Transform> free;
        while (item == null && Despawned.TryGetValue(prefab, out free) && free.Count > 0) item = free.Pop();
        if (item == null)
        {
            item = SpawnOutsidePool(prefab, position, rotation);
            PrefabOf[item] = prefab;
        }
        item.SetParent(parent);
        item.position = position;
        item.rotation = rotation;
        item.gameObject.SetActive(true);
        return item;
    }

    public static void Despawn(Transform item)
    {
        Transform prefab;
        if (!PrefabOf.TryGetValue(item, out prefab))
        {
            Destroy(item.gameObject);
            return;
        }
        item.gameObject.SetActive(false);
        item.SetParent(Instance.transform);
        Stack<Transform> free;
        if (!Despawned.TryGetValue(prefab, out free)) Despawned[prefab] = free = new Stack<Transform>();
        free.Push(item);
    }

    public static Transform SpawnOutsidePool(Transform prefab, Vector3 position, Quaternion rotation)
    {
        return Instantiate(prefab, position, rotation);
    }
}

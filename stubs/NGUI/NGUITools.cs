// Stand-in for NGUI's NGUITools (and the NGUIText alignment enum): hierarchy helpers working on the
// UnityEngine stand-in's objects; sounds are not played (no audio device).
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    private static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        var t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        var comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (; trans != null; trans = trans.parent)
        {
            var comp = trans.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is Transform t) t.SetParent(null);
        else if (obj is GameObject go) go.transform.SetParent(null);
        Object.Destroy(obj);
    }

    public static void DestroyImmediate(Object obj)
    {
        if (obj != null) Object.DestroyImmediate(obj);
    }

    public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

    /// <summary>
    /// The clip and volume are ignored and null is returned, whereas NGUI plays the clip through an
    /// AudioSource and returns that source.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }

    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (var cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return Camera.main;
    }

    public static void SetDirty(Object obj, string undoName = "last change") { }

    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (var widget in go.GetComponentsInChildren<UIWidget>()) widget.SetDirty();
    }

    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        var panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            foreach (var p in go.GetComponentsInChildren<UIPanel>(true)) p.depth += adjustment;
            return 1;
        }
        foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
        return 2;
    }
}

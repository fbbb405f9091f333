// Stand-in for NGUI's HUDText add-on (HUDText, UIFollowTarget with the studio's DynamicOffset):
// HUDText keeps the floating texts it was given until their time is up; UIFollowTarget holds
// what it follows (no screen projection headless).
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public string text;
        public Color color;
        public float timeLeft;
    }

    public float fadeTime = 1f;
    public List<Entry> entries = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration)
    {
        entries.Add(new Entry { text = obj == null ? "" : obj.ToString(), color = c, timeLeft = stayDuration + fadeTime });
    }

    private void Update()
    {
        foreach (var entry in entries) entry.timeLeft -= Time.deltaTime;
        entries.RemoveAll(e => e.timeLeft <= 0f);
    }
}

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Vector3 DynamicOffset;
}

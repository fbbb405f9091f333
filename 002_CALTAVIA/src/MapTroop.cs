using UnityEngine;

public class MapTroop : MonoBehaviour
{
    public long StartTime;
    public long EndTime;
}

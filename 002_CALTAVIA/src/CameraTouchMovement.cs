using UnityEngine;

/// <summary>
/// Keeps the world point first touched under the finger: DistanceTotalMoved is how far the camera
/// has to move for that.
/// </summary>
public class CameraTouchMovement : MonoBehaviour
{
    public bool ActiveTouch { get; private set; }
    public Vector3 DistanceTotalMoved { get; private set; }

    private Camera AttachedCamera;
    private Vector3 TouchStartWorldPosition;

    void Awake()
    {
        AttachedCamera = GetComponent<Camera>();
    }

    public void Reset()
    {
        ActiveTouch = false;
        DistanceTotalMoved = Vector3.zero;
    }

    public void Sample()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        Vector2 screenPosition = Input.GetTouch(0).position;
        Vector3 worldPosition = AttachedCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
        worldPosition.z = 0f;

        if (!ActiveTouch)
        {
            ActiveTouch = true;
            TouchStartWorldPosition = worldPosition;
        }

        DistanceTotalMoved = TouchStartWorldPosition - worldPosition;
    }
}

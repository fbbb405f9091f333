using UnityEngine;

/// <summary>
/// Marker kept on the screen edge that points toward a map coordinate off screen.
/// </summary>
public class UIWorldMapIndicator : MonoBehaviour
{
    public UILabel Label;
    public Vector3 TargetWorldPosition;

    public int TargetCoordX;
    public int TargetCoordY;
    public float OffsetAngle;

    public Vector3 ScreenCenter;

    public Transform TransformToRotate;

    public float DistanceInvisible = 50.0f;
    public float DistanceFade = 400.0f;

    public void Initialize(int coordX, int coordY, string label, string key)
    {
        gameObject.name = key;
        TargetCoordX = coordX;
        TargetCoordY = coordY;
        Label.text = GarnetecLocalization.GetFormattedValue(label);
        // Negative infinity height is passed through to the map's position conversion.
        TargetWorldPosition = WorldMap.Instance.CoordinatesToWorldPosition(coordX, coordY, float.NegativeInfinity);
    }

    /// <summary>
    /// Angle from vec1 to vec2 in the XY plane, in the range -pi to pi.
    /// </summary>
    public static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }

    public static float AngleInDeg(Vector3 vec1, Vector3 vec2)
    {
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }

    void Update()
    {
        var camWorld = CameraMovementController.WorldCamera.AttachedCamera;
        var camUI = NGUITools.FindCameraForLayer(gameObject.layer);

        // store the target position in viewport space (center of screen is (.5,.5))
        Vector3 viewPos = camWorld.WorldToViewportPoint(TargetWorldPosition);

        // hide the label, if the target object is in the inactive part of the world
        if (!camWorld.gameObject.activeSelf)
            viewPos = new Vector3(0, -999999, 0);
        
        // store the target position as a NGUI UI point (in world space coords)
        var uiVec3 = new Vector3(viewPos.x, viewPos.y, 0); // cam -> ui viewport prep
        // The unclamped point keeps the true direction and distance used for fading and rotation.
        uiVec3     = camUI.ViewportToWorldPoint(uiVec3);   // cam -> ui viewport
        uiVec3     = transform.parent.InverseTransformPoint(uiVec3);
        uiVec3.z   = 0;

        // clamp the label position to the viewport
        viewPos = new Vector3(Mathf.Clamp01(viewPos.x), Mathf.Clamp01(viewPos.y), 0);
        // Clamping to 0..1 pins the marker to the screen border.
        viewPos = camUI.ViewportToWorldPoint(viewPos);
        viewPos = transform.parent.InverseTransformPoint(viewPos);
        viewPos.z = 0;
        transform.localPosition = viewPos;
        
        ScreenCenter = camUI.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));

        var dir = uiVec3 - ScreenCenter;
        float distance = Vector3.Distance(ScreenCenter, uiVec3);

        // update alpha
        GetComponent<UIWidget>().alpha = Mathf.Clamp01((distance - DistanceInvisible) / DistanceFade);
        // update angle

        var rot = AngleInDeg(dir, Vector3.up) + OffsetAngle;
        
        TransformToRotate.rotation = Quaternion.Euler(0, 0, rot);
    }
}

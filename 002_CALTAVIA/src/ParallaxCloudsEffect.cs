/*
 * Scrolls a layer of cloud sprites against camera movement for parallax, drifts clouds and their
 * ground shadows with the wind, and wraps clouds that leave the view to the opposite edge. Update
 * shifts the cloud parent by the camera delta. While a main camera exists, CheckCloudBounds then
 * moves, culls and wraps the children, and each wrap asks CreateShadowCloud for a tinted copy.
 */
using UnityEngine;

public class ParallaxCloudsEffect : MonoBehaviour
{
    public Transform CameraTransform;
    public Transform CloudTransform;
    public Transform GroundTransform;

    public Color CloudShadowColor;

    [Range(0.1f, 2f)]
    public float CloudParallaxSpeed;

    /// <summary>
    /// Camera position from the previous frame; Start must set it before the first delta is taken.
    /// </summary>
    private Vector3 PreviousPosition;
    public Vector3 WindDirection;

    public float BoundsMax;
    public float BoundsMin;

    public int MaxShadowCount;

    private void Start()
    {
        PreviousPosition = CameraTransform.position;        
    }
	
	private void Update ()
    {
        Vector3 cameraDelta = CameraTransform.position - PreviousPosition;

        if (cameraDelta != Vector3.zero)
            CloudTransform.transform.position -= cameraDelta * CloudParallaxSpeed;

        PreviousPosition = CameraTransform.position;

        if (Camera.main != null)
            CheckCloudBounds();
    }

    private void CreateShadowCloud(GameObject originalObject)
    {
        // This cap counts every ground child, so removing distant shadows frees room for new ones.
        if (GroundTransform.childCount < MaxShadowCount)
        {
            GameObject cloudShadow = Instantiate(originalObject, originalObject.transform.position + Vector3.forward, Quaternion.identity) as GameObject;
            cloudShadow.GetComponent<SpriteRenderer>().color = CloudShadowColor;
            cloudShadow.transform.parent = GroundTransform;
            cloudShadow.name = originalObject.name;
        }
    }

    private void CheckCloudBounds()
    {
        foreach (Transform cloud in CloudTransform)
            cloud.Translate(WindDirection * Time.deltaTime);

        foreach (Transform shadow in GroundTransform)
        {
            // Shadows more than 60 units from the camera are destroyed instead of moved.
            if (Vector3.Distance(CameraTransform.position, shadow.position) > 60f)
                Destroy(shadow.gameObject);
            else
                shadow.Translate(WindDirection * Time.deltaTime);
        }

        foreach (Transform t in CloudTransform)
        {            
            Vector3 vp = Camera.main.WorldToViewportPoint(t.position);

            // The else-if chain wraps a cloud on one axis per frame at most, and keeps its other
            // two coordinates.
            if (vp.x > BoundsMax)
            {
                Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(BoundsMin + 0.1f, 0, 0));
                pos.z = t.position.z;
                pos.y = t.position.y;
                t.position = pos;

                CreateShadowCloud(t.gameObject);
            }
            else if (vp.x < BoundsMin)
            {
                Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(BoundsMax - 0.1f, 0, 0));
                pos.z = t.position.z;
                pos.y = t.position.y;
                t.position = pos;

                CreateShadowCloud(t.gameObject);
            }
            else if (vp.y < BoundsMin)
            {
                Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0, BoundsMax - 0.1f, 0));
                pos.z = t.position.z;
                pos.x = t.position.x;
                t.position = pos;

                CreateShadowCloud(t.gameObject);
            }
            else if (vp.y > BoundsMax)
            {
                Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0, BoundsMin + 0.1f, 0));
                pos.z = t.position.z;
                pos.x = t.position.x;
                t.position = pos;

                CreateShadowCloud(t.gameObject);
            }

            // Subtracting (0,0,0,1-zoom) from white leaves alpha equal to the zoom level, e.g.
            // ZoomLevel 0.3 gives alpha 0.3.
            t.GetComponent<SpriteRenderer>().color = Color.white - new Color(0, 0, 0, 1 - CameraMovementController.WorldCamera.ZoomLevel);
        }
    }
}

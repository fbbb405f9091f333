/*
 * Moves a pointer sprite, with an optional label, toward a target. The target is either an NGUI
 * widget or a world object projected through the active camera into UI space. Attach selects the
 * mode, and SetRotation, SetOffset and SetText adjust the pointer. Update smooths both position
 * and rotation every frame.
 */
using UnityEngine;

public class UIAttachablePointer : MonoBehaviour
{
	public UISprite PointerSprite;
	public bool IsUiObject;
	public Transform FollowTransform;
	public UILabel Label;
	private UIWidget Widget;
	public Vector3 LocalOffset;
	private Camera UICamera;
	private bool HasLabel;

	private Quaternion TargetRotation;

	/// <summary>
	/// Z rotations in degrees for SetRotation, one per direction the pointer can face.
	/// </summary>
	public const float Left = 90f;
	public const float Right = -90f;
	public const float Up = 0f;
	public const float Down = 180f;

	public void SetRotation(float rotation)
	{
		TargetRotation = Quaternion.Euler(0f, 0f, rotation);
	}

	/// <summary>
	/// A null offset resets to zero. For world targets the offset is added in viewport units. For
	/// UI targets it is added in world units.
	/// </summary>
	public void SetOffset(Vector3? offset)
	{
		if(offset == null)
		{
			LocalOffset = Vector3.zero;
		}
		else
		{
			LocalOffset = offset.Value;
		}
	}

	void Start()
	{
		Widget = GetComponent<UIWidget> ();
		UICamera = NGUITools.FindCameraForLayer (gameObject.layer);
	}

	public void SetText(string text)
	{
		if (string.IsNullOrEmpty (text)) {
			Label.enabled = false;
			HasLabel = false;
		} else {
			Label.enabled = true;
			Label.text = text;
			HasLabel = true;
		}
	}

	public void Attach(GameObject obj)
	{
		UIWidget widget = obj.GetComponent<UIWidget> ();

		if(widget)
		{
			IsUiObject = true;
			FollowTransform = obj.transform;
		}
		else
		{
			IsUiObject = false;
			FollowTransform = obj.transform;

			// A world target also becomes the base camera's follow target, but only while the
			// active camera is that camera's attached camera.
			if(CameraMovementController.ActiveCamera == CameraMovementController.BaseCamera.AttachedCamera)
			{
				CameraMovementController.BaseCamera.SetFollow(FollowTransform);
			}
		}
	}

	public void RemoveFollowTransform()
	{
		FollowTransform = null;
	}

	void Update()
	{
		if (FollowTransform != null) {
			Vector3 targetPosition = Vector3.zero;

			if(IsUiObject)
			{
				// UI object
				PointerSprite.enabled = true;
				// A UI target is always shown. The label appears only if SetText gave it non-empty
				// text.
				Label.enabled = HasLabel;
				targetPosition = FollowTransform.position + LocalOffset;
			}
			else
			{
				// World object
				Camera targetCamera = CameraMovementController.ActiveCamera;
				Vector3 p = targetCamera.WorldToViewportPoint(FollowTransform.position) + LocalOffset;
				// A target counts as on screen when it is in front of a perspective camera, or
				// when the camera is orthographic, and it lies within 0.2 beyond each viewport
				// edge. For example, x = 1.1 still shows.
				int onscreen = (targetCamera.orthographic || p.z > 0) && p.x > -0.2f && p.x < 1.2f && p.y > -0.2f && p.y < 1.2f ? 1 : 0;

				bool visible = onscreen == 1;
				PointerSprite.enabled = visible;
				Label.enabled = HasLabel && visible;

				if(visible)
				{
					// The viewport point goes through the UI camera into world space, then into
					// the parent's local space with z flattened to 0.
					p = UICamera.ViewportToWorldPoint(p);
					p = transform.parent.InverseTransformPoint(p);
					p.z = 0;
					transform.localPosition = p;
					targetPosition = transform.position;
				}
			}
			
			// Moves 8 × deltaTime of the remaining distance each frame. At 60 fps that is about
			// 13%, so motion slows as the pointer closes in.
			transform.position = Vector3.Lerp(transform.position, targetPosition, 8f * Time.deltaTime);
			PointerSprite.transform.rotation = Quaternion.Lerp(PointerSprite.transform.rotation,
			                                                   TargetRotation,
			                                                   10f * Time.deltaTime);
		}
	}
}

/*
 * Moves an orthographic camera by touch drag, inertia, pinch zoom or a followed transform, and
 * keeps its view inside map bounds. Each Update reads input while the pointer is not over UI, then
 * ApplyCameraVelocity sets the zoom and moves the camera toward a target position before clamping
 * it. A base camera and a world camera register themselves in static fields so other code can find
 * whichever is active. A shared static flag records that the current touch has dragged past a
 * distance threshold, and other scripts read it to tell a drag from a tap.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Each instance registers in Awake as BaseCamera or WorldCamera depending on IsBaseCamera, so a
/// later instance of the same kind replaces the earlier one.
/// </summary>
public class CameraMovementController : MonoBehaviour
{
    public delegate void OnCameraMovedAwayHandler();
    public static event OnCameraMovedAwayHandler OnCameraMovedAway;

    #region shared member variables
    public static CameraMovementController WorldCamera;
    public static CameraMovementController BaseCamera;
    public static bool PreventSelection;
    public Vector3 MaxPosition;
    public Vector3 MinPosition;
    public bool AcceptInput;
	public Camera AttachedCamera;
	public float OrthoSizeMin;
	public float OrthoSizeMax;
	public float OrthoZoomSpeed = 0.03f;
	public float LerpSpeed = 5f;
    [Range(0f, 10f)]
    public float InertiaPower;
    float CurrentTouchDistance = 0f;
    Vector3 LastMousePosition = Vector3.zero;
    public static bool DistanceEventTriggered;
    public float DistanceEventTrigger;
    public float LimitVelocity;
    public bool IsBaseCamera;
    public WorldMap WorldMapRef;
    public SuperBlurBlitToTexture BlurScript;
    #endregion

    #region private member variables
    private Vector3 InputVelocity;
    private Vector3 TargetVelocity;
    private Vector3 TargetDirection;
    private float InputX;
    private float InputY;
    private float InputZ;
    private bool KeyboardScroll;
    private Transform _FollowTransform;
    private CameraTouchMovement TouchInput;
    #endregion

    /// <summary>
    /// Falls back to Camera.main until both cameras have registered; after that the world camera
    /// wins whenever its GameObject is active.
    /// </summary>
    public static Camera ActiveCamera
    {
        get
        {
            if (WorldCamera == null || BaseCamera == null)
            {
                return Camera.main;
            }
            if (WorldCamera.gameObject.activeSelf)
            {
                return WorldCamera.AttachedCamera;
            }
            return BaseCamera.AttachedCamera;
        }
    }

    /// <summary>
    /// The controller of ActiveCamera.
    /// </summary>
    public static CameraMovementController ActiveCameraController
    {
        get
        {
            if (WorldCamera == null || BaseCamera == null)
            {
                return Camera.main != null ? Camera.main.GetComponent<CameraMovementController>() : null;
            }
            if (WorldCamera.gameObject.activeSelf)
            {
                return WorldCamera;
            }
            return BaseCamera;
        }
    }

    /// <summary>
    /// Maps the current orthographic size onto 0..1 between OrthoSizeMin and OrthoSizeMax, e.g. min
    /// 5, max 15 and size 10 give 0.5.
    /// </summary>
    public float ZoomLevel
    {
        get
        {
            var adjustedOrthoSize = AttachedCamera.orthographicSize - OrthoSizeMin;
            return adjustedOrthoSize/(OrthoSizeMax - OrthoSizeMin);
        }
    }

    private Transform FollowTransform
    {
        get { return _FollowTransform; }
        set
        {
            if (_FollowTransform != value)
            {
                _FollowTransform = value;
            }
        }
    }

    #region Unity lifecycle
	/// <summary>
	/// Registration happens in Awake so the static camera references exist before other scripts'
	/// Start methods run.
	/// </summary>
	void Awake ()
	{
        CameraMovementController.PreventSelection = false;
        AttachedCamera = GetComponent<Camera> ();
        if (IsBaseCamera) {
            BaseCamera = this;
        } else {
            WorldCamera = this;
        }
	}
	
	void Start ()
	{
        TouchInput = GetComponent<CameraTouchMovement>();
        CameraMovementController.DistanceEventTriggered = false;
        CurrentTouchDistance = 0f;
        AcceptInput = true;
	}

	void OnEnable ()
	{
	}
	
	/// <summary>
	/// Touch tracking and zoom input are read only when input is accepted and the pointer is not
	/// over UI, but TouchInput.Sample and ApplyCameraVelocity run every frame so inertia and
	/// clamping continue.
	/// </summary>
	void Update ()
    {
        KeyboardScroll = false;
        if (AcceptInput && UICamera.hoveredObject == UICamera.fallThrough) {
            if (Input.touchCount > 0)
            {
                //single finger scrolling
                InputX = Input.GetTouch(0).deltaPosition.x;
                InputY = Input.GetTouch(0).deltaPosition.y;
                Touch touch = Input.GetTouch(0);
                // A new touch starts a new drag, so the shared flag and the accumulated distance
                // are reset.
                if (touch.phase == TouchPhase.Began)
                {
                    CameraMovementController.DistanceEventTriggered = false;
                    CurrentTouchDistance = 0;
                }
                else if(Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Accumulates the Manhattan length of each move, e.g. a delta of (3,-4) adds
                    // 7, so with a trigger of 20 the third moved frame (21) fires the event.
                    CurrentTouchDistance += (Mathf.Abs(InputX) + Mathf.Abs(InputY));
                    
                }

                // Fires OnCameraMovedAway once per drag, because the static flag stays set until
                // the next touch begins or all touches end.
                if (!CameraMovementController.DistanceEventTriggered && CurrentTouchDistance >= DistanceEventTrigger)
                {
                    CameraMovementController.DistanceEventTriggered = true;
                    DisableLogging.Logger.Log(gameObject.name + " - OnCameraMovedAway");
                    if(OnCameraMovedAway != null){
                        OnCameraMovedAway();
                    }
                }
                
                
            }
            else
            {
                // With no touches the drag state, the touch sampler and the scroll input are all
                // cleared.
                DistanceEventTriggered = false;
                LastMousePosition = Vector3.zero;
                TouchInput.Reset();
                InputX = 0;
                InputY = 0;
            }

            // Zoom input is read after the drag tracking and is only nonzero with exactly two
            // touches.
            HandleZoomInput();
        }

        TouchInput.Sample();
		ApplyCameraVelocity ();
	}

    private bool CheckKeyboard()
    {
        var res = false;
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            InputX = 30.0f;
            res = true;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            InputX = -30.0f;
            res = true;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            InputY = -30.0f;
            res = true;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            InputY = 30.0f;
            res = true;
        }
        return res;
    }

    /// <summary>
    /// Pinching the fingers together gives a positive InputZ, which ApplyCameraVelocity adds to the
    /// orthographic size and so zooms out.
    /// </summary>
    private void HandleZoomInput()
    {
        if (Input.touchCount == 2)
        {
            var touchZero = Input.GetTouch(0);
            var touchOne = Input.GetTouch(1);

            //scale zoom speed based on device density
			var dpiFactor = Screen.dpi/410f;

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // For example, fingers 300 apart last frame and 250 now give 50 × 0.03 × (410 dpi /
            // 410) = 1.5; a Screen.dpi of 0 makes zoom input 0.
            InputZ = deltaMagnitudeDiff*OrthoZoomSpeed*dpiFactor;
        }
        else
        {
            InputZ = 0f;
        }
    }

    //Apply free scrolling
    private void ApplyCameraVelocity()
    {    
        //Mouse & Touch
		Vector3 cameraTargetPosition;
        // Zoom and velocity are only applied outside follow mode; in follow mode the camera just
        // eases toward the followed transform.
        Touch currentTouch;
        
        //Cancel follow mode on touch movement
        if (Input.touchCount>0)
        {
            currentTouch = Input.GetTouch(0);
            // Any dragging touch cancels follow mode so the player can take control.
            if (currentTouch.phase == TouchPhase.Moved)
            {                
                FollowTransform = null;
            }
        }
        
        //If it's in follow mode, target last set transform.position.
        if (FollowTransform != null)
        {
            // Keeps the camera's own z so only the x/y position follows the target.
            cameraTargetPosition = new Vector3(FollowTransform.position.x,FollowTransform.position.y, transform.position.z);
        }
        else
        {
            // Over UI, or with no drag input, the velocity decays toward zero at InertiaPower ×
            // deltaTime per frame; this decay is what gives the camera its inertia.
            if (UICamera.hoveredObject != UICamera.fallThrough)
            {
                InputVelocity = Vector3.Lerp(InputVelocity, Vector3.zero, InertiaPower * Time.deltaTime);
            }
            else if(Input.touchCount>0 && TouchInput.ActiveTouch)
            {
                // While a touch is active the velocity is replaced by the sampler's total
                // movement, which overrides any SoftPush added earlier.
                InputVelocity = TouchInput.DistanceTotalMoved;
            }
            else if(LastMousePosition != Vector3.zero || KeyboardScroll)
            {
                InputVelocity = TouchInput.DistanceTotalMoved;    
            }
            else
            {
                InputVelocity = Vector3.Lerp(InputVelocity, Vector3.zero, InertiaPower * Time.deltaTime);
            }
            
            // The velocity is an offset per frame that is added to the current position to give
            // the target, which the position then eases toward.
            cameraTargetPosition = transform.position + InputVelocity;
            
            // Moves the size a fraction 10 × deltaTime of the way toward size + InputZ ×
            // OrthoZoomSpeed, so zoom speed scales twice by OrthoZoomSpeed; the next line clamps
            // the result into [OrthoSizeMin, OrthoSizeMax].
            AttachedCamera.orthographicSize = Mathf.Lerp(AttachedCamera.orthographicSize, AttachedCamera.orthographicSize + InputZ * OrthoZoomSpeed, 10 * Time.deltaTime);
            AttachedCamera.orthographicSize = Mathf.Max(Mathf.Min(AttachedCamera.orthographicSize, OrthoSizeMax), OrthoSizeMin);


        }

        // Orthographic size is the half-height of the view, and multiplying it by the aspect gives
        // the half-width.
        var orthoSizeMirror = AttachedCamera.orthographicSize;
        var orthoSizeMirrorWidth = orthoSizeMirror*AttachedCamera.aspect;

        //needs to adjust for size
        transform.position = Vector3.Lerp(transform.position, cameraTargetPosition, LerpSpeed * Time.deltaTime);
        if (IsBaseCamera)
        {
            // The bounds are shrunk by the half-extents so the view edges, not just the centre,
            // stay inside them, e.g. Min (0,0), Max (100,60), size 10 and aspect 1.5 limit the
            // centre to x 15..85 and y 10..50.
            var v2 = MaxPosition-(new Vector3(orthoSizeMirrorWidth,orthoSizeMirror));
            var v1 = MinPosition+(new Vector3(orthoSizeMirrorWidth,orthoSizeMirror));
            // The clamp works per component, so z is also held between MinPosition.z and
            // MaxPosition.z; if the bounds are narrower than the view, the lower bound v1 wins.
            transform.position = Vector3.Max(v1,Vector3.Min(v2,transform.position));
        }
        else
        {
            transform.position = ClampWorldCamera(orthoSizeMirrorWidth, orthoSizeMirror);
        }

    }

    /// <summary>
    /// Clamps against every rectangle in WorldMapRef.WorldMaps and keeps the clamped point nearest
    /// the current position, using -1 as a marker for no candidate yet.
    /// </summary>
    Vector3 ClampWorldCamera(float w, float h)
    {
        var center = new Vector3(0,0);
        
        var v3 = transform.position;
        var v2 = v3;
        Vector3 temp;
        var v3sqrmagnitude = -1f;

        // The implicit bool test also catches a WorldMap that Unity has destroyed, so a fresh one
        // is searched for.
        if(WorldMapRef == null || !WorldMapRef) {
            WorldMapRef = FindObjectOfType<WorldMap>();
        }

        if(WorldMapRef)
        {

        foreach(var mapRect in WorldMapRef.WorldMaps)
        {
            temp = mapRect.Clamp(v3, center);
            var temp2 = (temp - v3).sqrMagnitude;

            // Comparing squared distances avoids square roots while picking the same nearest
            // candidate.
            if(v3sqrmagnitude == -1f || temp2 < v3sqrmagnitude)
            {
                v3sqrmagnitude = temp2;
                v2 = temp;
            }
        }
        }
        
        // With no WorldMap or an empty list the position is returned unchanged, and z is always
        // kept from the input.
        return new Vector3(v2.x,v2.y,v3.z);
    }

    /// <summary>
    /// Runs after every Update, so a PreventSelection set during a frame lasts only until that
    /// frame ends.
    /// </summary>
    void LateUpdate()
    {
        if (CameraMovementController.PreventSelection) {
            CameraMovementController.PreventSelection = false;
        }
    }

    /// <summary>
    /// Zeroing the velocity stops leftover drift from carrying on once follow mode is cancelled.
    /// </summary>
    public void SetFollow(Transform transform)
    {
        InputVelocity = Vector3.zero;
        FollowTransform = transform;
    }

    /// <summary>
    /// The push is added to the velocity and then fades through the inertia decay, unless an active
    /// touch overwrites it.
    /// </summary>
    public void SoftPush(Vector3 pushDirection) {
        InputVelocity += pushDirection;
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube (MinPosition, new Vector3 (2.0f, 2.0f, 2.0f));
        Gizmos.DrawCube (MaxPosition, new Vector3 (2.0f, 2.0f, 2.0f));
        

        var orthoSizeMirror = AttachedCamera.orthographicSize;
        var orthoSizeMirrorWidth = orthoSizeMirror*AttachedCamera.aspect;
        var centerOfBounds = ((MinPosition+MaxPosition)/2.0f);
        centerOfBounds.z = 0;
        var sizeOfBounds = MaxPosition-MinPosition;
        // The red box shows the region the base camera's centre may occupy at the current zoom,
        // matching the shrinking done in ApplyCameraVelocity.
        sizeOfBounds -= new Vector3(orthoSizeMirrorWidth*2f,orthoSizeMirror*2f,0);
        sizeOfBounds.z = 1;


        Gizmos.color = Color.red;

        Gizmos.DrawWireCube (centerOfBounds, sizeOfBounds);
    }
    #endregion

    
}

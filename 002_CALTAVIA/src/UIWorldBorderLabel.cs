/*
 * Each LateUpdate averages the positions of the active targets and tracks their span along one
 * axis: y for a horizontal border, x otherwise. Along that axis, the point follows the game camera
 * clamped inside the span, inset by half the label's width in world units. The point is projected
 * through the game camera's viewport into UI space and written to the local position. Init sets
 * the orientation and the two worlds, SetCurrentWorldId picks which name to show, and AddTarget
 * and RemoveTarget edit the target list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places a label at the border between two worlds, centered on its active targets, and hides it while it is outside of view.
/// </summary>
public class UIWorldBorderLabel : MonoBehaviour
{
		public UILabel Label;
		public List<Transform> Targets;
		public Camera gameCamera;
		public Camera uiCamera;
		public bool disableIfInvisible = true;

		private Transform mTrans;
		private bool Horizontal;
	
		int WorldId;
	
		int WorldId1;
		int WorldId2;
		string WorldName1;
		string WorldName2;
	

		/// <summary>
		/// Starts at -1, which matches neither 0 nor 1, so the first frame always applies the
		/// alpha.
		/// </summary>
		private int mIsVisible = -1;

		void Awake()
		{
				// Creating the list in Awake replaces any list assigned in the inspector.
				Targets = new List<Transform>();
				mTrans = transform;
		}

		void Start()
		{
				gameCamera = CameraMovementController.WorldCamera.AttachedCamera;
				uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}

		private float GetAxisValue(Vector3 v)
		{
				// A horizontal border spreads its targets along y, so the span is measured on y.
				return Horizontal ? v.y : v.x;
		}

		void LateUpdate()
		{
				if (gameCamera == null || uiCamera == null)
						return;

				int count = 0;
				Vector3 avg = Vector3.zero;
				float min = 0;
				float max = 0;
		
				for (int i=0; i<Targets.Count; i++)
				{
						if (Targets[i].gameObject.activeInHierarchy)
						{
								avg += Targets[i].position;
								if (count == 0)
										min = max = GetAxisValue(Targets[i].position);
								else
								{
										min = Mathf.Min(min, GetAxisValue(Targets[i].position));
										max = Mathf.Max(max, GetAxisValue(Targets[i].position));
								}
								count++;
						}
				}
				if (count > 0)
						avg /= (float)count;

						// Half the label's width, as world units, is the margin kept at the ends
						// of the target span.
						float labelScreenWidth = ((Vector2)uiCamera.WorldToScreenPoint(Label.transform.TransformPoint(new Vector3(Label.width, 0f, 0f))) - (Vector2)uiCamera.WorldToScreenPoint(Label.transform.position)).magnitude;
						// Screen depth of the average point, used to convert the label's on-screen
						// width into world distance at that depth.
						float labelDepth = gameCamera.WorldToScreenPoint(avg).z;
						Vector3 WorldPaddingSize = Vector3.one * (gameCamera.ScreenToWorldPoint(new Vector3(labelScreenWidth, 0f, labelDepth)) - gameCamera.ScreenToWorldPoint(new Vector3(0f, 0f, labelDepth))).magnitude / 2;

						if (Horizontal)
						{
							// Example: with span 0..100, padding 10 and camera y 150, the label
							// sits at y 90.
							avg.y = Mathf.Clamp(gameCamera.transform.position.y, min + WorldPaddingSize.x, max - WorldPaddingSize.x);
						}
						else
						{
							avg.x = Mathf.Clamp(gameCamera.transform.position.x, min + WorldPaddingSize.x, max - WorldPaddingSize.x);
						}

			
						Vector3 pos = gameCamera.WorldToViewportPoint(avg);
						// An inactive game camera pushes the point far off-screen so it counts as
						// invisible.
						if (!gameCamera.gameObject.activeSelf)
								pos = new Vector3 (0.0f, -999999.0f, 0.0f);

						// Visible means strictly inside the 0..1 viewport rectangle and, for a
						// perspective camera, in front of it.
						int isVisible = ((!gameCamera.orthographic && pos.z <= 0f) || !(pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f)) ? 0 : 1;
						bool visible = (isVisible == 1);




						if (visible)
						{
								// The position is updated only while visible; otherwise the label
								// keeps its last placement.
								pos = uiCamera.ViewportToWorldPoint(pos);
								pos = mTrans.parent.InverseTransformPoint(pos);
								pos.z = 0f;
								mTrans.localPosition = pos;
						}


						// Alpha is written only when visibility changes, not every frame.
						if (mIsVisible != isVisible)
						{
								mIsVisible = isVisible;

								if (disableIfInvisible)
										Label.alpha = (isVisible == 1) ? 1f : 0f;
						}
		}
		
		public void Init(bool horizontal, int w, int w1, int w2, string n1, string n2)
		{
				Horizontal = horizontal;
		
				WorldId1 = w1;
				WorldId2 = w2;
		
				WorldName1 = n1;
				WorldName2 = n2;
		
				SetCurrentWorldId(w);
		}
	
		public void SetCurrentWorldId(int w)
		{
				// The label shows the world across the border. The side for the first world sits
				// at the origin and the other side is offset 100 units; horizontal borders rotate
				// the text ±90 degrees.
				if (w == WorldId1){
					Label.text = WorldName2;
					if (Horizontal)
					{
						Label.transform.localPosition = Vector3.zero;
						Label.transform.rotation = Quaternion.Euler(0,0,-90);
					}
					else
					{
						Label.transform.localPosition = Vector3.zero;
						Label.transform.rotation = Quaternion.identity;
					}
				}
				else if (w == WorldId2){
						Label.text = WorldName1;
						if (Horizontal)
						{
							Label.transform.localPosition = new Vector3(-100,0,0);
							Label.transform.rotation = Quaternion.Euler(0,0,90);
						}
						else
						{
							Label.transform.localPosition = new Vector3(0,100,0);
							Label.transform.rotation = Quaternion.identity;
						}
				}
				else { 
						// An id matching neither world blanks the text and leaves its placement
						// unchanged.
						Label.text = string.Empty;
				}
		
		}

		public int AddTarget(Transform t)
		{
				Targets.Add(t);
				// Returns the target count after the change.
				return Targets.Count;
		}
		
		public int RemoveTarget(Transform t)
		{
				Targets.Remove(t);
				return Targets.Count;
		}
}

/*
 * Moves a flag up and down each frame, placing it between MinY and MaxY by Value. It runs in the
 * editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldFlagIndicator : MonoBehaviour 
{
	[Range(0.0f, 1.0f)]
	public float Value;

    public float MinY;
    public float MaxY;

    public Transform FlagTransform;
    
    public Renderer MeshRenderer;
	
	// Update is called once per frame
	void Update () 
	{
        // Value 0 puts the flag at MinY, 1 puts it at MaxY, and 0.5 puts it halfway between. X and
        // Z are kept as they are.
        if(FlagTransform != null)
		    FlagTransform.localPosition = new Vector3(FlagTransform.localPosition.x, 
		                                            Mathf.Lerp(MinY, MaxY, Value), 
		                                            FlagTransform.localPosition.z);
	}
}

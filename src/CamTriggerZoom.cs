/*
 * Holds two camera-triggered zoom components, and both react only to colliders tagged MainCamera.
 * The first zooms the LevelCamera to a set value through its aspect-converting call. The second
 * returns the camera to its standard zoom. Each caches the camera in Start.
 */
using UnityEngine;

public class CamTriggerZoom : MonoBehaviour {

	/// <summary>
	/// Protected so that subclasses can call DoZoom at other times.
	/// </summary>
	protected LevelCamera controlledCam;
	// Use this for initialization
	protected virtual void Start () {

		controlledCam = FindObjectOfType<LevelCamera>();
	}

	public float setZoomTo = 5;
	public float setZoomTime = 1;
	private void OnTriggerEnter2D (Collider2D collider ) {

		if(collider.tag == "MainCamera")
		{
			DoZoom();
		}
	}

	protected void DoZoom()
	{
		controlledCam.SetZoomWithTimeWithConvertingDueToScreenAspect(setZoomTo, setZoomTime);
	}
	
}

public class CamTriggerZoom_release : MonoBehaviour
{
	// Use this for initialization
	private void Start () {

		controlledCamScript = FindObjectOfType<LevelCamera>();
	}

	public float setZoomTime = 1;
	private float setZoomTo;
	private void OnTriggerEnter2D (Collider2D collider ) {
		
		if(collider.tag != "MainCamera")
			return;

		// The standard zoom is read at trigger time, so later changes to camZoomStandard are
		// picked up.
		setZoomTo = controlledCamScript.camZoomStandard;

		controlledCamScript.SetZoomWithTime(setZoomTo, setZoomTime);
	}

	private LevelCamera controlledCamScript;
}

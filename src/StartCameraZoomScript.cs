/*
 * Runs the inherited zoom at level start after startDelayTime seconds. Without waitForStartClick,
 * the delay starts right after Start. With it, the delay starts when GameMenuBehavior raises
 * StartFlyCallback.
 */
using System.Collections;

public class StartCameraZoomScript : CamTriggerZoom {


	public bool waitForStartClick;
	public float startDelayTime = 1;
	protected override void Start() 
	{
		// base.Start caches the LevelCamera that DoZoom uses, so it has to run before any zoom.
		base.Start ();

		if(!waitForStartClick)
			StartCoroutine(WaitDelay());
	}

	private void OnEnable()
	{
		GameMenuBehavior.StartFlyCallback -= GameMenuBehaviorOnStartFlyCallback;
		GameMenuBehavior.StartFlyCallback += GameMenuBehaviorOnStartFlyCallback;
	}

	private void OnDisable()
	{
		GameMenuBehavior.StartFlyCallback -= GameMenuBehaviorOnStartFlyCallback;
	}

	private void GameMenuBehaviorOnStartFlyCallback()
	{
		StartCoroutine(WaitDelay());
	}

	private IEnumerator WaitDelay()
	{
		yield return new UnityEngine.WaitForSeconds(startDelayTime);
		DoZoom();
	}
}

/*
 * Starts ObjectMove tweens on a list of targets, either when a MainCamera-tagged collider enters
 * this trigger or when Move is called. Both paths run the same loop. With dontTweenIfMoving,
 * targets whose isMoving is true are skipped and logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectMoveTrigger : MonoBehaviour {

	public List<GameObject> targets;
	List<ObjectMove> targetsMoveControls; 
	public bool dontTweenIfMoving = true; 

	// Use this for initialization
	private void Start () {
		// Only components enabled at Start are collected; enabling one later does not add it.
		targetsMoveControls = new List<ObjectMove>(); 
		foreach(GameObject go in targets)
		{
			ObjectMove[] om = go.GetComponents<ObjectMove>();
			foreach(ObjectMove o in om)
			{
				if(o.enabled)
				targetsMoveControls.Add(o);
			}
		}
	}

	private void OnTriggerEnter2D (Collider2D collider ) {
		
		if(collider.transform.tag == "MainCamera")
		{
			// With no collected targets, logs the game time and does nothing.
			if(targetsMoveControls.Count == 0)
			{
				Debug.Log(Time.time + " - No target to trigger!");
				return;
			}
			foreach(ObjectMove o in targetsMoveControls)
			{
				if(dontTweenIfMoving)
				{
					if(!o.isMoving)
					o.GoMove();
					else
					Debug.Log(Time.time + " - Target is already moving");
				}
				else
				o.GoMove();
			}
		}
	}

	public void Move()
	{
		if(targetsMoveControls.Count == 0)
		{
			Debug.Log(Time.time + " - No target to trigger!");
			return;
		}
		foreach(ObjectMove o in targetsMoveControls)
		{
			if(dontTweenIfMoving)
			{
				if(!o.isMoving)
				o.GoMove();
				else
				Debug.Log(Time.time + " - Target is already moving");
			}
			else
			o.GoMove();
		}
	}
}

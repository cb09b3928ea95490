/*
 * Listens for the cage's dragon-seated event while enabled and, when the event names this object's
 * own DragonHillInfoUI, turns off its question object.
 */
using UnityEngine;

public class WariorSiluet : MonoBehaviour
{
	private DragonHillInfoUI _dragonInfo;

	private void OnEnable()
	{
		_dragonInfo = GetComponent<DragonHillInfoUI> ();
		DraggableCage.OnDragonSittedDownCallback += OnDragonSittedDownCallback;
	}

	private void OnDisable()
	{
		DraggableCage.OnDragonSittedDownCallback -= OnDragonSittedDownCallback;
	}

	private void OnDragonSittedDownCallback(DragonHillInfoUI dragonInfo)
	{
		if (_dragonInfo && dragonInfo.Equals(_dragonInfo))
		{
			_dragonInfo.ActivateQuestionObject(false);
		}
	}
}

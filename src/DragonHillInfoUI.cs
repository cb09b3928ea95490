/*
 * Hill slot for one cage type that shows either its dragon or a question mark; a missing object is
 * skipped.
 */
using UnityEngine;

public class DragonHillInfoUI : MonoBehaviour
{
    public CageType cageType;
    public GameObject dragonObject;
    public GameObject questionObject;

    public HintOnTopOfDragonsInMountain hintOfDragon;

    /// <summary>
    /// Dragon and question mark are always set to opposite states.
    /// </summary>
    public void ActivateDragonObject(bool isActivate)
    {
        ActivateObject(dragonObject, isActivate);
        ActivateObject(questionObject, !isActivate);
    }

    public void ActivateQuestionObject(bool isActivate)
    {
        ActivateObject(questionObject, isActivate);
    }

    private void ActivateObject(GameObject obj, bool isActivate)
    {
        if (obj)
        {
            obj.SetActive(isActivate);
        }
    }
}

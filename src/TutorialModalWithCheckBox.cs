/*
 * Modal that shows a checker object when done and calls the base ModalDone 0.6 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialModalWithCheckBox : TutorialModal
{
    public GameObject checker;

    public override void ModalDone()
    {
        checker.SetActive(true);

        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.6f);
        base.ModalDone();
    }
}

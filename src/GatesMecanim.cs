/*
 * When enabled after the gates tutorial is done, waits waitTime seconds and then starts the tip
 * modal. This happens only if this gate still lacks medals and a modal is set.
 */
using System.Collections;
using UnityEngine;

public class GatesMecanim : MonoBehaviour
{
    public GatesUI thisGates;
    public GetMedalsToOpenGatesModal gatesTipModal;

    public float waitTime = 4.5f;

    private void OnEnable()
    {
        if(IsTutorialWatched)
            ShowTipCountDown();
    }

    public bool IsTutorialWatched
    {
        // True only when the saved flag equals 1; a missing key reads as 0.
        get { return PlayerPrefs.GetInt("TutorForGatesInMapComplete", 0) == 1; }
    }

    private IEnumerator WaitAndShowTip()
    {
        yield return new WaitForSeconds(waitTime);
        TryToShowModal();
    }

    private void TryToShowModal()
    {
        // Checked again after the wait, since the modal reference may have become null in the
        // meantime.
        if (gatesTipModal)
        {
            gatesTipModal.StartModal();
        }
    }

    public void ShowTipCountDown()
    {
        if (!thisGates.IsAllMedalsCollected && gatesTipModal)
            StartCoroutine(WaitAndShowTip());
    }
}

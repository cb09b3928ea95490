/*
 * Shows a running prize total that grows by each UpdateNumber amount. On request it starts the fly
 * target's random-path mover, hides its background after the mover's delay, and deactivates itself
 * when the mover reaches its first step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StandingPrize : MonoBehaviour
{

    public Text numberText;
    private int _numberInt;

    public Transform flyTarget;
    public Image back;
    [HideInInspector] public ResourceRandomPathMoveUI randomMover;

    void Awake()
    {
        _numberInt = 0;
        UpdateNumber(0);
        randomMover = flyTarget.GetComponent<ResourceRandomPathMoveUI>();
        randomMover.OnFirstStepRiched += RandomMoverOnFirstStepRiched;

    }

    void OnDisable()
    {
        randomMover.OnFirstStepRiched -= RandomMoverOnFirstStepRiched;
    }

    public void UpdateNumber(int newNum)
    {
        // Adds rather than replaces, so amounts of 5 and then 10 show 15.
        _numberInt += newNum;
        numberText.text = _numberInt.ToString();
    }

    private void RandomMoverOnFirstStepRiched()
    {
        gameObject.SetActive(false);
    }

    public void StartMoveToLevelEndCounters()
    {
        randomMover.enabled = true;
        StartCoroutine(HideBack());
    }

    IEnumerator HideBack()
    {
        // The background disappears when the mover's delay ends.
        yield return new WaitForSeconds(randomMover.delayTime);
        back.enabled = false;
    }

    public int GetNumber()
    {
        return _numberInt;
    }
}

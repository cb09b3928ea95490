/*
 * Modal with a progress counter. It shows totalNumber on enable, shows each new count, and
 * completes once the count reaches the total. The shake reminder fires only after shakeCoolDown
 * seconds pass without an update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialModalWithCounter : TutorialModal
{
    public Text counterUi;
    public Text counterTotalUi;

    public int totalNumber;
    
    private float _timer = 0;

    protected override void OnEnable()
    {
        base.OnEnable();
        
        counterTotalUi.text = totalNumber.ToString();
    }

    /// <summary>
    /// Each update resets the idle timer, which delays the next shake. For example, with
    /// totalNumber 5, newNum 4 only updates the text, while newNum 5 calls ModalDone.
    /// </summary>
    public void UpateCounter(int newNum)
    {
        counterUi.text = newNum.ToString();

        if (newNum >= totalNumber)
            ModalDone();
        
        _timer = 0;
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.8f);
        base.ModalDone();
    }
    
    /// <summary>
    /// While isShakeRemainder is true it adds each frame's time and shakes whenever the total
    /// passes shakeCoolDown, then starts counting from 0 again.
    /// </summary>
    protected override IEnumerator ShakeReminder()
    {
        while (isShakeRemainder)
        {
            yield return null;

            _timer += Time.deltaTime;

            if (_timer > shakeCoolDown)
            {
                MakeShake();
                _timer = 0;
            }
        }
    }
    
}

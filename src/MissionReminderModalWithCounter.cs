/*
 * Counter reminder that shows the current and total numbers in two Text fields, each setter
 * refreshing its label. The current setter calls ModalDone when it equals the total. InitCounter
 * sets the total first so the comparison uses the right target; for example, a total of 5 with a
 * start of 5 completes immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MissionReminderModalWithCounter : MissionReminderModal 
{
    [SerializeField]
    private Text _counterUi;
    [SerializeField]
    private Text _counterTotalUi;

    private int _totalNumber;
    private int totalNumber
    {
        get { return _totalNumber; }
        set
        {
            _totalNumber = value;
            _counterTotalUi.text = _totalNumber.ToString();
        }
    }

    private int _curNumber;
    private int currentNumber
    {
        get { return _curNumber; }
        set
        {
            _curNumber = value;
            _counterUi.text = _curNumber.ToString();
            if (_curNumber == _totalNumber)
            {
                ModalDone();
            }
        }
    }

    protected void InitCounter(int totalCounter, int startCounter = 0) 
    {
        totalNumber = totalCounter;
        currentNumber = startCounter;
    }

    protected void CounterIncrementer()
    {
        currentNumber++;
    }

    /// <summary>
    /// Jumps the count to the total, which triggers ModalDone through the setter.
    /// </summary>
    public override void InstantlySuccessModal()
    {
        currentNumber = totalNumber;
    }
}

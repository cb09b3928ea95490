/*
 * Runs OnRate on pointer down, at most once per component, since the event is cleared after it is
 * invoked. Once rating is complete, it fires straight away. Otherwise it opens the rate prompt and
 * fires when the prompt reports a button. The exception is when key checking is on and no remind
 * choice was made: then it fires without prompting.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RateUsCallOnClick : MonoBehaviour, IPointerDownHandler
{
    public bool isCheckPlayerPrefsKey;
    public UnityEvent OnRate;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (PlayerPrefs.GetInt("RateUsComplete") == 1)
        {
            CallEvent();
        }
        else
        {
            if (isCheckPlayerPrefsKey && PlayerPrefs.GetInt("RemindToRateDone") != 1)
            {
                if (PlayerPrefs.GetInt("RemindToRateLater") != 1)
                {
                    CallEvent();
                    return;
                }
                else
                {
                    PlayerPrefs.SetInt("RemindToRateDone", 1);
                }
            }

            RateUsManager.Instance.RateUsWindowClickedButton -= CallEvent;
            RateUsManager.Instance.RateUsWindowClickedButton += CallEvent;
            RateUsManager.Instance.ShowRateUs();
        }
    }

    void CallEvent()
    {
        if (OnRate != null)
        {
            OnRate.Invoke();
            OnRate = null;
        }
    }
}

/*
 * Logs a level-finish event to Amplitude the first time the player enters this trigger, then
 * raises FinishLevelAnalyticsEventSent. The death counter listens to that event to send and reset
 * its count. The trigger's object is deactivated before sending, so each level sends this once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class AnalyticsOnPedestalLand : MonoBehaviour
{
    /// <summary>
    ///     Ивент на завершение уровня. Мы найдем его в <see cref="AnalyticsDeathCounterForLevel" />
    /// </summary>
    public static event Action FinishLevelAnalyticsEventSent;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        //сразу выключаем триггер, чтобы он не отправил несколько когда призонер взлетит вверх.
        gameObject.SetActive(false);
        SendEvent();
    }

    private void SendEvent()
    {
        Amplitude.Instance.logEvent("Finish" + AnalyticsKeysAndNames.GetSceneName(SceneManager.GetActiveScene()));
        // With no subscribers, only the Amplitude event is sent.
        if (FinishLevelAnalyticsEventSent != null)
        {
            FinishLevelAnalyticsEventSent();
        }
    }
}

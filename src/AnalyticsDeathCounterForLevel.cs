/*
 * Counts player deaths per scene in a static dictionary that every instance shares. The count is
 * logged to Amplitude at the level-finish event, at quit, or on the first frame an hour after the
 * app loses focus. Each send resets the active scene's count to zero, and the background send
 * clears all scenes. The event name is the count in parentheses, then the death prefix, the scene
 * name and a postfix. For example, three deaths in FirstTutorialLevel at finish give
 * "(3)death(tutor)finish".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Threading;


public class AnalyticsDeathCounterForLevel : MonoBehaviour
{
    /// <summary>
    ///     Ключ - имя сцены, значение - сколько раз герой умер на уровне. Обнуляется при отправке ивента
    ///     <see cref="SendEvent" />
    /// </summary>
    private static readonly Dictionary<string, int> _sceneNameToDeathsCount = new Dictionary<string, int>();

    private Timer _timer;

    private bool _isPaused;
    private bool _eventAlreadySentFromBackground;
    private volatile bool _isBackgroundEventDue;

    private void OnEnable()
    {
        // Removing the handlers before adding them keeps a single subscription even if OnEnable
        // runs twice without OnDisable in between.
        Character.OnCharacterDead -= OnCharacterDeath;
        Character.OnCharacterDead += OnCharacterDeath;
        AnalyticsOnPedestalLand.FinishLevelAnalyticsEventSent -= OnLevelEnd;
        AnalyticsOnPedestalLand.FinishLevelAnalyticsEventSent += OnLevelEnd;
    }

    private void OnDisable()
    {
        Character.OnCharacterDead -= OnCharacterDeath;
        AnalyticsOnPedestalLand.FinishLevelAnalyticsEventSent -= OnLevelEnd;
    }

    private void OnCharacterDeath()
    {
        UpdateCounter();
    }

    private void OnLevelEnd()
    {
        SendEvent(AnalyticsKeysAndNames.PostfixForDeathsInLevelCounterLevelFinish);
    }

    /// <summary>
    ///     Обновляет счетчик смертей для уровня.
    /// </summary>
    private void UpdateCounter()
    {
        var currentDeathsCount = 0;
        if (_sceneNameToDeathsCount.ContainsKey(SceneManager.GetActiveScene().name))
        {
            currentDeathsCount = _sceneNameToDeathsCount[SceneManager.GetActiveScene().name];
        }

        // A scene's first death goes from the default 0 to 1; later deaths add one to the stored
        // value.
        _sceneNameToDeathsCount[SceneManager.GetActiveScene().name] = ++currentDeathsCount;
    }

    private void SendEvent(string postfix)
    {
        // A scene with no deaths recorded still logs an event, with a count of 0.
        var deathsCount = 0;
        if (_sceneNameToDeathsCount.ContainsKey(SceneManager.GetActiveScene().name))
        {
            deathsCount = _sceneNameToDeathsCount[SceneManager.GetActiveScene().name];
            _sceneNameToDeathsCount[SceneManager.GetActiveScene().name] = 0;
        }

        Amplitude.Instance.logEvent("(" + deathsCount + ")" +
                                          AnalyticsKeysAndNames.PrefixForDeathsInLevelCounter +
                                          AnalyticsKeysAndNames.GetSceneName(SceneManager.GetActiveScene()) + postfix);
    }

    private void OnApplicationQuit()
    {
        // The quit event is skipped only when the app is unfocused and the one-hour background
        // event has already been sent.
        if (!_isPaused || !_eventAlreadySentFromBackground)
        {
            SendEvent(AnalyticsKeysAndNames.PostfixForDeathsInLevelCounterQuit);
        }

        if (_timer != null)
        {
            _timer.Dispose();
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus starts the one-hour timer, and regaining focus disposes it so that the
        // timer never fires.
        _isPaused = !hasFocus;

        //при сворачивании приложения запускаем таймер на час
        if (!hasFocus)
        {
            StartTimer();
        }
        else
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }
    }

    private void StartTimer()
    {
        _eventAlreadySentFromBackground = false;
        _timer = null;
        // The timer fires once, after 3,600,000 ms, which is one hour; its period is
        // Timeout.Infinite, so it does not repeat.
        _timer = new Timer(obj => //передалем анонимный делегат в отдельный метод, чтобы читалось намного проще
        {
            _isBackgroundEventDue = true; // the send itself runs on the main thread, in Update
            _timer.Dispose(); //диспозим текущий объект.
        }, null, 3600000, Timeout.Infinite);
    }

    private void Update()
    {
        if (_isBackgroundEventDue)
        {
            _isBackgroundEventDue = false;
            Callback();
        }
    }

    private void Callback()
    {
        _eventAlreadySentFromBackground = true;
        SendEvent(AnalyticsKeysAndNames.PostfixForDeathsInLevelCounterQuit);
        // This clears every scene's count, not only the active scene's.
        _sceneNameToDeathsCount.Clear();
    }
}

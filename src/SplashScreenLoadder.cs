/*
 * Splash scene: after one second it starts loading the next build-index scene and activates it
 * manualDelayTime seconds later, about 3.5 seconds in total by default.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenLoadder : MonoBehaviour
{
    AsyncOperation _asyncOperation;
    public float manualDelayTime = 2.5f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        _asyncOperation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
        _asyncOperation.allowSceneActivation = false;
        StartCoroutine(ManualTimeWait());
    }

    IEnumerator ManualTimeWait()
    {
        yield return new WaitForSeconds(manualDelayTime);
        _asyncOperation.allowSceneActivation = true;
    }
}

/*
 * Animates newly earned keys flying into the gathered counter. IsKeyFlyNeeded takes the pending
 * keys from CollectedResourcesManager, lowers the counter by that amount and schedules MakeFly
 * after the appear clip. FlyFinished then restores the counter, runs the caller's callback and
 * updates the chest.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class KeysFlyingController : MonoBehaviour
{
    public RectTransform flyingBody, targetOfFly;
    public float flyDuration = 1f;
    public Text counterText;
    public AnimationClip appearAnimation;

    private int _keysToAdd = 0;
    private Action<int> _methodToUpdateCounter;
    private Action _callBackAfterFlyFinished;
    private Action _methodToUpdateChest;

    public bool IsKeyFlyNeeded(Action<int> updateUiMethod, Action callBack, Action updateChestMethod)
    {
        if (CollectedResourcesManager.Instance.keysToAdd > 0)
        {

            _callBackAfterFlyFinished = callBack;

            flyingBody.gameObject.SetActive(true);
            // keysToAdd is reset to 0 below, so the same keys fly only once.
            _keysToAdd = CollectedResourcesManager.Instance.keysToAdd;
            counterText.text = _keysToAdd.ToString();

            _methodToUpdateCounter = updateUiMethod;
            updateUiMethod(_keysToAdd);

            //if there's appear animation - start it first , then fly
            Invoke("MakeFly", appearAnimation.length);


            _methodToUpdateChest = updateChestMethod;
            CollectedResourcesManager.Instance.keysToAdd = 0;

            return true;
        }

        return false;
    }

    public void MakeFly()
    {
        counterText.gameObject.SetActive(false);
        flyingBody.DOMove(targetOfFly.position, flyDuration)
            .OnComplete(FlyFinished);

        // The DOTween move and the GoKit scale share flyDuration, and the body shrinks to a third
        // of its size. Only the move's completion triggers FlyFinished.
        flyingBody.scaleTo(flyDuration, flyingBody.localScale / 3f);
    }

    private void FlyFinished()
    {
        flyingBody.gameObject.SetActive(false);
        // Negating the amount adds the keys back, which undoes the decrease made before the
        // flight.
        _methodToUpdateCounter(-_keysToAdd);

        if(_callBackAfterFlyFinished != null)
        {
            // The portal-activation callback runs before the chest lock animation.
            _callBackAfterFlyFinished();
        }

        if(_methodToUpdateChest != null)
        {
            _methodToUpdateChest();
        }
    }

}

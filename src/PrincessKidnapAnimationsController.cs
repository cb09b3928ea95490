/*
 * Relays the kidnap animation: StartKidnap sets the "startKidnap" trigger, OnPointForScare raises
 * the static ScareAdsDragon event shared by every instance, and OnEndAnimation raises this
 * instance's AnimationFinished.
 */
using System;
using UnityEngine;

public class PrincessKidnapAnimationsController : MonoBehaviour {
    public Animator animator;
    public static event Action ScareAdsDragon;
    public event Action AnimationFinished;

    public void StartKidnap() {
        animator.SetTrigger("startKidnap");
    }

    //animation event call
    public void OnPointForScare() {
        if (ScareAdsDragon != null) {
            ScareAdsDragon();
        }
    }

    public void OnEndAnimation() {
        if (AnimationFinished != null) {
            AnimationFinished();
        }
    }
}

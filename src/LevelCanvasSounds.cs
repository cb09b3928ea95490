/*
 * Plays level-screen sound effects through a static Instance; each public method passes one clip
 * to PlaySound, which plays it at this object's position through the shared mixer group.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelCanvasSounds : MonoBehaviour
{
    public static LevelCanvasSounds Instance;

    public AudioAttributeClass modalSound;
    public AudioAttributeClass buttonSound;
    public AudioAttributeClass closeButtonSound;
    public AudioAttributeClass questionButtonSound;
    public AudioAttributeClass buyButtonSound;
    public AudioAttributeClass modalCloseSound;
    public AudioAttributeClass buyAnimationSound;
    public AudioAttributeClass medalAchivedSound;
    public AudioAttributeClass medalHitSound;
    public AudioAttributeClass happyLevelEndSound;
    public AudioAttributeClass sadLevelEndSound;
    public AudioAttributeClass boostersOnRopesDownSound;
    public AudioAttributeClass medalsFlyLevelEndSound;
    public AudioAttributeClass medalsBraksLevelEndSound;
    public AudioAttributeClass lootRollLevelEndSound;

    public MixerGroupAttributeClass audioGroupMixer;

    private void Awake()
    {
        // Any other instance that runs Awake later replaces this reference.
        Instance = GetComponent<LevelCanvasSounds>();
    }

    public void PlayModalSound()
    {
        PlaySound(modalSound);
    }

    public void PlayButtonSound()
    {
        PlaySound(buttonSound);
    }

    public void PlayCloseButtonSound()
    {
        PlaySound(closeButtonSound);
    }
    
    public void PlayQuestionButtonSound()
    {
        PlaySound(questionButtonSound);
    }

    public void PlayBuyButtonSound()
    {
        PlaySound(buyButtonSound);
    }
    
    public void PlayModalCloseSound()
    {
        PlaySound(modalCloseSound);
    }

    public void PlayBuyAnimationSound()
    {
        PlaySound(buyAnimationSound);
    }

    public void PlayMedalAchivedSound()
    {
        PlaySound(medalAchivedSound);
    }

    public void PlayMedalHitSound()
    {
        PlaySound(medalHitSound);
    }
    
    public void PlayHappyLevelEndSound()
    {
        PlaySound(happyLevelEndSound);
    }

    public void PlaySadLevelEndSound()
    {
        PlaySound(sadLevelEndSound);
    }
    
    public void PlayBoostersOnRopesDownSound()
    {
        PlaySound(boostersOnRopesDownSound);
    }

    public void PlayMedalsFlyLevelEndSound()
    {
        PlaySound(medalsFlyLevelEndSound);
    }

    public void PlayMedalsBraekLevelEndSound()
    {
        PlaySound(medalsBraksLevelEndSound);
    }
    
    public void PlayLootRollSoundLevlEnd()
    {
        PlaySound(lootRollLevelEndSound);
    }

    private void PlaySound(AudioAttributeClass sound)
    {
        // Every sound goes through the same audioGroupMixer group, so volume is controlled in one
        // place.
        TTPlayClipAtPoint.playClipAtPoint(sound.clip, transform.position, audioGroupMixer.mixerGroup, true, true);
    }

   
}

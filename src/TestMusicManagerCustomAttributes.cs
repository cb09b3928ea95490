/*
 * On Awake, resolves the clip, mixer group and mixer through the name-based attribute classes. It
 * then plays the clip on a newly added AudioSource routed to that group.
 */
using UnityEngine;

public class TestMusicManagerCustomAttributes: MonoBehaviour
{
    public AudioAttributeClass AudioClip;

    public MixerGroupAttributeClass MixerGroup;

    public MixerAttributeClass Mixer;

    void Awake()
    {
        var aclip = AudioClip.clip;
        var amg = MixerGroup.mixerGroup;
        var amix = Mixer.mixer;

        var pl = gameObject.AddComponent<AudioSource>();
        pl.outputAudioMixerGroup = amg;

        pl.clip = aclip;

        pl.Play();
    }
}

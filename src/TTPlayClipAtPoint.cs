/*
 * Plays a clip once on a temporary AudioSource at a position and destroys the source when the clip
 * ends. The source is returned so that the caller can change it; a null clip gives a silent source.
 */
using UnityEngine;
using UnityEngine.Audio;

public static class TTPlayClipAtPoint
{
    public static AudioSource playClipAtPoint(AudioClip clip, Vector3 pos, AudioMixerGroup group, bool ignoreListenerPause = false, bool randomPitch = false)
    {
        GameObject tempAudio = new GameObject("TempAudio");
        tempAudio.transform.position = pos;
        AudioSource source = tempAudio.AddComponent<AudioSource>();
        source.clip = clip;
        source.outputAudioMixerGroup = group;
        source.ignoreListenerPause = ignoreListenerPause;
        if (randomPitch)
        {
            source.pitch = Random.Range(0.9f, 1.1f);
        }
        source.Play();
        Object.Destroy(tempAudio, clip != null ? clip.length / source.pitch : 0f);
        return source;
    }
}

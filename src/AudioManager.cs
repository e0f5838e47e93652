/*
 * Keeps one shared instance that owns an AudioSource for every entry in sounds, and plays, stops
 * or queries those sources by name. The first instance to wake sets instance and builds the
 * sources. Any later instance destroys its own object before building anything.
 */
using UnityEngine;
using System;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{

    public static AudioManager instance;
    public AudioMixerGroup mixerGroup;

    public Sound[] sounds;

    private void Awake()
    {
        Debug.Log("Audio manager works");
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Debug.Log("went into this");
            instance = this;
        }

        foreach (Sound s in sounds)
        {
            // Each sound gets its own AudioSource on this object, and all of them are routed to
            // mixerGroup.
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.isPlaying = false;
            s.source.outputAudioMixerGroup = mixerGroup;

            Debug.Log(s.name);
            // Only the entry named BackgroundMusic starts here; all others wait for Play.
            if(s.name == "BackgroundMusic")
            {
                Debug.Log("started background");
                s.source.Play();
            }
        }



    }

    public void Play(string sound)
    {
        // Array.Find returns the first entry with that name, so a duplicate name only ever reaches
        // the first entry. A missing name logs a warning and does nothing.
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }

        s.source.Play();
    }

    public void Stop(string sound)
    {
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }

        s.source.Stop();
    }

    public bool IsPlaying(string sound)
    {
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return false;
        }
        s.isPlaying = s.source.isPlaying;
        return s.source.isPlaying;
    }

    internal void StopAll()
    {
        foreach (Sound s in sounds)
        {
            s.source.Stop();
        }
    }
}

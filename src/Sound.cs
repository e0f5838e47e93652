using UnityEngine;
using UnityEngine.Audio;
using System;

/// <summary>
/// Serializable so a list of sounds can be edited in the inspector.
/// </summary>
[Serializable]
public class Sound
{
    #region 
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 0.75f;// base volume
    [Range(0f, 1f)] 
    public float volumeVariance = 0.1f;//for variance
    [Range(.1f, 3f)]
    public float pitch = 1f;//higher number->higher tone->vice versa; min .1f max 3f
    [Range(0f, 1f)] 
    public float pitchVariance = 0.1f;
    public bool loop;
    public AudioMixerGroup mixerGroup;
    [HideInInspector] 
    public AudioSource source;
    public bool isPlaying;
    #endregion
}

/*
 * Sets the virtual camera's Perlin noise amplitude to intensity for time seconds, then sets it
 * back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using CinemachineImpulseSource = Cinemachine.CinemachineImpulseSource;

public class ShakeCamera : MonoBehaviour
{
    [SerializeField] CinemachineVirtualCamera cam;
    
    /// <summary>
    /// A coroutine, so callers must run it with StartCoroutine. The camera needs a basic
    /// multi-channel Perlin component.
    /// </summary>
    public IEnumerator GenerateShake(float intensity, float time)
    {
        Debug.Log("started shaking");
        CinemachineBasicMultiChannelPerlin cbm = cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        cbm.m_AmplitudeGain = intensity;
        yield return new WaitForSeconds(time);
        cbm.m_AmplitudeGain = 0f;
    }
}

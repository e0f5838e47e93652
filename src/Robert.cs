using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Robert : MonoBehaviour
{
    [SerializeField] Animator animator;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void playRobert()
    {
        StartCoroutine(play());
    }
    /// <summary>
    /// Plays the robert animation once, then falls back to idle.
    /// </summary>
    IEnumerator play()
    {
        animator.Play("robert");
        // Waits one frame so the check sees the robert state, as Play takes effect next frame.
        yield return null;
        while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }
        animator.Play("idleRobert");
    }
}

/*
 * Returns to MainMenu when Return is pressed, or 4 s after the video reaches its end through
 * loopPointReached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class endManager : MonoBehaviour
{
    [SerializeField] VideoPlayer VP;
    void Start()
    {
        // Subscribed in Start, so the handler is in place before the video can reach its end.
        VP.loopPointReached += MoveScene;   
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    void MoveScene(VideoPlayer vp)
    {
        StartCoroutine(WaitAndMove());
    }

    IEnumerator WaitAndMove()
    {
        // Holds the last frame for 4 s before the menu loads.
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene("MainMenu");
    }
}

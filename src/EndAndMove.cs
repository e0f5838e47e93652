using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class EndAndMove : MonoBehaviour
{
    [SerializeField]
    VideoPlayer VP;
    // Start is called before the first frame update
    void Start()
    {
        // When the video reaches its end, the game scene loads.
        VP.loopPointReached += MoveScene;
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing Return skips the video and loads the same scene.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene("Game");
        }
    }

    void MoveScene(VideoPlayer vp)
    {
        SceneManager.LoadScene("Game");
    }
}

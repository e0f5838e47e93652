/*
 * Sets up the final arena when it wakes and keeps the player inside it. Awake derives a play box
 * from the background position and the camera's orthographic size. It then moves the player to the
 * spawn point, re-enables its hitbox, sets its health and points the camera at the background.
 * Update clamps the player to that box every frame.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;

public class FinalManager : MonoBehaviour
{

    public GameObject thisLevel;

    [SerializeField]
    Transform BGPosition;

    Transform playerTransform;

    [SerializeField]
    Transform spawnPos;

    [SerializeField]
    CinemachineVirtualCamera vCam;

    private float levelBoundMaxX;
    private float levelBoundMaxY;
    private float levelBoundMinX;
    private float levelBoundMinY;

    [SerializeField]
    Fade fader;

    MovementController movementController;
    OdinUIManager odinArtManager;
    [SerializeField]
    Animator odinAnimator;

    AudioManager audioManager;
    void Awake()
    {
        Debug.Log("start was called");

        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        movementController = playerTransform.GetComponent<MovementController>();

        BGPosition = GameObject.FindGameObjectWithTag("Background").transform;

        Debug.Log(BGPosition.position);
        Debug.Log(playerTransform.position);

        // Orthographic size is half the view height, and multiplying by 16/9 gives the half width.
        // For example, with size 9 and the background at 0, x runs from -15 to 10 and y from -1.5
        // to 5.
        levelBoundMaxX = BGPosition.position.x + ((vCam.m_Lens.OrthographicSize / 9 * 16) - 6);
        levelBoundMinX = BGPosition.position.x - ((vCam.m_Lens.OrthographicSize / 9 * 16) - 1);
        levelBoundMaxY = BGPosition.position.y + (vCam.m_Lens.OrthographicSize - 4);
        levelBoundMinY = BGPosition.position.y - (vCam.m_Lens.OrthographicSize - 7.5f);

        Debug.Log("x max: " + levelBoundMaxX);
        Debug.Log("x min: " + levelBoundMinX);
        Debug.Log("y max: " + levelBoundMaxY);
        Debug.Log("y min: " + levelBoundMinY);

        playerTransform.position = spawnPos.position;
        movementController.hitbox.enabled = true;
        vCam.m_Follow = BGPosition;
        Debug.Log(playerTransform.position);
        movementController.health = 2;
    }

    void Start()
    {
        
    }

    void Update()
    {
        // This is requested every frame, so odinAnimator stays in the OdinStagger state for as
        // long as this component runs.
        odinAnimator.Play("OdinStagger");


        playerTransform.position = new Vector2(Mathf.Clamp(playerTransform.position.x, levelBoundMinX, levelBoundMaxX), Mathf.Clamp(playerTransform.position.y, levelBoundMinY, levelBoundMaxY));

    }

    public void startEndGame()
    {
        Debug.Log("endGame");
        UnityEngine.SceneManagement.SceneManager.LoadScene("End");
    }

    



}

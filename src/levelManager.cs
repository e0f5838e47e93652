/*
 * Runs an ordinary room. As in the boss room, Awake places the player, resets player health to 2
 * and derives clamp bounds from the background and camera size. Update keeps the player inside
 * those bounds and counts the children of enemyHolder as the remaining enemies. Once none remain
 * and the player passes nextLevelPlacement, it replaces this room with nextLevel. It also fires a
 * random Odin attack with a UI fade-in whenever its countdown runs out, and on zero player health
 * it replaces itself with a fresh copy of thisLevel.
 */
using UnityEngine;
using System.Collections;
using Cinemachine;
using TMPro;
using Pathfinding;
using UnityEngine.Events;

public class levelManager : MonoBehaviour
{

     [SerializeField]
     private float enemyCount;
     private float enemyCountSave;
     /// <summary>
     /// Seconds until the next Odin attack. It counts down only while no OdinAttackSide object
     /// exists and the player is not dying, then resets to its Awake value.
     /// </summary>
     public float odinAttackFrequency;
     private float odinAttackFrequencySave;
     [SerializeField]
     private GameObject nextLevel;
     public GameObject thisLevel;
     [SerializeField]
     private Transform BGPosition;
     Transform playerTransform;
     [SerializeField]
     private Transform spawnPos;
     [SerializeField]
     private CinemachineVirtualCamera vCam;
     [SerializeField]
     private GameObject enemyHolder;
     float levelBoundMaxX;
     float levelBoundMaxY;
     float levelBoundMinX;
     float levelBoundMinY;
     [SerializeField]
     private Transform nextLevelPlacement;
     [SerializeField]
    private Fade fader;
    MovementController movementController;
    [SerializeField]
    private UnityEvent fadeEvent;
    [SerializeField]
    GameObject[] OdinAttacks;
    [SerializeField]
    private float AmountUnlockedOdinAttacks;
    OdinUIManager odinArtManager;

    void Awake()
    {
        Debug.Log("start was called");
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        movementController = playerTransform.GetComponent<MovementController>();
        BGPosition = GameObject.FindGameObjectWithTag("Background").transform;
        fader = FindObjectOfType<Fade>();
        UnityAction fadeListener = new UnityAction(fader.FadeEvent);
        fadeEvent.AddListener(fadeListener);
        Debug.Log(BGPosition.position);
        Debug.Log(playerTransform.position);
        levelBoundMaxX = BGPosition.position.x + vCam.m_Lens.OrthographicSize / 9 * 16 -1;
        levelBoundMinX = BGPosition.position.x - vCam.m_Lens.OrthographicSize / 9 * 16 + 1;
        levelBoundMaxY = BGPosition.position.y + vCam.m_Lens.OrthographicSize - 1;
        levelBoundMinY = BGPosition.position.y - vCam.m_Lens.OrthographicSize + 1;
        Debug.Log("x max: " + levelBoundMaxX);
        Debug.Log("x min: " + levelBoundMinX);
        Debug.Log("y max: " + levelBoundMaxY);
        Debug.Log("y min: " + levelBoundMinY);
        enemyCountSave = enemyCount;
        odinAttackFrequencySave = odinAttackFrequency;
        playerTransform.position = spawnPos.position;
        movementController.hitbox.enabled = true;
        vCam.m_Follow = BGPosition;
        Debug.Log(playerTransform.position);
        movementController.health = 2;
    }

    // Update is called once per frame
    void Update()
    {
        // enemyCount is refreshed at the end of Update, so this check sees the previous frame's
        // count.
        if (enemyCount <= 0 && playerTransform.position.x >= nextLevelPlacement.position.x)
        {
            StartCoroutine(createLevel(nextLevel));
            // The next room has placed the player; this room must not clamp it to its own bounds.
            return;
        }
        else if (movementController.health <= 0)
        {
            StartCoroutine(reLevel());
        }

        if (odinAttackFrequency <= 0)
        {
            // The random index runs from 0 to AmountUnlockedOdinAttacks - 1, since the int upper
            // bound is exclusive.
            int whatAttack = Random.Range(0,(int)AmountUnlockedOdinAttacks);
            odinArtManager.StartFadeIn();
            Instantiate(OdinAttacks[whatAttack]);
            odinAttackFrequency = odinAttackFrequencySave;
        }
        else if(!movementController.dying && GameObject.FindGameObjectWithTag("OdinAttackSide") == null)
        {
            odinAttackFrequency = odinAttackFrequency - Time.deltaTime;
        }
        playerTransform.position = new Vector2(
        Mathf.Clamp(playerTransform.position.x, levelBoundMinX, levelBoundMaxX),
        Mathf.Clamp(playerTransform.position.y, levelBoundMinY, levelBoundMaxY)
        );
        enemyCount = enemyHolder.transform.childCount;
    }

    IEnumerator createLevel(GameObject level)
    {
        Destroy(gameObject.transform.gameObject);
        GameObject newLevel = Instantiate(level);
        // The tag of nextLevel decides whether the new room is driven by finalLevelManager or
        // levelManager. That component receives its own prefab so it can restart itself.
        if(nextLevel.tag == "FinalLevel"){
        newLevel.GetComponent<finalLevelManager>().thisLevel = level;
        }
        else{
        newLevel.GetComponent<levelManager>().thisLevel = level;
        }
        yield break;
    }
    IEnumerator reLevel()
    {
        Destroy(gameObject.transform.gameObject);
        Instantiate(thisLevel).GetComponent<levelManager>().thisLevel = thisLevel;
        yield break;
    }
}

/*
 * Runs the boss room. Awake moves the player to the spawn point, resets player health to 2,
 * switches the music, and derives clamp bounds from the background position and camera size.
 * Update spawns randomly chosen attack prefabs on a short countdown that advances only while no
 * object tagged OdinAttackSide exists. After the set number of spawns it runs BringOdin, which
 * shows Odin and then, depending on odinHealth, either fades him out and stops the boss music or
 * restores the attack count for another round. The room ends by spawning the end prefab, or
 * restarts by replacing itself with a new copy of thisLevel.
 */
using UnityEngine;
using System.Collections;
using Cinemachine;
using TMPro;
using Pathfinding;
using UnityEngine.Events;

public class finalLevelManager : MonoBehaviour
{

    /// <summary>
    /// Countdown in seconds to the next attack spawn; halfASecondSave holds the reset value set in
    /// Awake.
    /// </summary>
    float halfASecond;
    float halfASecondSave;
    [SerializeField]
    float attacks;
    float attacksSave;
    public GameObject thisLevel;
    [SerializeField]
    private Transform BGPosition;
    Transform playerTransform;
    [SerializeField]
    private Transform spawnPos;
    [SerializeField]
    private CinemachineVirtualCamera vCam;
    float levelBoundMaxX;
    float levelBoundMaxY;
    float levelBoundMinX;
    float levelBoundMinY;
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
    /// <summary>
    /// Public and never changed in this class; BringOdin and Update read it to decide Odin's
    /// outcome and whether the level can end.
    /// </summary>
    public float odinHealth;
    [SerializeField]
    private Transform EndGamePlacement;
    [SerializeField]
    private GameObject odin;
    [SerializeField]
    private SpriteRenderer odinSprite;
    [SerializeField]
    private Animator odinAnimator;
    [SerializeField]
    private GameObject odinFinalAttack;
    [SerializeField]
    private GameObject end;
    /// <summary>
    /// True while BringOdin runs, and left true once Odin is beaten; Update spawns no attacks while
    /// it is set.
    /// </summary>
    bool odinComing;
    public AudioManager audioManager;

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
        // The bounds assume a 16:9 view around the background. With orthographic size 5 the half
        // width is 5 / 9 * 16 = 8.89, so x is clamped to background x plus or minus 7.89 and y to
        // background y plus or minus 4, keeping the player one unit inside each edge.
        levelBoundMaxX = BGPosition.position.x + vCam.m_Lens.OrthographicSize / 9 * 16 - 1;
        levelBoundMinX = BGPosition.position.x - vCam.m_Lens.OrthographicSize / 9 * 16 + 1;
        levelBoundMaxY = BGPosition.position.y + vCam.m_Lens.OrthographicSize - 1;
        levelBoundMinY = BGPosition.position.y - vCam.m_Lens.OrthographicSize + 1;
        Debug.Log("x max: " + levelBoundMaxX);
        Debug.Log("x min: " + levelBoundMinX);
        Debug.Log("y max: " + levelBoundMaxY);
        Debug.Log("y min: " + levelBoundMinY);
        halfASecond = .1f;
        halfASecondSave = halfASecond;
        playerTransform.position = spawnPos.position;
        movementController.hitbox.enabled = true;
        vCam.m_Follow = BGPosition;
        Debug.Log(playerTransform.position);
        // Each fresh instance of the room sets player health back to 2, including the copy made on
        // restart.
        movementController.health = 2;
        odinComing = false;
        attacksSave = attacks;
        audioManager = AudioManager.instance;
        audioManager.Stop("BackgroundMusic");
        audioManager.Play("Boss");
    }

    // Update is called once per frame
    void Update()
    {
        // Destroy is deferred, so after either branch the rest of this Update still runs.
        if (odinHealth <= 0 && playerTransform.position.x >= EndGamePlacement.position.x)
        {
            Destroy(gameObject.transform.gameObject);
            Instantiate(end);
        }
        else if (movementController.health <= 0)
        {
            StartCoroutine(reLevel());
        }

        if (odinComing)
        {
            return;
        }

        if (halfASecond <= 0)
        {
            // The int range leaves out its upper end, so indexes run 0 up to
            // AmountUnlockedOdinAttacks - 1; it must not exceed OdinAttacks.Length.
            int whatAttack = Random.Range(0, (int)AmountUnlockedOdinAttacks);
            Instantiate(OdinAttacks[whatAttack]);
            // With attacks set to 5 in the inspector, the fifth spawn brings it to 0 and the check
            // below starts BringOdin.
            attacks = attacks - 1;
            halfASecond = halfASecondSave;
        }
        else if (!movementController.dying)
        {
            if (GameObject.FindGameObjectWithTag("OdinAttackSide") == null)
            {
                // The clock pauses while a side attack is on screen, so the next attack comes 0.1
                // seconds after the last one is gone.
                halfASecond = halfASecond - Time.deltaTime;
            }
        }
        if (attacks == 0)
        {
            // BringOdin sets odinComing before its first yield, so later frames return early above
            // and it is not started twice.
            StartCoroutine(BringOdin());
        }

        playerTransform.position = new Vector2(
        Mathf.Clamp(playerTransform.position.x, levelBoundMinX, levelBoundMaxX),
        Mathf.Clamp(playerTransform.position.y, levelBoundMinY, levelBoundMaxY)
        );
    }

    IEnumerator BringOdin()
    {
        odinComing = true;
        // Odin appears only after every remaining side attack has cleared.
        while (GameObject.FindGameObjectWithTag("OdinAttackSide") != null)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1.5f);
        Instantiate(odinFinalAttack);
        yield return new WaitForSeconds(2);
        odin.SetActive(true);
        odinAnimator.Play("OdinStagger");
        yield return new WaitForSeconds(4);

        // odinHealth is read once, after the four second stagger, so it must have dropped to zero
        // by then for this branch to run.
        if (odinHealth <= 0)
        {
            odinAnimator.Play("OdinAttack");
            yield return null;
            while (odinAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                yield return null;
            }
            Color imageColor = odinSprite.color;
            while (odinSprite.color.a > 0)
            {
                // Alpha drops by the frame time on each frame, so a fully opaque sprite fades out
                // in about one second.
                float a = imageColor.a - Time.deltaTime;
                imageColor = new Color(imageColor.r,
                imageColor.g,
                imageColor.b,
                a);
                odinSprite.color = imageColor;
                yield return null;
            }
            // odinComing stays true from here, so no more attacks spawn and Update waits for the
            // player to reach EndGamePlacement.
            audioManager.Stop("Boss");
            yield break;
        }
        odinAnimator.Play("OdinAttack");
        yield return null;
        while (odinAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }
        Instantiate(odinFinalAttack);
        yield return new WaitForSeconds(2);
        odin.SetActive(false);
        // A survived round restores the attack count and lets Update spawn attacks again.
        attacks = attacksSave;
        odinComing = false;
    }
    IEnumerator reLevel()
    {
        Debug.Log("destroyed: " + thisLevel);
        Destroy(gameObject.transform.gameObject);
        // The new copy is handed the same prefab reference so it can restart itself the same way.
        Instantiate(thisLevel).GetComponent<finalLevelManager>().thisLevel = thisLevel;
        yield break;
    }
}

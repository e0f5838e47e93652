/*
 * Runs one cross-shaped laser attack and then removes itself. Awake finds the player and the art
 * UI and starts Attack. Attack drives two animators through charge, blast and end states but
 * checks the timing of the first one only. While charging, one beam follows the player's x and the
 * other follows the player's y. The hit boxes are on only during the blast, and at the end the art
 * UI fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackCrossController : MonoBehaviour
{
    [SerializeField]
    Animator animatorOne;

    [SerializeField]
    Animator animatorTwo;

    [SerializeField]
    BoxCollider2D AttackOne;

    [SerializeField]
    BoxCollider2D AttackTwo;

    [SerializeField]
    Transform attackOnePosition;

    [SerializeField]
    Transform attackTwoPosition;

    Transform playerPosition;
    OdinUIManager odinArtManager;
    AudioManager audioManager;

    private void Awake()
    {
        Debug.Log("created");
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        audioManager = AudioManager.instance;

        StartCoroutine(Attack());
    }

    

    IEnumerator Attack()
    {
        Debug.Log(playerPosition.name);
        audioManager.Play("CrossLaser");
        animatorOne.Play("OdinAttackChargePOne");
        animatorTwo.Play("OdinAttackChargePOne");
        // The first beam keeps its own y and takes the player's x, while the second keeps its own
        // x and takes the player's y, so the two beams cross on the player.
        attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);
        attackTwoPosition.position = new Vector2(attackTwoPosition.position.x, playerPosition.position.y);

        // Play takes effect on the animator's next update. Waiting one frame stops the loop below
        // from reading the previous state's time.
        yield return null;

        // Only animatorOne is polled, and the timing of animatorTwo is never checked.
        // normalizedTime passes 1 once the state has played through once.
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);
            attackTwoPosition.position = new Vector2(attackTwoPosition.position.x, playerPosition.position.y);
            yield return null;
        }
        animatorOne.Play("OdinAttackChargePTwo");
        animatorTwo.Play("OdinAttackChargePTwo");
        attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);
        attackTwoPosition.position = new Vector2(attackTwoPosition.position.x, playerPosition.position.y);

        yield return null;

        // A limit of 5 waits for about five passes through the second charge state, and the beams
        // keep tracking the player the whole time.
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);
            attackTwoPosition.position = new Vector2(attackTwoPosition.position.x, playerPosition.position.y);
            yield return null;
        }

        // Tracking has stopped here, so for 0.7 seconds the beams hold their last position before
        // they turn live.
        yield return new WaitForSeconds(.7f);

        AttackOne.enabled = true;
        AttackTwo.enabled = true;
        animatorOne.Play("OdinSideAttackBlast");
        animatorTwo.Play("OdinSideAttackBlast");

        yield return null;
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            yield return null;
        }
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        animatorOne.Play("OdinSideBlastEnd");
        animatorTwo.Play("OdinSideBlastEnd");

        yield return null;
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        odinArtManager.StartFadeOut();

        Destroy(transform.gameObject);

    }

    
}

/*
 * Runs one wide laser attack that locks onto the player's y, then removes itself. Attack charges
 * in two stages and moves the beam to the player's height each frame. It pauses 0.5 seconds and
 * turns the hit box on for the blast, then off for the end state. Finally it fades the art UI and
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackWideTwoController : MonoBehaviour
{
    [SerializeField]
    Animator animatorOne;

    [SerializeField]
    BoxCollider2D AttackOne;

    [SerializeField]
    Transform attackOnePosition;


    Transform playerPosition;
    AudioManager audioManager;
    OdinUIManager odinArtManager;

    private void Awake()
    {
        Debug.Log("created");
        AttackOne.enabled = false;
        playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        audioManager = AudioManager.instance;
        StartCoroutine(Attack());
    }

   

    IEnumerator Attack()
    {
        audioManager.Play("WideLaser");
        animatorOne.Play("OdinAttackChargePOne");
        // Only y follows the player, and the beam keeps its own x, so it moves only up and down.
        attackOnePosition.position = new Vector2(attackOnePosition.position.x, playerPosition.position.y);

        // Play is applied on the animator's next update. This wait keeps the loop from reading the
        // previous state's time.
        yield return null;

        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            attackOnePosition.position = new Vector2(attackOnePosition.position.x, playerPosition.position.y);
            yield return null;
        }
        animatorOne.Play("OdinAttackChargePTwo");
        attackOnePosition.position = new Vector2(attackOnePosition.position.x, playerPosition.position.y);

        yield return null;

        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            attackOnePosition.position = new Vector2(attackOnePosition.position.x, playerPosition.position.y);
            yield return null;
        }

        // The beam stays at the player's last height for 0.5 seconds before the hit box turns on.
        yield return new WaitForSeconds(.5f);

        AttackOne.enabled = true;
        animatorOne.Play("OdinSideAttackWideBlast");

        yield return null;
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            yield return null;
        }
        AttackOne.enabled = false;
        animatorOne.Play("OdinSideAttackWideBlastEnd");

        yield return null;
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        odinArtManager.StartFadeOut();

        Destroy(transform.gameObject);

    }
}

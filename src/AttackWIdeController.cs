/*
 * Runs one wide laser attack that locks onto the player's x, then removes itself. Attack charges
 * in two stages and moves the beam to the player's x each frame. It then holds still for 0.7
 * seconds and turns the hit box on for the blast. The hit box goes off again for the end state,
 * and the art UI fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackWIdeController : MonoBehaviour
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
        // Only x follows the player; the beam keeps its own y.
        attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);

        // Waiting a frame lets Play take effect before normalizedTime is read.
        yield return null;

        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);
            yield return null;
        }
        animatorOne.Play("OdinAttackChargePTwo");
        attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);

        yield return null;

        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            attackOnePosition.position = new Vector2(playerPosition.position.x, attackOnePosition.position.y);
            yield return null;
        }

        // Tracking stopped with the loop above, so during this pause the beam stays where the
        // player was last seen.
        yield return new WaitForSeconds(.7f);

        AttackOne.enabled = true;
        animatorOne.Play("OdinSideAttackWideBlast");

        yield return null;
        // The hit box stays on for about five passes of the blast state.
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

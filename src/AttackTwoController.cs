/*
 * Runs one six-beam side laser attack and then removes itself. Awake disables all six hit boxes,
 * finds the art UI and the audio manager, and starts Attack. Attack moves all six animators
 * through charge, blast and end states together, waiting on animatorOne's normalizedTime at each
 * stage. Hit boxes are live only between the blast and end states. Afterwards the art UI fades out
 * and the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackTwoController : MonoBehaviour
{
    [SerializeField]
    Animator animatorOne;

    [SerializeField]
    Animator animatorTwo;

    [SerializeField]
    Animator animatorThree;

    [SerializeField]
    Animator animatorFour;

    [SerializeField]
    Animator animatorFive;

    [SerializeField]
    Animator animatorSix;

    [SerializeField]
    BoxCollider2D AttackOne;

    [SerializeField]
    BoxCollider2D AttackTwo;

    [SerializeField]
    BoxCollider2D AttackThree;

    [SerializeField]
    BoxCollider2D AttackFour;

    [SerializeField]
    BoxCollider2D AttackFive;

    [SerializeField]
    BoxCollider2D AttackSix;

    OdinUIManager odinArtManager;
    AudioManager audioManager;

    private void Awake()
    {
        Debug.Log("created");
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        AttackThree.enabled = false;
        AttackFour.enabled = false;
        AttackFive.enabled = false;
        AttackSix.enabled = false;
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        audioManager = AudioManager.instance;
        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        
        Debug.Log("Started");
        audioManager.Play("OdinAttackSide");
        animatorOne.Play("OdinAttackSideCharge");
        animatorTwo.Play("OdinAttackSideCharge");
        animatorThree.Play("OdinAttackSideCharge");
        animatorFour.Play("OdinAttackSideCharge");
        animatorFive.Play("OdinAttackSideCharge");
        animatorSix.Play("OdinAttackSideCharge");

        // Play is applied on the animator's next update. Waiting one frame stops the loop below
        // from reading the previous state's time.
        yield return null;

        // Only animatorOne is polled, and the other five are not checked. Charging ends once its
        // normalizedTime passes 1, which is one full pass.
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        // All six hit boxes switch on in the same frame the blast state is requested.
        AttackOne.enabled = true;
        AttackTwo.enabled = true;
        AttackThree.enabled = true;
        AttackFour.enabled = true;
        AttackFive.enabled = true;
        AttackSix.enabled = true;
        animatorOne.Play("OdinSideAttackBlast");
        animatorTwo.Play("OdinSideAttackBlast");
        animatorThree.Play("OdinSideAttackBlast");
        animatorFour.Play("OdinSideAttackBlast");
        animatorFive.Play("OdinSideAttackBlast");
        animatorSix.Play("OdinSideAttackBlast");

        yield return null;
        // The blast stays live for about five passes of its state, until normalizedTime passes 5.
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            yield return null;
        }
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        AttackThree.enabled = false;
        AttackFour.enabled = false;
        AttackFive.enabled = false;
        AttackSix.enabled = false;
        animatorOne.Play("OdinSideBlastEnd");
        animatorTwo.Play("OdinSideBlastEnd");
        animatorThree.Play("OdinSideBlastEnd");
        animatorFour.Play("OdinSideBlastEnd");
        animatorFive.Play("OdinSideBlastEnd");
        animatorSix.Play("OdinSideBlastEnd");

        yield return null;
        // Waits one pass of the end state before the fade and the destroy.
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        odinArtManager.StartFadeOut();

        Destroy(transform.gameObject);

    }
}

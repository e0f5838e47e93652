/*
 * Runs a side laser attack on three animators, then fades the art UI and destroys itself. When
 * harder is set, a second wave on two more animators follows before the fade. Each wave goes
 * through charge, blast and end states. Hit boxes switch on with the blast and off with the end
 * state. Each stage waits on one animator's normalizedTime instead of a fixed delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackOneController : MonoBehaviour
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
    BoxCollider2D AttackOne;

    [SerializeField]
    BoxCollider2D AttackTwo;

    [SerializeField]
    BoxCollider2D AttackThree;

    [SerializeField]
    BoxCollider2D AttackFour;

    [SerializeField]
    BoxCollider2D AttackFive;

    /// <summary>
    /// When true, a second wave using animatorFour, animatorFive and their hit boxes follows the
    /// first. Those two hit boxes are disabled in Awake only when this is set.
    /// </summary>
    [SerializeField]
    bool harder = false;

    OdinUIManager odinArtManager;
    /// <summary>
    /// Awake overwrites this with AudioManager.instance, so a value set in the Inspector does not
    /// survive.
    /// </summary>
    public AudioManager audioManager;

    private void Awake()
    {
        Debug.Log("created");
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        AttackThree.enabled = false;

        if (harder)
        {
            AttackFour.enabled = false;
            AttackFive.enabled = false;
        }

        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();

        audioManager = AudioManager.instance;
        Debug.Log(audioManager);

        StartCoroutine(Attack());
    }

    

    IEnumerator Attack()
    {
        Debug.Log("Started");
        audioManager.Play("OdinAttackSide");
        animatorOne.Play("OdinAttackSideCharge");
        animatorTwo.Play("OdinAttackSideCharge");
        animatorThree.Play("OdinAttackSideCharge");

        // Play is applied on the animator's next update. This frame wait keeps the loop from
        // reading the old state's time.
        yield return null;

        // normalizedTime passes 1 once the charge state has played through once. Only animatorOne
        // is checked, even though three animators are charging.
        while(animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        AttackOne.enabled = true;
        AttackTwo.enabled = true;
        AttackThree.enabled = true;
        animatorOne.Play("OdinSideAttackBlast");
        animatorTwo.Play("OdinSideAttackBlast");
        animatorThree.Play("OdinSideAttackBlast");

        yield return null;
        // A limit of 5 keeps the blast and its live hit boxes up for about five passes of the
        // state.
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
        {
            yield return null;
        }
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        AttackThree.enabled = false;
        animatorOne.Play("OdinSideBlastEnd");
        animatorTwo.Play("OdinSideBlastEnd");
        animatorThree.Play("OdinSideBlastEnd");

        yield return null;
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        // In the second wave, the first three animators go back to a default state while animators
        // four and five charge. From here on, animatorFour sets the timing.
        if (harder == true)
        {
            audioManager.Play("OdinAttackSide");
            animatorOne.Play("DefaultOdinAttacks");
            animatorTwo.Play("DefaultOdinAttacks");
            animatorThree.Play("DefaultOdinAttacks");
            animatorFour.Play("OdinAttackSideCharge");
            animatorFive.Play("OdinAttackSideCharge");

            yield return null;

            while (animatorFour.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                yield return null;
            }

            AttackFour.enabled = true;
            AttackFive.enabled = true;
            animatorFour.Play("OdinSideAttackBlast");
            animatorFive.Play("OdinSideAttackBlast");

            yield return null;
            while (animatorFour.GetCurrentAnimatorStateInfo(0).normalizedTime <= 5)
            {
                yield return null;
            }
            AttackFour.enabled = false;
            AttackFive.enabled = false;
            animatorFour.Play("OdinSideBlastEnd");
            animatorFive.Play("OdinSideBlastEnd");

            yield return null;
            while (animatorFour.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                yield return null;
            }
        }

        odinArtManager.StartFadeOut();

        Destroy(transform.gameObject);

    }
}

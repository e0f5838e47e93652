/*
 * Runs one seven-point sky attack as soon as the object is created, then removes itself. Awake
 * hides all seven colliders and indicators, caches the Odin UI manager and the audio manager, and
 * starts Attack. Attack shows the indicators with a sound and waits 1.5 s. It then plays the
 * strike animation with live colliders until animatorOne passes five clip lengths, and turns the
 * colliders off for the end animation. After one clip length of that, it asks the UI manager to
 * fade out and destroys this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using UnityEngine;
using UnityEngine.UIElements;

public class SkyAttackControllerOne : MonoBehaviour
{
    [SerializeField] Animator animatorOne; 
    [SerializeField] Animator animatorTwo; 
    [SerializeField] Animator animatorThree; 
    [SerializeField] Animator animatorFour; 
    [SerializeField] Animator animatorFive;
    [SerializeField] Animator animatorSix; 
    [SerializeField] Animator animatorSeven; 
    [SerializeField] CircleCollider2D AttackOne;
    [SerializeField] CircleCollider2D AttackTwo;
    [SerializeField] CircleCollider2D AttackThree;
    [SerializeField] CircleCollider2D AttackFour;
    [SerializeField] CircleCollider2D AttackFive;
    [SerializeField] CircleCollider2D AttackSix;
    [SerializeField] CircleCollider2D AttackSeven;
    [SerializeField] SpriteRenderer indicatorOne;
    [SerializeField] SpriteRenderer indicatorTwo;
    [SerializeField] SpriteRenderer indicatorThree;
    [SerializeField] SpriteRenderer indicatorFour;
    [SerializeField] SpriteRenderer indicatorFive;
    [SerializeField] SpriteRenderer indicatorSix;
    [SerializeField] SpriteRenderer indicatorSeven;
    OdinUIManager odinArtManager;
    /// <summary>
    /// Any value set in the Inspector is overwritten in Awake by the shared instance.
    /// </summary>
    public AudioManager audioManager;
    private void Awake()
    {
        // Colliders stay off through the warning so nothing is hit before the strike animation
        // plays.
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        AttackThree.enabled = false;
        AttackFour.enabled = false;
        AttackFive.enabled = false;
        AttackSix.enabled = false;
        AttackSeven.enabled = false;
        indicatorOne.enabled = false;
        indicatorTwo.enabled = false; 
        indicatorThree.enabled = false; 
        indicatorFour.enabled = false; 
        indicatorFive.enabled = false; 
        indicatorSix.enabled = false; 
        indicatorSeven.enabled = false; 
        // Throws if no object is tagged "OdinArtUI", since FindGameObjectWithTag then returns
        // null.
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        audioManager = AudioManager.instance;
        Debug.Log(audioManager);
        // Starting here makes creating the object enough to trigger the attack.
        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        indicatorOne.enabled = true;
        indicatorTwo.enabled = true; 
        indicatorThree.enabled = true; 
        indicatorFour.enabled = true; 
        indicatorFive.enabled = true; 
        indicatorSix.enabled = true; 
        indicatorSeven.enabled = true; 
        audioManager.Play("OdinAttackSky");
        // This 1.5 s warning separates the indicators and sound from the first moment the
        // colliders can hit.
        yield return new WaitForSeconds(1.5f);
        animatorOne.Play("OdinSkyAttack"); 
        animatorTwo.Play("OdinSkyAttack");
        animatorThree.Play("OdinSkyAttack");
        animatorFour.Play("OdinSkyAttack");
        animatorFive.Play("OdinSkyAttack");
        animatorSix.Play("OdinSkyAttack"); 
        animatorSeven.Play("OdinSkyAttack"); 
        AttackOne.enabled = true;
        AttackTwo.enabled = true;
        AttackThree.enabled = true;
        AttackFour.enabled = true;
        AttackFive.enabled = true;
        AttackSix.enabled = true;
        AttackSeven.enabled = true;
        // Play applies on the next frame, so this wait keeps the check below from reading the
        // previous state.
        yield return null;
        //once animations end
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
        AttackSeven.enabled = false;
        // The end animation plays with the colliders already off.
        animatorOne.Play("OdinSkyAttackEnd");
        animatorTwo.Play("OdinSkyAttackEnd");
        animatorThree.Play("OdinSkyAttackEnd");
        animatorFour.Play("OdinSkyAttackEnd");
        animatorFive.Play("OdinSkyAttackEnd");
        animatorSix.Play("OdinSkyAttackEnd");
        animatorSeven.Play("OdinSkyAttackEnd");
        yield return null;
        //once animations end
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        // The fade runs on the UI manager's object, so destroying this object does not stop it.
        odinArtManager.StartFadeOut();
        Destroy(transform.gameObject);
    }
}

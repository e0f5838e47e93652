/*
 * Runs one timed sky attack as soon as the object exists, then removes itself. Awake hides every
 * hit collider and warning sprite, caches the Odin UI manager and the audio manager, and starts
 * Attack. Attack shows the warnings with a sound, waits 1.5 s, plays the strike animation and
 * enables the colliders, then disables them and plays the end animation. After that ends it asks
 * the UI manager to fade out and destroys this GameObject. All timing comes from animatorOne, and
 * the tenth to twelfth sets are only touched when final is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using UnityEngine;
using UnityEngine.UIElements;

public class OdinSkyAttackHarder : MonoBehaviour
{
    [SerializeField] Animator animatorOne; 
    [SerializeField] Animator animatorTwo; 
    [SerializeField] Animator animatorThree; 
    [SerializeField] Animator animatorFour; 
    [SerializeField] Animator animatorFive;
    [SerializeField] Animator animatorSix; 
    [SerializeField] Animator animatorSeven; 
    [SerializeField] Animator animatorEight; 
    [SerializeField] Animator animatorNine; 
    [SerializeField] Animator animatorTen;
    [SerializeField] Animator animatorEleven; 
    [SerializeField] Animator animatorTwelve; 
    [SerializeField] CircleCollider2D AttackOne;
    [SerializeField] CircleCollider2D AttackTwo;
    [SerializeField] CircleCollider2D AttackThree;
    [SerializeField] CircleCollider2D AttackFour;
    [SerializeField] CircleCollider2D AttackFive;
    [SerializeField] CircleCollider2D AttackSix;
    [SerializeField] CircleCollider2D AttackSeven;
    [SerializeField] CircleCollider2D AttackEight;
    [SerializeField] CircleCollider2D AttackNine;
    [SerializeField] CircleCollider2D AttackTen;
    [SerializeField] CircleCollider2D AttackEleven;
    [SerializeField] CircleCollider2D AttackTwelve;
    [SerializeField] SpriteRenderer indicatorOne;
    [SerializeField] SpriteRenderer indicatorTwo;
    [SerializeField] SpriteRenderer indicatorThree;
    [SerializeField] SpriteRenderer indicatorFour;
    [SerializeField] SpriteRenderer indicatorFive;
    [SerializeField] SpriteRenderer indicatorSix;
    [SerializeField] SpriteRenderer indicatorSeven;
    [SerializeField] SpriteRenderer indicatorEight;
    [SerializeField] SpriteRenderer indicatorNine;
    [SerializeField] SpriteRenderer indicatorTen;
    [SerializeField] SpriteRenderer indicatorEleven;
    [SerializeField] SpriteRenderer indicatorTwelve;
    /// <summary>
    /// When true, the tenth, eleventh and twelfth animator, collider and indicator sets join every
    /// step. When false those fields are never read, so they may stay unassigned.
    /// </summary>
    [SerializeField] bool final;
    /// <summary>
    /// Found by tag in Awake and used once, at the end of Attack, to fade the Odin art out.
    /// </summary>
    OdinUIManager odinArtManager;
    AudioManager audioManager;
    private void Awake()
    {
        // Colliders start off so nothing is hit during the 1.5 s warning; they are enabled only
        // once the strike animation plays.
        AttackOne.enabled = false;
        AttackTwo.enabled = false;
        AttackThree.enabled = false;
        AttackFour.enabled = false;
        AttackFive.enabled = false;
        AttackSix.enabled = false;
        AttackSeven.enabled = false;
        AttackEight.enabled = false;
        AttackNine.enabled = false;
        indicatorOne.enabled = false;
        indicatorTwo.enabled = false; 
        indicatorThree.enabled = false; 
        indicatorFour.enabled = false; 
        indicatorFive.enabled = false; 
        indicatorSix.enabled = false; 
        indicatorSeven.enabled = false; 
        indicatorEight.enabled = false; 
        indicatorNine.enabled = false;
        if (final)
        {
            AttackTen.enabled = false;
            AttackEleven.enabled = false;
            AttackTwelve.enabled = false;
            indicatorTen.enabled = false;
            indicatorEleven.enabled = false;
            indicatorTwelve.enabled = false;
        }
        // FindGameObjectWithTag returns null when no object carries the tag, so a scene without an
        // "OdinArtUI" object throws here and the attack never starts.
        odinArtManager = GameObject.FindGameObjectWithTag("OdinArtUI").transform.GetComponent<OdinUIManager>();
        // Cached once, so the audio manager instance must already exist when this object is
        // created.
        audioManager = AudioManager.instance;
        // Starting from Awake means instantiating the prefab is enough to launch the attack; no
        // other script has to call in.
        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        // The indicators are never switched off again; they vanish when the GameObject is
        // destroyed at the end.
        indicatorOne.enabled = true;
        indicatorTwo.enabled = true; 
        indicatorThree.enabled = true; 
        indicatorFour.enabled = true; 
        indicatorFive.enabled = true; 
        indicatorSix.enabled = true; 
        indicatorSeven.enabled = true; 
        indicatorEight.enabled = true; 
        indicatorNine.enabled = true;
        if (final)
        {
            indicatorTen.enabled = true;
            indicatorEleven.enabled = true;
            indicatorTwelve.enabled = true;
        }
        audioManager.Play("OdinAttackSky");
        // This 1.5 s is the warning window between the indicators and sound and the moment the
        // colliders can hit.
        yield return new WaitForSeconds(1.5f);
        animatorOne.Play("OdinSkyAttack"); 
        animatorTwo.Play("OdinSkyAttack");
        animatorThree.Play("OdinSkyAttack");
        animatorFour.Play("OdinSkyAttack");
        animatorFive.Play("OdinSkyAttack");
        animatorSix.Play("OdinSkyAttack"); 
        animatorSeven.Play("OdinSkyAttack");
        animatorEight.Play("OdinSkyAttack"); 
        animatorNine.Play("OdinSkyAttack");
        if (final)
        {
            animatorTen.Play("OdinSkyAttack");
            animatorEleven.Play("OdinSkyAttack");
            animatorTwelve.Play("OdinSkyAttack");
        }
        // Colliders are enabled in the same frame the strike animations are requested, so damage
        // lines up with the visual.
        AttackOne.enabled = true;
        AttackTwo.enabled = true;
        AttackThree.enabled = true;
        AttackFour.enabled = true;
        AttackFive.enabled = true;
        AttackSix.enabled = true;
        AttackSeven.enabled = true;
        AttackEight.enabled = true;
        AttackNine.enabled = true;
        if (final)
        {
            AttackTen.enabled = true;
            AttackEleven.enabled = true;
            AttackTwelve.enabled = true;
        }
        // Play only takes effect on the next frame, so without this wait the check below would
        // read the previous state's time.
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
        AttackEight.enabled = false;
        AttackNine.enabled = false;
        if (final)
        {
            AttackTen.enabled = false;
            AttackEleven.enabled = false;
            AttackTwelve.enabled = false;
        }
        // The end animation starts only after the colliders are off, so the closing visuals cannot
        // hit.
        animatorOne.Play("OdinSkyAttackEnd");
        animatorTwo.Play("OdinSkyAttackEnd");
        animatorThree.Play("OdinSkyAttackEnd");
        animatorFour.Play("OdinSkyAttackEnd");
        animatorFive.Play("OdinSkyAttackEnd");
        animatorSix.Play("OdinSkyAttackEnd");
        animatorSeven.Play("OdinSkyAttackEnd");
        animatorEight.Play("OdinSkyAttackEnd");
        animatorNine.Play("OdinSkyAttackEnd");
        if (final)
        {
            animatorTen.Play("OdinSkyAttackEnd");
            animatorEleven.Play("OdinSkyAttackEnd");
            animatorTwelve.Play("OdinSkyAttackEnd");
        }
        yield return null;
        //once animations end
        while (animatorOne.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }

        // The fade coroutine runs on the UI manager's own object, so it keeps going after this
        // object is destroyed on the next line.
        odinArtManager.StartFadeOut();
        Destroy(transform.gameObject);
    }
}

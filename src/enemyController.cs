/*
 * Drives one melee enemy: it paths toward the object tagged Player through an AIDestinationSetter
 * and AIPath pair, faces and animates by position and path velocity, and swings in one of three
 * directions once it reaches the end of its path. Update hands control to the Attack coroutine by
 * setting attacking, and stays out of the way until Attack clears that flag after its cooldown.
 * StartHit is the entry point for taking damage: it cancels any running attack, resets the hit
 * boxes and direction flags, then runs Hit. Hit removes one point of health and, at zero, plays
 * the death clip and destroys the object.
 */
using UnityEngine;
using Pathfinding;
using System.Collections;

public class enemyController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer enemy;
    [SerializeField]
    private bool startDirectionRight;
    [SerializeField]
    private Pathfinding.AIPath path;
    [SerializeField]
    private AIDestinationSetter setter;
    [SerializeField]
    private Transform player;
    [SerializeField]
    private float searchRadius;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject direction;
    [SerializeField]
    private BoxCollider2D sideHitBox;
    [SerializeField]
    private BoxCollider2D upHitBox;
    [SerializeField]
    private BoxCollider2D downHitBox;
    [SerializeField]
    private BoxCollider2D hitbox;
    /// <summary>
    /// True from the moment an attack is chosen until Attack finishes its 0.4 second cooldown;
    /// Update does nothing while it is set.
    /// </summary>
    bool attacking;
    /// <summary>
    /// Update sets exactly one of these direction flags per attack. Attack checks them in the order
    /// down, side, up and clears the one it used.
    /// </summary>
    bool attackUp;
    bool attackDown;
    bool attackSide;
    [SerializeField]
    private float health;
    bool beingHit;
    Coroutine attackCoroutine;
    private AudioManager audioManager;

    void Start()
    {
        attacking = false;
        if (!startDirectionRight)
        {
            enemy.transform.localScale = new Vector3(-1, 1, 1);
        }
        // FindGameObjectWithTag returns null when nothing has the Player tag, so .transform would
        // throw here. Otherwise the found transform becomes the pathfinding target.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        setter.target = player;
        // The attack hit boxes start off and are switched on only during the active part of an
        // attack clip.
        sideHitBox.enabled = false;
        upHitBox.enabled = false;
        downHitBox.enabled = false;
        audioManager = AudioManager.instance;
    }

    void Update()
    {
        // While an attack or hit coroutine runs, it owns the animator and hit boxes, so movement
        // and targeting are frozen.
        if (attacking || beingHit)
        {
            return;
        }
        // Out of range, the path is disabled so the enemy stops moving; back in range, it is
        // enabled again.
        if (Vector2.Distance(transform.position, player.position) > searchRadius)
        {
            path.enabled = false;
            animator.Play("enemyIdle");
            return;
        }
        if (Vector2.Distance(transform.position, player.position) <= searchRadius)
        {
            path.enabled = true;
        }
        // The sign of localScale.x sets the facing toward the player; at equal x the previous
        // facing is kept.
        if (transform.position.x > player.position.x)
        {
            enemy.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (transform.position.x < player.position.x)
        {
            enemy.transform.localScale = new Vector3(1, 1, 1);
        }
        // Run plays only when both velocity components exceed 0.001 in size; movement along a
        // single axis, or none, shows idle.
        if (path.desiredVelocity.x > 0.001f || path.desiredVelocity.x < -0.001f)
        {
            if (path.desiredVelocity.y > 0.001f || path.desiredVelocity.y < -0.001f)
            {
                animator.Play("enemyRun");
            }
            else
            {
                animator.Play("enemyIdle");
            }
        }
        else
        {
            animator.Play("enemyIdle");
        }

        if (path.reachedEndOfPath)
        {
            // Worked example: an enemy at (3,5) with the player at (2,3) is within 1.5 on x and
            // more than 1 above, so it attacks down. At (3,3.5) it attacks to the side. At x 4 it
            // is 2 away on x and attacks to the side whatever the height.
            if (transform.position.x > player.position.x - 1.5 && transform.position.x < player.position.x + 1.5)
            {
                if (transform.position.y > player.position.y + 1)
                {
                    attackDown = true;
                }
                else if (transform.position.y < player.position.y - 1)
                {
                    attackUp = true;
                }
                else
                {
                    attackSide = true;
                }
            }
            else
            {
                attackSide = true;
            }
            // Set before starting the coroutine so the next Update returns early instead of
            // starting a second attack.
            attacking = true;
            attackCoroutine = StartCoroutine(Attack());
        }
    }

    IEnumerator Attack()
    {
        Debug.Log("started attacking");
        if (attackDown)
        {
            // The 0.7 second windup is a window in which StartHit can cancel the attack before any
            // sound plays or any hit box turns on.
            yield return new WaitForSeconds(.7f);
            if (beingHit)
            {
                yield break;
            }
            audioManager.Play("EnemySwordSwing");
            animator.Play("EnemyAttackDown");
            // One frame is skipped so the animator state info reports the newly played clip rather
            // than the previous one.
            yield return null;
            Debug.Log("started attacking down");

            // normalizedTime counts completed plays of the clip, so this loop runs until the clip
            // has played once. The hit box turns on after the first 20 percent and stays on to the
            // end.
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2)
                {
                    downHitBox.enabled = true;
                }
                yield return null;
            }
            Debug.Log("finished");
            downHitBox.enabled = false;
            attackDown = false;
        }

        else if (attackSide)
        {
            yield return new WaitForSeconds(.7f);
            if (beingHit)
            {
                yield break;
            }
            audioManager.Play("EnemySwordSwing");
            animator.Play("EnemyAttackSide");
            yield return null;
            Debug.Log("started attacking side");

            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2)
                {
                    sideHitBox.enabled = true;
                }
                yield return null;
            }
            Debug.Log("finished");
            sideHitBox.enabled = false;
            attackSide = false;
        }

        else if (attackUp)
        {
            yield return new WaitForSeconds(.7f);
            if (beingHit)
            {
                yield break;
            }
            audioManager.Play("EnemySwordSwing");
            animator.Play("EnemyAttackUp");
            yield return null;
            Debug.Log("started attacking up");

            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2)
                {
                    upHitBox.enabled = true;
                }
                yield return null;
            }
            Debug.Log("finished");
            upHitBox.enabled = false;
            attackUp = false;

        }
        // The 0.4 second recovery follows every branch; only after it may Update pick a new
        // attack.
        yield return new WaitForSeconds(.4f);
        attacking = false;
    }

    public IEnumerator Hit()
    {
        beingHit = true;
        attacking = false;
        // Each call removes exactly one point, so a health of 3 takes three hits.
        health--;
        audioManager.Play("LokiHitting");
        if (health <= 0)
        {
            Debug.Log("enemy should die");
            // On death the body collider, all three attack hit boxes and the path are disabled, so
            // the enemy neither deals nor takes hits while the death clip plays.
            hitbox.enabled = false;
            sideHitBox.enabled = false;
            upHitBox.enabled = false;
            downHitBox.enabled = false;
            path.enabled = false;
            direction.SetActive(false);
            animator.Play("enemyDeath");
            yield return null;

            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
            {
                Debug.Log(animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                yield return null;
            }
            Debug.Log("Enemy killed");
            // Destroy takes effect at the end of the frame, so the lines after it still run.
            Destroy(gameObject.transform.gameObject);
            beingHit = false;
            yield break;
        }
        if (health > 0)
        {
            beingHit = false;
            yield break;
        }
    }
    public void StartHit()
    {
        // Stopping all coroutines ends a running Attack before its own cleanup, which is why the
        // hit boxes and flags are reset here. It also stops an earlier Hit still in progress.
        StopAllCoroutines();
        sideHitBox.enabled = false;
        upHitBox.enabled = false;
        downHitBox.enabled = false;
        attackSide = false;
        attackUp = false;
        attackDown = false;
        StartCoroutine(Hit());
    }
}

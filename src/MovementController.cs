/*
 * Drives the player: it reads input, moves a Rigidbody2D, runs timed dash and dash-attack
 * coroutines that leave echo sprites behind, starts a fall when the feet cross an edge marker, and
 * turns trigger contacts into knockback, health loss and death. Update reads input and sets
 * per-direction idle, move, dash, dash-attack and fall flags; FixedUpdate applies walking
 * velocity; LateUpdate maps the flags to animator states. Coroutines own the velocity while
 * dashing, dashAttacking, falling or isHit is set, and those flags make Update and FixedUpdate
 * return early or skip movement. Other components read health and dying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class MovementController : MonoBehaviour
{
    /// <summary>
    /// Set by RemoveHealth while health is still 1 and cleared when health reaches 0, so readers
    /// can tell a dying player from a merely wounded one.
    /// </summary>
    public bool dying {get; set;}
    /// <summary>
    /// Starts at 2 in Awake; each hit takes one point through RemoveHealth, and a finished fall
    /// sets it straight to 0. Update and FixedUpdate stop doing anything at 0.
    /// </summary>
    public int health {get; set;}
    private Rigidbody2D rb;
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private float dashSpeed;
    [SerializeField]
    private float dashAttackSpeed;
    [SerializeField]
    private float fallSpeed;
    /// <summary>
    /// Scale for diagonal movement and dashes, set to 0.7 in Awake, so a diagonal with both axes at
    /// 1 has length about 0.99 instead of 1.41.
    /// </summary>
    private float diagMove;
    private float xAxis;
    private float yAxis;
    private bool dashInput;
    private bool dashAttackInput;
    private bool dashing;
    private bool dashAttacking;
    private bool falling;
    
    /// <summary>
    /// Direction flags: SetStates, the dash coroutines, Fall and KnockBack set them, and
    /// SetAnimations reads them in priority order to pick an animator state.
    /// </summary>
    private bool idleSide;
    private bool idleUp;
    private bool idleDown;
    private bool moveUp;
    private bool moveDown;
    private bool moveSide;
    private bool dashUp;
    private bool dashDown;
    private bool dashSide;
    private bool dashAttackUp;
    private bool dashAttackDown;
    private bool dashAttackSide;
    private bool fallSide;
    private bool fallUp;
    private bool fallDown;
    /// <summary>
    /// Direction of the running dash attack as axis values, e.g. (1, -1) for down-right;
    /// OnTriggerEnter2D compares it with an enemy's side code.
    /// </summary>
    private Vector2 dashAttackDirection;

    private SpriteRenderer playerSprite;
    public BoxCollider2D hitbox;
    [SerializeField]
    private Sprite idleSpriteSide;
    [SerializeField]
    private Sprite idleSpriteUp;
    [SerializeField]
    private Sprite idleSpriteDown;
    [SerializeField]
    private Sprite dashSpriteSide;
    [SerializeField]
    private Sprite dashSpriteUp;
    [SerializeField]
    private Sprite dashSpriteDown;
    private Animator animator;

    [SerializeField]
    private GameObject sideEcho;
    [SerializeField]
    private GameObject upEcho;
    [SerializeField]
    private GameObject downEcho;
    [SerializeField]
    private GameObject sideAttackEcho;
    [SerializeField]
    private GameObject upAttackEcho;
    [SerializeField]
    private GameObject downAttackEcho;
    [SerializeField]
    private GameObject ghost;
    /// <summary>
    /// spwnTimer and spwnTimerAttack count down between echo spawns; the Save fields hold the 0.05
    /// s value they are reset to.
    /// </summary>
    private float spwnTimer;
    private float spwnTimerSave;
    private float spwnTimerAttack;
    private float spwnTimerAttackSave;
    [SerializeField]
    private CinemachineBrain brain;
    [SerializeField]
    private Transform frontEdge;
    [SerializeField]
    private Transform backEdge;
    [SerializeField]
    private Transform feet;

    private Vector3 respawnPos;
    private bool isHit;
    [SerializeField]
    private float knockbackX;
    [SerializeField]
    private float knockbackY;
    [SerializeField]
    private Fade fader;
    [SerializeField]
    private float dashAttackCooldown;
    private float dashAttackCooldownSave;

    private AudioManager audioManager;

    #region awake/startup
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        playerSprite = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        hitbox = GetComponent<BoxCollider2D>();
        diagMove = 0.7f;
        idleSide = true;
        idleUp = false;
        idleDown = false;
        
        moveUp = false;
        moveDown = false;
        moveSide = false;
        
        dashDown = false;
        dashUp = false;
        dashSide = false;
        
        falling = false;
        isHit = false;
        
        playerSprite.sprite = idleSpriteSide;
        
        spwnTimer = 0.05f;
        spwnTimerAttack = 0.05f;
        spwnTimerSave = 0.05f;
        spwnTimerAttackSave = 0.05f;
        // The inspector cooldown is kept in the Save field and the live counter starts at 0, so
        // the first dash attack is available at once.
        dashAttackCooldownSave = dashAttackCooldown;
        dashAttackCooldown = 0;
        health = 2;
    }

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
        // While falling, hit, dead or dying, input is ignored and whichever coroutine is running
        // moves the body instead.
        if(falling == true || isHit || health == 0 || dying)
            return;
        GetInputs();
        Spwn();

        // Facing is locked during a dash so that mid-dash input cannot flip the sprite; the dash
        // coroutines call Flip once when they start.
        if(!dashing && !dashAttacking)
        {
            Flip();
        }

        SetStates();
        // CheckEdge runs after SetStates, so Fall sees this frame's direction flags when it picks
        // the fall direction.
        CheckEdge();
    }

    private void FixedUpdate() 
    {
        if(falling == true || isHit || health == 0 || dying)
            return;

        // Dashes move the body by impulse; skipping Movement keeps walking velocity from
        // overwriting that impulse until the dash ends.
        if(dashing || dashAttacking)
            return;

      
        Movement();  //if the player is falling, doesnt move
    }

    private void LateUpdate() 
    {
        // Keeps SetAnimations from overriding the hit animation that KnockBack plays and the death
        // animation that RemoveHealth starts.
        if(dying || isHit)
            return;
            
        SetAnimations();
    }

    /// <summary>
    /// Feet below frontEdge or above backEdge start a fall. Setting falling before starting Fall
    /// makes Update return next frame, so a second Fall is not started.
    /// </summary>
    private void CheckEdge()
    {
        //if the player has gone over frontEdge
        if(feet.position.y < frontEdge.position.y)
        {
            falling = true;
            StartCoroutine(Fall());
        }
        else if(feet.position.y > backEdge.position.y)
        {
            falling = true;
            // A fall off the back edge is drawn on the PlayerBack sorting layer; Fall restores
            // PlayerFront when it ends.
            playerSprite.sortingLayerName = "PlayerBack";
            StartCoroutine(Fall());
        }
    }

    /// <summary>
    /// While a dash or dash attack runs, spawns an echo of the player at each interval of
    /// spwnTimerSave (0.05 s). It copies the player's scale so the echo faces the same way, and
    /// destroys each echo after 4 s.
    /// </summary>
    void Spwn()
    {
        if(dashing == true)
        {
            // The countdown uses frame time: at 60 fps it takes about three frames to reach 0, and
            // the spawn happens on the next frame, so an echo appears roughly every four frames,
            // the first one a few frames into the dash.
            if(spwnTimer <= 0)
            {
                if(dashSide)
                {
                    GameObject clone =  Instantiate(sideEcho, this.transform.position, Quaternion.identity);
                    clone.GetComponent<SpriteRenderer>().transform.localScale = playerSprite.transform.localScale;
                    Destroy(clone, 4);
                }
    
                else if(dashUp)
                {
                    GameObject clone = Instantiate(upEcho, this.transform.position, Quaternion.identity);
                    clone.GetComponent<SpriteRenderer>().transform.localScale = playerSprite.transform.localScale;
                    Destroy(clone, 4);
                }
    
                else if(dashDown)
                {
                    GameObject clone = Instantiate(downEcho, this.transform.position, Quaternion.identity);
                    clone.GetComponent<SpriteRenderer>().transform.localScale = playerSprite.transform.localScale;
                    Destroy(clone, 4);
                }
              
                spwnTimer = spwnTimerSave;
            }
            else
            {
                spwnTimer -= Time.deltaTime;
            }
        }

        else if(dashAttacking == true)
        {
            if(spwnTimerAttack <= 0)
            {
                if(dashAttackSide)
                {
                    GameObject clone =  Instantiate(sideAttackEcho, this.transform.position, Quaternion.identity);
                    clone.GetComponent<SpriteRenderer>().transform.localScale = playerSprite.transform.localScale;
                    Destroy(clone, 4); 
                }
    
                else if(dashAttackUp)
                {
                    GameObject clone = Instantiate(upAttackEcho, this.transform.position, Quaternion.identity);
                    clone.GetComponent<SpriteRenderer>().transform.localScale = playerSprite.transform.localScale;
                    Destroy(clone, 4);
                }
    
                else if(dashAttackDown)
                {
                    GameObject clone = Instantiate(downAttackEcho, this.transform.position, Quaternion.identity);
                    clone.GetComponent<SpriteRenderer>().transform.localScale = playerSprite.transform.localScale;
                    Destroy(clone, 4);
                }
    
                spwnTimerAttack = spwnTimerAttackSave;
            }
            else
            {
                spwnTimerAttack -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Derives the direction flags from this frame's axes. When input stops, the idle flag follows
    /// the move flag left from the previous frame, so the player idles facing the way they last
    /// walked; any input clears all idle flags.
    /// </summary>
    private void SetStates()
    {
        if(dashing == true || dashAttacking == true) //needed to keep the player in their last dash direction
        {
            return;
        }

        if(xAxis == 0 && yAxis == 0)
        {
            if(moveSide)
            {
                idleSide = true;
            }

            else if(moveUp)
            {
                idleUp = true;
            }

            else if(moveDown)
            {
                idleDown = true;
            }
        }
        else
        {
            idleUp = false;
            idleDown = false;
            idleSide = false;
        }

        // Up and down count as moves only when there is no horizontal input; any horizontal input,
        // diagonals included, counts as a side move.
        if(yAxis == 1 && xAxis == 0)
        {
            moveUp = true;
        }
        else
        {
            moveUp = false;
        }

        if(yAxis == -1 && xAxis == 0)
        {
            moveDown = true;
        }
        else
        {
            moveDown = false;
        }

        if(xAxis != 0)
        {
            moveSide = true;
        }
        else
        {
            moveSide = false;
        }
    }

    private void Movement()
    {
        // IsPlaying is checked first so the Run sound starts once when input begins and stops once
        // when it ends, rather than restarting every physics step.
        if(xAxis != 0 || yAxis != 0)
        {
            if(!audioManager.IsPlaying("Run"))
            {
                Debug.Log("got through if");
                audioManager.Play("Run");
            }
        }
        else if(audioManager.IsPlaying("Run"))
        {
            Debug.Log("got through stop if");
            audioManager.Stop("Run");
        }

        if(xAxis != 0 && yAxis != 0)
        {
            // With moveSpeed 5, input (1, 1) gives velocity (3.5, 3.5) instead of (5, 5).
            rb.velocity = new Vector2(xAxis * moveSpeed * diagMove, yAxis * moveSpeed * diagMove);
        }
        else
        {
            // With no input this sets velocity to zero, so the player stops at once with no
            // sliding.
            rb.velocity = new Vector2(xAxis*moveSpeed, yAxis*moveSpeed);
        }
    }

    /// <summary>
    /// Mirrors the x scale to face the input direction; zero horizontal input keeps the last
    /// facing. The dash coroutines read localScale.x == -1 as facing left.
    /// </summary>
    private void Flip(){
        if (xAxis > 0)
        {
            this.transform.localScale = new Vector3(1, 1, 1);
        }
        if (xAxis < 0)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// Plays an idle state, then a run, dash-attack or fall state. When flags from both groups are
    /// set in the same frame, the later Play call is the one that takes effect, so movement
    /// overrides idle.
    /// </summary>
    private void SetAnimations()
    {
        if(idleDown)
        {
            animator.Play("IdleDown");
        }
        else if (idleUp)
        {
            animator.Play("IdleUp");
        }
        else if(idleSide)
        {
            animator.Play("IdleSide");
        }

        if(moveSide)
        {
            animator.Play("RunSide");
        }
        else if(moveDown)
        {
            animator.Play("RunDown");
        }
        else if(moveUp)
        {
            animator.Play("RunUp");
        }
        else if(dashAttackSide)
        {
            animator.Play("DashAttackSide");
        }
        else if(dashAttackUp)
        {
            animator.Play("DashAttackUp");
        }
        else if(dashAttackDown)
        {
            animator.Play("DashAttackDown");
        }
        else if(fallSide)
        {
            animator.Play("FallSide");
        }
        else if(fallUp)
        {
            animator.Play("FallSide");
        }
        else if(fallDown)
        {
            animator.Play("FallSide");
        }
    }

    private void GetInputs()
    {
        // Raw axes give exactly -1, 0 or 1 from keys, and the equality tests in SetStates and the
        // dash coroutines depend on those values.
        xAxis = Input.GetAxisRaw("Horizontal");
        yAxis = Input.GetAxisRaw("Vertical");

        if(Input.GetButtonDown("Dash") && !dashing && !dashAttacking)
        {
            Debug.Log("Got input");
            dashing = true;
            StartCoroutine(Dash());
        }
        
        // The cooldown counts down only on frames without a successful press, and it can go below
        // zero while unused. It does not count during falls or knockback, because Update returns
        // before GetInputs. With a 1 s cooldown, a press at t = 0 blocks new dash attacks until
        // about t = 1.
        if(Input.GetButtonDown("DashAttack") && !dashing && !dashAttacking && dashAttackCooldown <= 0)
        {
            dashAttacking = true;
            StartCoroutine(DashAttack());
            dashAttackCooldown = dashAttackCooldownSave;
        }
        else
        {
            dashAttackCooldown -= Time.deltaTime;
        }
    }
    
    /// <summary>
    /// Reads the direction once, zeroes velocity and applies a single dashSpeed impulse that
    /// carries the body for 0.2 s while FixedUpdate leaves velocity alone. With no input, the dash
    /// follows the idle or move flags and uses the x scale for left or right. If none of those
    /// flags is set, no impulse is applied and the player stands still for the 0.2 s.
    /// </summary>
    private IEnumerator Dash()
    {
        Debug.Log("Started dashing");
        float xDash =  Input.GetAxisRaw("Horizontal");
        float yDash = Input.GetAxisRaw("Vertical");
        // Flip is called here because Update stops calling it once dashing is set.
        Flip();
        
        rb.velocity = new Vector2(0f, 0f);
        audioManager.Play("Dash");
        if(xDash == 0 && yDash == 0)
        {
            if(idleSide == true || moveSide == true)
            {
                idleSide = false;
                moveSide = false;
                dashSide = true;
                playerSprite.sprite = dashSpriteSide;
                
                if(transform.localScale.x == -1)
                {
                    rb.AddForce(new Vector2(-dashSpeed, 0), ForceMode2D.Impulse);
                }
                else
                {
                    rb.AddForce(new Vector2(dashSpeed, 0), ForceMode2D.Impulse);
                }
            }
            else if(idleUp == true || moveUp == true)
            {
                idleUp = false;
                moveUp = false;
                dashUp = true;
                playerSprite.sprite = dashSpriteUp;
                rb.AddForce(new Vector2(0, dashSpeed), ForceMode2D.Impulse);
            }

            else if(idleDown == true || moveDown == true)
            {
                idleDown = false;
                moveDown = false;
                dashDown = true;
                playerSprite.sprite = dashSpriteDown;
                rb.AddForce(new Vector2(0, -dashSpeed), ForceMode2D.Impulse);
            }
        }

        else if(yDash == 0)
        {
            dashSide = true;
            playerSprite.sprite = dashSpriteSide;
            rb.AddForce(new Vector2(dashSpeed*xDash, 0), ForceMode2D.Impulse);
        }

        //diagonal dash
        else if(xDash != 0 && yDash != 0)
        {
            // Diagonal dashes use the side flag and sprite, with the impulse scaled by diagMove on
            // both axes.
            dashSide = true;
            playerSprite.sprite = dashSpriteSide;
            rb.AddForce(new Vector2(dashSpeed*xDash*diagMove, dashSpeed*yDash*diagMove), ForceMode2D.Impulse);
        }

        else if(xDash == 0 && yDash == -1) //down
        {
            dashDown = true;
            playerSprite.sprite = dashSpriteDown;
            rb.AddForce(new Vector2(0, dashSpeed*yDash), ForceMode2D.Impulse);
        }

        else if(yDash == 1 && xDash == 0) //up
        {
            dashUp = true;
            playerSprite.sprite = dashSpriteUp;
            rb.AddForce(new Vector2(0, dashSpeed*yDash), ForceMode2D.Impulse);
        }

        yield return new WaitForSeconds(0.2f);
        // Zeroing velocity ends the dash sharply instead of letting the impulse decay.
        rb.velocity = new Vector2(0, 0);
        dashing = false;
        dashInput = false;
        
        // The dash direction becomes the matching idle flag, so the player idles facing the way
        // they dashed.
        if(dashSide)
        {
            idleSide = true;
        }
        else if(dashUp)
        {
            idleUp = true;
        }
        else if(dashDown)
        {
            idleDown = true;
        }
        
        dashSide = false;
        dashUp = false;
        dashDown = false;
        // Resets the echo timer so the next dash starts with a full interval before its first
        // echo.
        spwnTimer = spwnTimerSave;
    }
    
    /// <summary>
    /// Works like Dash, but with dashAttackSpeed and a 0.3 s duration. It also records
    /// dashAttackDirection for hit checks and clears the idle and move flags through SetAllFalse;
    /// otherwise SetAnimations would play idle or run over the dash-attack state.
    /// </summary>
    private IEnumerator DashAttack()
    {
        Debug.Log("dash attacking");
        float xDash =  Input.GetAxisRaw("Horizontal");
        float yDash = Input.GetAxisRaw("Vertical");

        // Holds raw input, e.g. (1, -1) for down-right; the no-input branches below replace it
        // with a unit direction from the facing.
        dashAttackDirection = new Vector2(xDash, yDash);

        Flip();

        rb.velocity = new Vector2(0f, 0f);
        audioManager.Play("DashAttack");
        if(xDash == 0 && yDash == 0)
        {
            if(idleSide == true || moveSide == true)
            {
                dashAttackSide = true;

                if(transform.localScale.x == -1)
                {
                    SetAllFalse();
                    dashAttackDirection = new Vector2(-1, 0);
                    rb.AddForce(new Vector2(-dashAttackSpeed, 0), ForceMode2D.Impulse);
                }
                else
                {
                    SetAllFalse();
                    dashAttackDirection = new Vector2(1, 0);
                    rb.AddForce(new Vector2(dashAttackSpeed, 0), ForceMode2D.Impulse);
                }
            }
            else if(idleUp == true || moveUp == true)
            {
                SetAllFalse();
                dashAttackUp = true;
                dashAttackDirection = new Vector2(0, 1);
                rb.AddForce(new Vector2(0, dashAttackSpeed), ForceMode2D.Impulse);
            }

            else if(idleDown == true || moveDown == true)
            {
                SetAllFalse();
                dashAttackDown = true;
                dashAttackDirection = new Vector2(0, -1);
                rb.AddForce(new Vector2(0, -dashAttackSpeed), ForceMode2D.Impulse);
            }
        }

        else if(yDash == 0)
        {
            SetAllFalse();
            dashAttackSide = true;
            rb.AddForce(new Vector2(dashAttackSpeed*xDash, 0), ForceMode2D.Impulse);
        }

        //diagonal dash
        else if(xDash != 0 && yDash != 0)
        {
            SetAllFalse();
            // Diagonal dash attacks show the side animation, while dashAttackDirection keeps both
            // axes for the hit checks.
            dashAttackSide = true;
            rb.AddForce(new Vector2(dashAttackSpeed*xDash*diagMove, dashAttackSpeed*yDash*diagMove), ForceMode2D.Impulse);
        }

        else if(xDash == 0 && yDash == -1) //down
        {
            SetAllFalse();
            dashAttackDown = true;
            rb.AddForce(new Vector2(0, dashAttackSpeed*yDash), ForceMode2D.Impulse);
        }

        else if(yDash == 1 && xDash == 0) //up
        {
            SetAllFalse();
            dashAttackUp = true;
            rb.AddForce(new Vector2(0, dashAttackSpeed*yDash), ForceMode2D.Impulse);
        }

        yield return new WaitForSeconds(0.3f);
        rb.velocity = new Vector2(0, 0);
        dashAttacking = false;
        dashInput = false;
        
        if(dashAttackSide)
        {
            idleSide = true;
        }
        else if(dashAttackUp)
        {
            idleUp = true;
        }
        else if(dashAttackDown)
        {
            idleDown = true;
        }
        
        dashAttackSide = false;
        dashAttackUp = false;
        dashAttackDown = false;
        // Resets the attack echo timer so the next dash attack starts with a full interval.
        spwnTimerAttack = spwnTimerAttackSave;
    }

    /// <summary>
    /// Clears only idle and move flags; dash, dash-attack and fall flags keep their values.
    /// </summary>
    void SetAllFalse()
    {
        moveDown = false;
        moveUp = false;
        moveSide = false;
        idleDown = false;
        idleUp = false;
        idleSide = false;
    }

    /// <summary>
    /// Picks one fall direction from the flags that are set and clears the rest. It then drives the
    /// body down at fallSpeed every frame until the feet are one unit above the bottom of the
    /// active camera's view, measured from its follow target. For example, a target at y 0 with
    /// orthographic size 5 gives a stop line at y -4. It ends by setting health to 0.
    /// </summary>
    private IEnumerator Fall()
    {
        if(audioManager.IsPlaying("Run"))
        {
            audioManager.Stop("Run");
        }
        //sets correct fall state
        if(idleSide == true || moveSide == true || dashSide == true || dashAttackSide == true)
        {
            fallSide = true;
        }
        else if(idleUp == true || moveUp == true || dashUp == true || dashAttackUp == true)
        {
            fallUp = true;
        }
        else if(idleDown == true || moveDown == true || dashDown == true || dashAttackDown == true)
        {
            fallDown = true;
        }

        //turns off states so can play any animations over fall animation
        idleSide = false;
        moveSide = false;
        dashSide = false;
        dashAttackSide = false;
        idleUp = false;
        moveUp = false;
        dashUp = false;
        dashAttackUp = false;
        idleDown = false;
        moveDown = false;
        dashDown = false;
        dashAttackDown = false;

        // The active camera must be a CinemachineVirtualCamera with a follow target for this cast
        // and the loop below to work.
        CinemachineVirtualCamera cam = (CinemachineVirtualCamera)brain.ActiveVirtualCamera;
        
        while(feet.position.y > cam.m_Follow.position.y - cam.m_Lens.OrthographicSize + 1)
        {
            rb.velocity = new Vector2(0, -fallSpeed);
            yield return null;
        }
        
        rb.velocity = new Vector2(0, 0);
        
        falling = false;
        fallSide = false;
        fallUp = false;
        fallDown = false;
        idleSide = true;
        // Resets the facing and the draw layer for whatever happens after the fall.
        transform.localScale = new Vector3(1, 1, 1);
        playerSprite.sortingLayerName = "PlayerFront";
        health = 0;
    }

    /// <summary>
    /// Resolves a trigger contact by tag. A damaging hit sets isHit, stops every running coroutine,
    /// and starts KnockBack and FreezeFrame; isHit and falling then block further contacts until
    /// KnockBack finishes.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if(isHit || falling)
        {
            Debug.Log("Was hit or is already falling, returning");
            return;
        }
        if(collision.tag == "Enemy")
        {
            Debug.Log("hit by enemy");
            // During a dash attack, an enemy is hit only when its side code from 1 to 8 matches
            // the single dash direction tested for that code, e.g. code 4 with (1, 0). Either way
            // the method returns, so touching an enemy while dash attacking does not hurt the
            // player.
            if(dashAttacking == true)
            {
                int enemyAttackSide = collision.gameObject.GetComponent<AttackSideDeterminer>().direction;
                Debug.Log(enemyAttackSide);
                if(enemyAttackSide == 1 && dashAttackDirection.x == 1 && dashAttackDirection.y == -1)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 2 && dashAttackDirection.x == 0 && dashAttackDirection.y == -1)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 3 && dashAttackDirection.x == -1 && dashAttackDirection.y == -1)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 4 && dashAttackDirection.x == 1 && dashAttackDirection.y == 0)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 5 && dashAttackDirection.x == -1 && dashAttackDirection.y == 0)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 6 && dashAttackDirection.x == 1 && dashAttackDirection.y == 1)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 7 && dashAttackDirection.x == 0 && dashAttackDirection.y == 1)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                else if(enemyAttackSide == 8 && dashAttackDirection.x == -1 && dashAttackDirection.y == 1)
                {
                    StartCoroutine(FreezeFrame());
                    collision.gameObject.transform.parent.gameObject.GetComponent<enemyController>().StartHit();
                    Debug.Log("HIT");
                }
                return;
            }
            dashing = false;
            // StopAllCoroutines ends a running Dash before its own cleanup, which is why KnockBack
            // clears the dash flags itself.
            StopAllCoroutines();
            isHit = true;
            audioManager.Play("LokiHit");
            StartCoroutine(KnockBack(collision.transform.position));
            StartCoroutine(FreezeFrame());
        }

        
        else if (collision.tag == "Attack")
        {
            // Attack colliders cannot hurt the player during a dash attack.
            if(dashAttacking)
                return;
            dashing = false;
            StopAllCoroutines();
            isHit = true;
            audioManager.Play("LokiHit");
            StartCoroutine(KnockBack(collision.transform.position));
            StartCoroutine(FreezeFrame());
        }

        else if(collision.transform.parent.tag == "OdinAttackSide")
        {
            dashing = false;
            dashAttacking = false;
            StopAllCoroutines();
            isHit = true;
            audioManager.Play("LokiHit");
            StartCoroutine(KnockBack(collision.transform.position));
            StartCoroutine(FreezeFrame());
            Debug.Log("Hit by odin attack");
        }

        else if(collision.tag == "Odin")
        {
            if(dashAttacking == true)
            {
                finalLevelManager manager = GameObject.FindGameObjectWithTag("FinalLevel").GetComponent<finalLevelManager>();
                // Each contact during a dash attack takes one point from odinHealth in the final
                // level manager.
                manager.odinHealth -= 1;
                Debug.Log(manager.odinHealth);
                StartCoroutine(FreezeFrame());
            }
        }

        else if(collision.tag == "EndGame")
        {
            if(dashAttacking == true)
            {
                FinalManager manager = GameObject.FindGameObjectWithTag("FinalRoom").GetComponent<FinalManager>();
                // Stops every sound before handing control to the final room's end sequence.
                audioManager.StopAll();
                manager.startEndGame();
            }
        }

        else if(collision.transform.parent.parent.tag == "OdinAttackSide")
        {
            dashing = false;
            dashAttacking = false;
            StopAllCoroutines();
            isHit = true;
            audioManager.Play("LokiHit");
            StartCoroutine(KnockBack(collision.transform.position));
            StartCoroutine(FreezeFrame());
            
            Debug.Log("Hit by odin attack");
        }

    }

    
    /// <summary>
    /// Pushes the player away from the contact point for 0.25 s, using knockbackX and knockbackY
    /// with signs set by which side of center the player is on. For example, a player at (2, 0) and
    /// a contact at (3, 1) gets velocity (-knockbackX, -knockbackY).
    /// </summary>
    private IEnumerator KnockBack(Vector2 center)
    {
        rb.velocity = new Vector2(0,0);
        animator.Play("LokiHit");
        // The hit stopped any dash or dash attack before its own ending ran, so it ends here: the
        // player will idle in the dash direction.
        if(dashSide || dashAttackSide)
        {
            idleSide = true;
        }
        else if(dashUp || dashAttackUp)
        {
            idleUp = true;
        }
        else if(dashDown || dashAttackDown)
        {
            idleDown = true;
        }
        dashSide = false;
        dashUp = false;
        dashDown = false;
        dashAttackSide = false;
        dashAttackUp = false;
        dashAttackDown = false;
        // Invincibility follows only a hit taken at full health, and its 1.2 s lasts past the end
        // of the knockback.
        if(health == 2)
        {
            StartCoroutine(InvincibilityFrames());
        }
        if(transform.position.x >= center.x)
        {
            rb.velocity = new Vector2(knockbackX, rb.velocity.y);
        }
        else
        {
            rb.velocity = new Vector2(-knockbackX, rb.velocity.y);
        }
        if(transform.position.y >= center.y)
        {
            rb.velocity = new Vector2(rb.velocity.x, knockbackY);
        }
        else
        {
            rb.velocity = new Vector2(rb.velocity.x, -knockbackY);
        }
        yield return new WaitForSeconds(0.25f);
        // RemoveHealth runs up to its first yield before this call returns. On a first hit, health
        // is already 1 at the check below; on a second hit it stays 1 while the death sequence
        // runs, and dying keeps Update and LateUpdate idle in the meantime.
        StartCoroutine(RemoveHealth());
        Debug.Log(health);
        rb.velocity = new Vector2(0,0);
        if(health == 0)
        {
            idleSide = true;
            transform.localScale = new Vector3(1, 1, 1);
            idleUp = false;
            idleDown = false;
            moveSide = false;
            moveUp = false;
            moveDown = false;
            dashSide = false;
            dashUp = false;
            dashDown = false;
            dashAttackSide = false;
            dashAttackUp = false;
            dashAttackDown = false;
        }
        // Clearing isHit turns input, movement, animation updates and contact handling back on.
        isHit = false;
    }

    /// <summary>
    /// Starts a camera shake on the active virtual camera and pauses time for two rendered frames.
    /// yield return null still advances while timeScale is 0, which is what lets the pause end.
    /// </summary>
    private IEnumerator FreezeFrame()
    {
        ShakeCamera shaker = ((CinemachineVirtualCamera)brain.ActiveVirtualCamera).GetComponent<ShakeCamera>();
        StartCoroutine(shaker.GenerateShake(2, 0.2f));
        Time.timeScale = 0;
        yield return null;
        yield return null;
        Time.timeScale = 1;
        
    }

    /// <summary>
    /// At 2 health it takes one point at once. At 1 it disables the hitbox, sets dying, plays the
    /// death animation and waits until the animation's normalized time passes 1, i.e. one full
    /// play. It then spawns a ghost that lives 3 s and waits 2.5 s more before health reaches 0 and
    /// dying clears.
    /// </summary>
    private IEnumerator RemoveHealth()
    {
        if(health == 2)
        {
            animator.Play("LokiHit");
            if(audioManager.IsPlaying("Run"))
            {
                audioManager.Stop("Run");
            }
            health -= 1;
        }

        else if(health == 1)
        {
            hitbox.enabled = false;
            dying = true;
            if(audioManager.IsPlaying("Run"))
            {
                audioManager.Stop("Run");
            }
            animator.Play("LokiDeath");
            audioManager.Play("LokiDeath");
            // Waiting one frame lets the animator enter LokiDeath before its state info is read;
            // otherwise the loop would read the previous state.
            yield return null;
            while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
                yield return null;
            GameObject clone = Instantiate(ghost, this.transform.position, Quaternion.identity);
            Destroy(clone, 3);
            yield return new WaitForSeconds(2.5f);
            health -= 1;
            dying = false;
        }
    }
    
    /// <summary>
    /// With the hitbox disabled, no trigger contacts reach OnTriggerEnter2D for 1.2 s.
    /// </summary>
    private IEnumerator InvincibilityFrames()
    {
        hitbox.enabled = false;
        yield return new WaitForSeconds(1.2f);
        hitbox.enabled = true;
    }
}

/*
 * Drives a side-scrolling player each physics step: it reads keyboard and mouse input, moves the
 * transform, sets jump velocity on the rigidbody, and mirrors its state into Animator parameters
 * and two UI texts. Most behaviour rests on integer countdowns that drop by one each FixedUpdate,
 * so every duration here is counted in physics steps, not seconds. Ground and wall checks are
 * short raycasts, and CantMove calls IsGrounded, which casts from origins that FixedUpdate
 * refreshes each step. Trigger contacts deal damage through Hit, heal, or start the two power-up
 * countdowns that FixedUpdate then shows and runs down.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    /*Gameobject and script variables*/
    public Rigidbody rb;
    public Transform tran;
    public Animator anim;
    public float speed;
    public bool facingRight;
    /// <summary>
    /// Half the collider's height, set in Start; IsGrounded casts this far plus 0.1 below each foot
    /// origin.
    /// </summary>
    public float distToGround;
    public GameObject playerBase;
    public Transform baseTran;
    public BoxCollider coll;
    /// <summary>
    /// Assigned straight to the rigidbody velocity on a jump, so it replaces the current speed
    /// rather than adding to it.
    /// </summary>
    public Vector3 jumpHeight = new Vector3(0.0f, 5f, 0.0f);
    public GameObject sword;
    public BoxCollider swcoll;
    public float move;
    public int hitpoints;
    int time;
    int rightMoveTimer;
    int leftMoveTimer;
    /// <summary>
    /// Steps of block stance left. While above 0, an enemy sword only plays the hit animation and
    /// deals no damage.
    /// </summary>
    int block;
    int crouch;
    int jumpTime;
    /// <summary>
    /// Foot ray origins, recomputed at the start of each FixedUpdate and read by IsGrounded.
    /// </summary>
    Vector3 playerLeft;
    Vector3 playerRight;
    public bool dead;
    public Text health;
    public bool isBlocking;
    public bool jumped;
    public int maxHealth;
    public int attacktimer;
    /// <summary>
    /// Steps of invincibility left; set to 500 on pickup, and while above 0, Hit applies no damage.
    /// </summary>
    public int invulnerable;
    public int sharpBlade;
    public Text powerUps;
    public string buffs;
    public string buff1;
    public string buff2;
    public int capstimer;
    public bool capsOn;

    /// <summary>
    /// Resets state and caches components. swcoll and coll are read here, so both must already be
    /// assigned before the first frame.
    /// </summary>
    private void Start()
    {
        capsOn = false;
        sharpBlade = 0;
        capstimer = 0;
        maxHealth = 10;
        attacktimer = 0;
        jumped = false;
        isBlocking = false;
        dead = false;
        tran = GetComponent<Transform>();
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        playerBase = GameObject.Find("PlayerBase");
        swcoll.enabled = false;
        speed = 1.5f;
        hitpoints = maxHealth;
        time = 0;
        rightMoveTimer = 0;
        leftMoveTimer = 0;
        block = 0;
        jumpTime = 0;
        crouch = 0;
        facingRight = true;
        anim.SetBool("isFacingRight", true);
        anim.SetBool("hasAttacked", false);
        // extents.y is half the box height in world space. For example, a box 2 units tall gives
        // 1, so IsGrounded reaches 1.1 below each foot.
        distToGround = coll.bounds.extents.y;
    }

    void FixedUpdate()
    {
        //debug for the raycast lines drawn for player
        Debug.DrawRay(playerLeft, -Vector3.up);
        Debug.DrawRay(playerRight, -Vector3.up);

        /*Raycast variable set ray automatically from player feet, bottom left and bottom right*/
        playerLeft = new Vector3(baseTran.position.x - 0.4f, baseTran.position.y + 0.05f, baseTran.position.z);
        playerRight = new Vector3(baseTran.position.x + 0.4f, baseTran.position.y + 0.05f, baseTran.position.z);

        /*Movement variable*/
        move = 0;

        /*The total health display*/
        health.text = "Health: " + hitpoints.ToString();

        /*Death on none health or below world*/
        if (hitpoints <= 0 | tran.position.y < -5.0f)
        {
            anim.SetBool("dead", true);
            dead = true;
        }

        if (!dead)
        {
            /*Player attack*/
            if (Input.GetKey(KeyCode.Mouse0))
            {
                anim.SetBool("hasAttacked", true);
                attacktimer = 20;
            }
            if (attacktimer == 0)
            {
                anim.SetBool("hasAttacked", false);
            }

            //Set sword collider to be used in attack - killing enemy
            if (anim.GetFloat("swordLethal") >= 0.03)
            {
                swcoll.enabled = true;
            }
            else if (anim.GetFloat("swordLethal") < 0.03)
            {
                swcoll.enabled = false;
            }


            // Blocking overrides the curve above. This reads last step's isBlocking, because block
            // input is handled just below.
            if (isBlocking)
            {
                swcoll.enabled = false;
            }

            //Player blocking
            if (Input.GetKey(KeyCode.Mouse1))
            {
                anim.SetBool("isBlocking", true);
                isBlocking = true;
                block = 8;
            }


            //Player movement forwards and backwards
            if (Input.GetKey(KeyCode.D) && !(Input.GetKey(KeyCode.A)))
            {
                facingRight = true;
                // leftMoveTimer is set by walking left; turning right waits until 10 steps of left
                // movement have run down, and the same holds the other way through rightMoveTimer.
                if (leftMoveTimer == 0)
                {
                    if (!CantMove())
                    {
                        // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so walking
                        // covers speed units per second along local z, e.g. 1.5 while walking.
                        tran.Translate(new Vector3(0, 0, speed) * Time.deltaTime);
                    }
                    // Set even when CantMove stopped the translation, so the walk animation still
                    // plays against a wall.
                    move = Input.GetAxis("Horizontal");
                    rightMoveTimer = 10;
                }
            }

            if (Input.GetKey(KeyCode.A) && !(Input.GetKey(KeyCode.D)))
            {
                facingRight = false;
                if (rightMoveTimer == 0)
                {
                    if (!CantMove())
                    {
                        tran.Translate(new Vector3(0, 0, -speed) * Time.deltaTime);
                    }
                    move = Input.GetAxis("Horizontal");
                    leftMoveTimer = 10;
                }
            }

            //Player crouching - slows down movement
            if (Input.GetKey(KeyCode.S))
            {
                anim.SetBool("isCrouching", true);
                crouch = 8;
            }

            //Player jump
            if (Input.GetKey(KeyCode.Space) && IsGrounded() && time >= 12)
            {
                anim.SetBool("hasJumped", true);
                rb.velocity = jumpHeight;
                jumped = true;
            }

            //Player st caps locker key toggle to be able to run
            if (Input.GetKey(KeyCode.CapsLock) && capstimer == 0)
            {
                capsOn = !capsOn;
                capstimer = 10;
            }

            //Player is running
            if (capsOn && !(anim.GetBool("isCrouching")))
            {
                speed = 3.5f;
                anim.SetBool("running", true);
            }
            else if (!capsOn | anim.GetBool("isCrouching"))
            {
                speed = 1.5f;
                anim.SetBool("running", false);
            }

            //Player holding left shift to sprint
            if (Input.GetKey(KeyCode.LeftShift) && !(anim.GetBool("isCrouching")))
            {
                if (capsOn)
                {
                    speed = 1.5f;
                    anim.SetBool("running", false);
                }
                else
                {
                    speed = 3.5f;
                    anim.SetBool("running", true);
                }
            }

            //Grounded and falling state
            if (IsGrounded())
            {
                anim.SetBool("isFalling", false);
                time++;
            }
            if (!(IsGrounded()))
            {
                anim.SetBool("isFalling", true);
                time = 0;
            }

            //Narrow time frame to think jump
            if (jumpTime >= 15)
            {
                anim.SetBool("hasJumped", false);
                jumpTime = 0;
                jumped = false;
            }

            //Block stance
            if (block == 0)
            {
                anim.SetBool("isBlocking", false);
                isBlocking = false;
            }

            //Crouch stance
            if (crouch == 0)
            {
                anim.SetBool("isCrouching", false);
            }

            //Animations
            anim.SetFloat("speed", move);
            anim.SetBool("isFacingRight", facingRight);
            anim.SetFloat("jump", rb.velocity.y);

            //Cooldown timer for movement
            if (rightMoveTimer > 0)
            {
                rightMoveTimer = rightMoveTimer - 1;
            }

            //Cooldown timer for movement
            if (leftMoveTimer > 0)
            {
                leftMoveTimer = leftMoveTimer - 1;
            }

            //Timers for stances, jump, attack and caps key
            if (block > 0)
            {
                block = block - 1;
            }
            if (crouch > 0)
            {
                crouch = crouch - 1;
            }
            if (anim.GetBool("hasJumped"))
            {
                jumpTime = jumpTime + 1;
            }
            if (attacktimer > 0)
            {
                attacktimer = attacktimer - 1;
            }
            if (capstimer > 0)
            {
                capstimer = capstimer - 1;
            }


            //Invincibility and damage boost powerup display
            if (invulnerable > 0)
            {
                buff1 = "Invincible!";
                invulnerable = invulnerable - 1;
            }
            else
            {
                buff1 = string.Empty;
            }
            if (sharpBlade > 0)
            {
                buff2 = "Deadly Blade!";
                sharpBlade = sharpBlade - 1;
            }
            else
            {
                buff2 = string.Empty;
            }
            /*Post buff message to UI*/
            buffs = buff1 + " " + buff2;
            powerUps.text = buffs;
        }
    }

    /*Enemy Attacks*/
    public void Hit(int damage)
    {
        if (invulnerable == 0)
        {
            anim.SetTrigger("hit");
            hitpoints = hitpoints - damage;
        }
    }

    /*Simple ground raycasting for the player*/
    public bool IsGrounded()
    {
        return Physics.Raycast(playerLeft, -Vector3.up, distToGround + 0.1f) | Physics.Raycast(playerRight, -Vector3.up, distToGround + 0.1f);
    }

    /*Detect walls front and behind of player raycasting*/
    public bool CantMove()
    {
        /*Setup local varibale*/
        bool blocked = false;
        RaycastHit hitIn;
        //Raycast for in front player
        Vector3 playerInFront = new Vector3(tran.position.x, tran.position.y + 1.5f, tran.position.z);
        Ray rayInFront = new Ray(playerInFront, Vector3.right);
        Vector3 playerInFrontfeet = new Vector3(tran.position.x, tran.position.y + 0.2f, tran.position.z);
        Ray rayInFrontfeet = new Ray(playerInFrontfeet, Vector3.right);
        //Raycast for behind player
        Vector3 playerBehind = new Vector3(tran.position.x, tran.position.y + 1.5f, tran.position.z);
        Ray rayBehind = new Ray(playerBehind, Vector3.left);
        Vector3 playerBehindfeet = new Vector3(tran.position.x, tran.position.y + 0.2f, tran.position.z);
        Ray rayBehindfeet = new Ray(playerBehindfeet, Vector3.left);
        if (facingRight)
        {
            if (Physics.Raycast(rayInFront, out hitIn, 0.5f) && (hitIn.transform.tag != "world" && hitIn.transform.tag != "healthorb" && hitIn.transform.tag != "bighealthorb" && hitIn.transform.tag != "powInv" && hitIn.transform.tag != "powSharp"))
            {
                blocked = true;
            }
            // The low ray only counts in the air, so while grounded, only the chest-height ray can
            // block.
            if (!IsGrounded() && Physics.Raycast(rayInFrontfeet, out hitIn, 0.5f) && (hitIn.transform.tag != "world" && hitIn.transform.tag != "healthorb" && hitIn.transform.tag != "bighealthorb" && hitIn.transform.tag != "powInv" && hitIn.transform.tag != "powSharp"))
            {
                blocked = true;
            }
        }
        else if (!facingRight)
        {
            if (Physics.Raycast(rayBehind, out hitIn, 0.5f) && (hitIn.transform.tag != "world" && hitIn.transform.tag != "healthorb" && hitIn.transform.tag != "bighealthorb" && hitIn.transform.tag != "powInv" && hitIn.transform.tag != "powSharp"))
            {
                blocked = true;
            }
            if (!IsGrounded() && Physics.Raycast(rayBehindfeet, out hitIn, 0.5f) && (hitIn.transform.tag != "world" && hitIn.transform.tag != "healthorb" && hitIn.transform.tag != "bighealthorb" && hitIn.transform.tag != "powInv" && hitIn.transform.tag != "powSharp"))
            {
                blocked = true;
            }
        }
        return blocked;
    }

    /*Triggers for powerups and enemy sword*/
    private void OnTriggerEnter(Collider col)
    {
        //hit by enemy sword and handle damage amount when big
        if (col.gameObject.tag == "enemySword")
        {
            // A big sword deals 2 and others 1. Both go through Hit, so invincibility still
            // cancels them.
            if (block > 0)
            {
                anim.SetTrigger("hit");
            }
            else if (col.gameObject.GetComponent<Sword>().big)
            {
                Hit(2);
            }
            else
            {
                Hit(1);
            }

        }

        //Healing powerup
        if (col.gameObject.tag == "healthorb" && hitpoints < maxHealth)
        {
            if (hitpoints == (maxHealth - 1))
            {
                hitpoints = hitpoints + 1;
            }
            else
            {
                hitpoints = hitpoints + 2;
            }
            Destroy(col.gameObject);
        }

        //Big Healing powerup
        if (col.gameObject.tag == "bighealthorb" && hitpoints < maxHealth)
        {
            // The big orb fills health up to maxHealth from maxHealth - 4 or more, and adds 5
            // below that. Example: 7 of 10 qualifies, since 7 >= 6, and goes to 10.
            if (hitpoints >= (maxHealth - 4))
            {
                hitpoints = maxHealth;
            }
            else
            {
                hitpoints = hitpoints + 5;
            }
            Destroy(col.gameObject);
        }

        //Invincible powerup
        if (col.gameObject.tag == "powInv")
        {
            // Picking up again restarts the countdown at 500 rather than stacking.
            invulnerable = 500;
            Destroy(col.gameObject);
        }

        //Deadly blade powerup
        if (col.gameObject.tag == "powSharp")
        {
            sharpBlade = 500;
            Destroy(col.gameObject);
        }
    }
}

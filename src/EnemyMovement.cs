using System.Linq;
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    public GameObject enemyBase;
    public GameObject player;
    public GameObject healthOrb;
    public Transform baseTran;
    public BoxCollider box;
    public BoxCollider body;
    public Component[] childrenrb; 
    public Transform tran;
    public Animator anim;
    public BoxCollider sword;
    public float distToGround;
    private Vector3 enemyLeft;
    private Vector3 enemyRight;
    public int hitpoints;
    public bool dead;
    public float runSpeed;
    public float walkSpeed;
    public int deadTimer;
    public bool onAlert;
    public int alertTimer;
    public int atime;
    public Vector3 angle;
    public bool walk;
    public int ptime;
    public int score;
     public int dead1;
    public bool big;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        this.dead1 = 0;
        this.ptime = 0;
        this.walk = false;
        this.atime = 0;
        this.alertTimer = 0;
        this.onAlert = false;
        this.deadTimer = 0;
        this.walkSpeed = 1.8f;
        this.runSpeed = 2.5f;
        this.dead = false;
        // Half the height of the box collider, kept as the distance from the centre to the ground.
        distToGround = box.bounds.extents.y;
        anim = this.GetComponent<Animator>();
        childrenrb = GetComponentsInChildren<Rigidbody>();
        // Every child body except the one tagged "enemy" starts kinematic and without collisions
        // so the ragdoll stays still while the animator drives it; the sword gets its collisions
        // back so it can still hit.
        foreach(Rigidbody c in childrenrb)
        {
            if(c.tag != "enemy")
            {
                c.detectCollisions = false;
                c.isKinematic = true;
            }
            if (c.tag == "enemySword")
            {
                c.detectCollisions = true;
            }
        }
    }
    void FixedUpdate()
    {
        Debug.DrawRay(new Vector3(this.transform.position.x, transform.position.y + 1f, transform.position.z), transform.TransformDirection(Vector3.forward));
        Debug.DrawRay(new Vector3(this.transform.position.x + 0.75f, transform.position.y + 0.3f, transform.position.z), -Vector3.up);
        Debug.DrawRay(new Vector3(this.transform.position.x - 0.75f, transform.position.y + 0.3f, transform.position.z), -Vector3.up);

        // These points sit 0.2 either side of the base.
        enemyLeft = new Vector3(baseTran.position.x - 0.2f, baseTran.position.y, baseTran.position.z);
        enemyRight = new Vector3(baseTran.position.x + 0.2f, baseTran.position.y, baseTran.position.z);
        
         
        if(hitpoints <= 0 && !dead) //Checks for hitpoints to be under 0 and calls for death method if true.
        {
            Death();
        }
        
        // Falling below -5 means the enemy went into a pit, so it dies the same way as running out
        // of hitpoints.
        if(tran.position.y < -5 && !dead)
        {
            Death();
        }
        // Enemies more than 150 units behind the player are removed at once, dead or alive.
        if (player.transform.position.x - tran.position.x > 150f)
            {
               Destroy(this.gameObject);
            }
            if(IsInFrontOfPlayer() && !dead) //Attack if player is infront of enemy.
            {
                anim.SetBool("canAttack", true);
                this.walk = false;
            }
            else if(!IsInFrontOfPlayer() && !dead)
            {
                anim.SetBool("canAttack", false);
            }


            if(!dead) //if enemy is alive, its sword collider is enabled while the attack animation is lethal.
            {
                this.deadTimer = 0;
                // The "lethal" animator curve sets when the sword can hurt; the collider is only
                // on while the curve is above 0.03.
                if (anim.GetFloat("lethal") > 0.03)
                {
                    sword.enabled = true;
                }
                else if (anim.GetFloat("lethal") <= 0.03)
                {
                    sword.enabled = false;
                }
            }

            if(dead) //if enemy is dead, kills their sword and increases timer to destroy the enemy gameObject. 
            {
                sword.enabled = false;
                deadTimer += 1;        
            }

            if (CanSeePlayer() && !dead && CanWalk()) //if enemy can see player, they alert and run towards them.
            {
                this.walk = false;
                anim.SetBool("canSeePlayer", true);
                onAlert = true;
                if(!IsInFrontOfPlayer())
                {
                    tran.Translate(new Vector3(0, 0, runSpeed) * Time.deltaTime);
                }
            }
            else
            {
                anim.SetBool("canSeePlayer", false);
            }

            

            // While alerted but without sight of the player, the enemy rolls a new Alert choice
            // every 80 ticks, for at most 500 ticks in all.
            if (!CanSeePlayer() && onAlert == true && alertTimer < 500 && !dead) //if the enemy cant see player and was alerted, it randomly decides if it will turn around or walk.
            {
                if(atime >= 80)
                {
                     Alert(UnityEngine.Random.Range(0, 10));
                     atime = 0;
                }
                atime++;
                alertTimer += 1;
            }

            if(alertTimer >= 500) //calms down enemy after alert time (500) ends. Basically changes bools to make them stop being alerted.
            {
                walk = false;
                onAlert = false;
                alertTimer = 0;
                
            }

            if (this.walk == true && !dead && CanWalk()) //Makes enemy walk, sets walk animation and translates according to walkspeeds. 
            {
                anim.SetBool("walk", true);
                tran.Translate(new Vector3(0, 0, walkSpeed) * Time.deltaTime);
               
            }
           
           // Walking is cut off once atime reaches 60, so a walk started by Alert lasts under 60
           // ticks before another choice is needed.
           if(this.walk == true && atime >= 60) //while enemy is walking removes walking bool. Can stop enemies from being stuck in an infinite walk cycle. Enemy must Alert (check Alert method) or Patrol to walk again.
            {
                this.walk = false;
            }
            

            // After 500 dead ticks the body stops colliding with "World" so it falls through; at
            // 540 the object is destroyed.
            if(deadTimer >= 500) //Time delay as to let enemies roll away before removing collider and then destroying the object.
            {
                UnityEngine.Physics.IgnoreCollision(this.GetComponent<Collider>(), GameObject.Find("World").GetComponent<Collider>());
                    if (deadTimer >= 540)
                    {
                        Destroy(this.gameObject);
                    }
            }
           if(!walk | !CanWalk()) //if enemy isnt walking, disable animation for walking. This is to prevent the enemies from hovering over the map.
            {
                anim.SetBool("walk", false);
            }


            if(!CanSeePlayer() && !onAlert && !dead) 
            {
                Patrol();
            }
        }
    
    /// <summary>
    /// Any sharpBlade value above zero kills outright and skips the hit animation.
    /// </summary>
    public void Hit() //enemy dies at once if the player has a sharp blade; otherwise it loses a hitpoint.
    {
        if(player.GetComponent<PlayerMovement>().sharpBlade > 0 && !dead)
        {
            Death();
        }
        else
        {
            anim.SetTrigger("hit");
            hitpoints--;
        }
    }

    /// <summary>
    /// Death also turns the animator off so the rigidbodies take over as a ragdoll, and the sword
    /// body is destroyed.
    /// </summary>
    public void Death() //When the enemy dies, all colliders change an sword collider is destroyed so they dont harm the player. This now does not destroy the enemy. That is within the update so there is no error.
    {
        dead = true;
        anim.enabled = false;
        foreach(Rigidbody c in childrenrb)
      {
        if(c.tag != "enemy" | c.tag != "base")
        {
            c.detectCollisions = true;
        }
        if(c.tag == "enemy" | c.tag == "base")
        {
            c.detectCollisions = false;
        }
        if (c.tag == "enemySword")
            {
               Destroy(c);
            }
        c.isKinematic = false;
        // Collisions between layers 8 and 9 are turned off for the whole scene, not only for this
        // enemy.
        Physics.IgnoreLayerCollision(8, 9, true);
      }
      
      // With Random.Range(0f, 1f) and the check below 0.3, an orb drops on about 30% of deaths,
      // one unit above the body.
      float chance = UnityEngine.Random.Range(0f, 1f); //Gives the enemies a chance to spawn health orbs. 

      if(chance < 0.3f) //lower number value equals lesser chance. Currently 30%.
      {
          Quaternion spawnRot = Quaternion.identity;
          Vector3 spawnTran = new Vector3(tran.position.x, tran.position.y + 1, 0);
          Instantiate(healthOrb, spawnTran, spawnRot);
      }
      atime++;
    }

    private void OnTriggerEnter(Collider col) //If player sword touches enemy, enemy takes a hitpoint and turns around if it cant see the player.
    {
        if (col.gameObject.tag == "sword")
        {
            Hit();
            if(!CanSeePlayer())
            {
                Turn();
            }
        }
        
    }

    public bool IsInFrontOfPlayer() //Returns true if the player is close and infront of enemy.
    {
        bool inView = false;
        // Attack range is within 60 degrees of facing and closer than 1.5 units.
        if (Vector3.Angle(player.transform.position - tran.position, tran.forward) < 60f && Vector3.Distance(player.transform.position, tran.position) < 1.5f )
        {
         inView = true;
        }

        if (PlayerDead() == true)
        {
            inView = false;
        }
        return inView;
    }

    /// <summary>
    /// Sight uses the same 60-degree cone as IsInFrontOfPlayer but reaches 5 units.
    /// </summary>
    public bool CanSeePlayer() //Returns true if player is in sight for a extended range of vision.
    {
        bool inRange = false;
        
        
     if(Vector3.Angle(player.transform.position - tran.position, tran.forward) < 60f)
        {
            if (Vector3.Distance(player.transform.position, tran.position) < 5f )
            {
            inRange = true;
            }
        
        if (PlayerDead() == true)
        {
            inRange = false;
        }
        }
     return inRange;
    }

    public bool PlayerDead() //Checks for player death. If player is dead, enemies go back to patrol.
    {
        bool playerDead = false;

        if ( player.GetComponent<PlayerMovement>().dead == true)
        {
            playerDead = true;
        }

        return playerDead;
    }

    public void Alert(int roll) //Gives the enemies some randomness. On alert, chances are less that the enemies will walk, but not by much. Helps space them out.
    {
        // Values 0 to 6 turn the enemy round and stop it; 7 or more make it walk. With
        // Random.Range(0, 10) that gives 70% turn and 30% walk.
        if (roll >= 0 && roll < 7)
        {
            Turn();
            this.walk = false;
        }
        if(roll >= 7)
        {
            this.walk = true;
        }
    }

    public bool CanWalk() //Raycasts in means of collision detection. Prevents enemies from walking off the map in any direction. 
    {
        bool worldExist = true;
        RaycastHit hit;
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        Vector3 rayOriginTest = new Vector3(this.transform.position.x, transform.position.y + 1f, transform.position.z);
        Vector3 rayOrigin = new Vector3(this.transform.position.x + 0.75f, transform.position.y + 0.3f, transform.position.z);
        Vector3 rayOrigin2 = new Vector3(this.transform.position.x - 0.75f, transform.position.y + 0.3f, transform.position.z);
        Ray ray = new Ray(rayOriginTest, fwd);
        
        // A yaw between 250 and 290 degrees means the enemy faces -x, so the ground check uses the
        // ray 0.75 behind it on x; any other yaw uses the ray on +x.
        if (transform.eulerAngles.y >= 250 && transform.eulerAngles.y <= 290)
        {
            if(Physics.Raycast(rayOrigin2, -Vector3.up) == true)
            {
                worldExist = true;
            }
            else
            {
                worldExist = false;
                return worldExist;
            }
            
        }
        else
        {
            if(Physics.Raycast(rayOrigin, -Vector3.up) == true)
            {
                worldExist = true;
            }
            else
            {
                worldExist = false;
                return worldExist;
            }
        }
        

        // A 0.5-unit forward ray from one unit up blocks walking when it hits something close
        // ahead.
        if(Physics.Raycast(ray, out hit, 0.5f))
        {
            if (hit.transform.tag != "world" && hit.transform.tag != "healthorb" && hit.transform.tag != "bighealthorb")
            {
                worldExist = false;
                return worldExist;
            }
            
        }
        return worldExist;
    }

    public void Turn() //rotates the enemies by 180 degrees.
    {
        // Lerp with t = 1 gives the target angle, so the turn is an instant 180-degree flip.
        angle = tran.eulerAngles + 180*Vector3.up;
        tran.eulerAngles = Vector3.Lerp(tran.eulerAngles,angle,1.0f);
    }

    public void Patrol()
    {
       
        // A patrol cycle is 200 ticks: it walks for the first 100 and stands for the next 100. At
        // 200 it turns and starts again.
        if(ptime < 100 && CanWalk())
        {
            anim.SetBool("walk", true);
            tran.Translate(new Vector3(0, 0, walkSpeed) * Time.deltaTime);
        }
        if(ptime == 200)
        { 
            Turn();
            ptime = 0;
        }
        ptime++;
    }

    /// <summary>
    /// Points returns the kill score only once: 10 for a big enemy, 5 otherwise. After that dead1
    /// is 1 and it returns 0.
    /// </summary>
    public int Points() //Scores the player based on hitting enemies. Used in the Overlord and Enemy Score script.
    {
        int points = 0;
        if(this.dead == true && this.dead1 == 0)
        {  
            if(big == true)
            {
                points = 10;
            }
            else
            {
                points = 5; 
            }
            dead1 = 1;
           
        }
        return points;
    }

    public void Scale(float height) //Scales enemies size based on world generation. Taller wave values equals bigger enemy, vice versa.
    {
        // The height is the average terrain height near the spawn. Up to 5 gives 2 hitpoints; above that
        // it is the rounded value less 5, so 9 gives 4.
        if (Mathf.Round(height) <= 5)
        {
            hitpoints = 2; 
        }
        else
        {
            hitpoints = (int)Mathf.Round(height) - 5;
        }


        if (height - 5 > 5)
        {
            // Average heights above 10 grow the enemy, so 16 gives a scale of 1 + 11/30, about
            // 1.37; attack speed is 2 minus the scale, so bigger enemies attack more slowly.
            float x = 1 + ((height - 5) / 30);
             tran.localScale = new Vector3(x, x, x);
                anim.SetFloat("attackspeed", 2 - x);
                big = true;
                anim.SetFloat("stunspeed", 1.3f);
            
        }
        else
        {
            // At 10 or below the enemy stays smaller, so 2 gives 1 - 3/30 = 0.9. It is also faster, with
            // walk 2 and run 3.
            float x = 1 + ((height - 5) / 30);
            tran.localScale = new Vector3(x, x, x);
            anim.SetFloat("attackspeed", 2 - x);
            anim.SetFloat("stunspeed", 0.7f);
            big = false;
            runSpeed = 3;
            walkSpeed = 2;
        }
    }
}

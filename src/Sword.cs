using UnityEngine;

/// <summary>
/// Enemy blade; the damage itself is dealt by PlayerMovement.
/// </summary>
public class Sword : MonoBehaviour
{
    /*Access too animation*/
    public Animator anim;
    /*Access to enemy/self*/
    public GameObject enemy;
    public bool big;
    public GameObject player;

    void Start()
    {
        player = GameObject.Find("Player");
        // Copied once at start, so later changes to the enemy's big flag do not reach the sword.
        big = enemy.GetComponent<EnemyMovement>().big;
    }

    /*Stun the attacker when the player blocks or is invincible*/
    private void OnTriggerEnter(Collider col)
    {
        // Invincibility stuns the attacker just as a block does.
        if (col.gameObject.tag == "Player" && (player.GetComponent<PlayerMovement>().isBlocking | player.GetComponent<PlayerMovement>().invulnerable > 0))
        {
            anim.SetTrigger("stunned");
        }
    }
}

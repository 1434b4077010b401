/*
 * Keeps this object at a fixed offset from playerCamera. The offset's height sinks while the
 * player has jumped and is alive, and climbs back to 1 otherwise. Tracking stops once the player
 * drops below -5.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject playerCamera;
    public GameObject player;
    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        offset = transform.position - playerCamera.transform.position;
        offset.y = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (player.GetComponent<PlayerMovement>().jumped && player.GetComponent<PlayerMovement>().dead == false)
        {
            offset.y -= 0.015f;
            
        }
        else if (offset.y < 1)
        {
            // Rises 0.015 per frame but is capped, so 0.99 becomes 1 rather than 1.005.
            offset.y = Mathf.Min(offset.y + 0.015f, 1);
        }
    }
    void LateUpdate()
    {
        if (player.transform.position.y > -5)
        {
            transform.position = playerCamera.transform.position + offset;
        }

        
    }
}

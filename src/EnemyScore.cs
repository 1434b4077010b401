using UnityEngine;
using UnityEngine.UI; 

public class EnemyScore : MonoBehaviour
{
    //Declares text variable and score variables etc. Pulls points from children gameObjects (Enemies).
    public Text scoreText;
    public int score;
    public Transform[] children;
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        score = 0;
    }

    void LateUpdate()
    {
        // The child list is rebuilt every frame because enemies are spawned and destroyed as play
        // goes on.
        children = new Transform[this.transform.childCount];
        for(int i = 0; i < this.transform.childCount; i++)
        {
            children[i] = this.transform.GetChild(i);
        }

        // The text is set before adding this frame's points, so a kill shows up one frame later.
        scoreText.text = "Score: " + score.ToString();
        for(int i = 0; i < this.transform.childCount; i++)
        {
            score += children[i].GetComponent<EnemyMovement>().Points();
        }
      
    }

   
}

/*
 * Builds endless terrain from Perlin noise and runs the session around it. Start makes the first
 * piece twice from one noise wave, places the player and camera, and spawns scaled enemies. Update
 * toggles pause and appends a new pair of pieces whenever the player nears the end. LateUpdate
 * fades in the death message and adds kill and distance points to the score.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Overlord : MonoBehaviour
{



    public GameObject vamp;
    public GameObject enemies;
    public GameObject enemy;
    public GameObject maincam;
  
    public bool pause;
    public int p;

    public Canvas pauseMenu;
    //scoreboard
    public Text scoreText;
    public Text deathMessage;
    public int score;
    public Transform[] children; 
    public GameObject player;
    public int distanceScore;
    public int en;
    public Quaternion q;
    public WorldGen go;
    public bool made;
    public float lastWorldY;
    public float length;
    public int wa;
    public bool waReturned;
    public WorldGen[] worldArray;
    public WorldGen[] worldArray2;
    public int deathtimer;
    public float a;
    // Start is called before the first frame update
    void Start()
    {
        // deathMessage script
        
        a = 0;
        deathMessage.color = new Color(255, 0, 0, 0);
        deathMessage.text = "YOU DIED GAME OVER";
        waReturned = false;
        deathtimer = 0;
        // Slot 0 keeps the first piece for good, while slots 1 to 3 cycle through the pieces
        // appended later.
        worldArray = new WorldGen[4];
        worldArray2 = new WorldGen[4];
        made = false;

       en = 0;
       distanceScore = 5;
       score = 0;
       pauseMenu.enabled = false;
       p = 0;
       pause = false;
       
       
       PerlinNoise g = new PerlinNoise();
       float[] noise = g.GenerateNoiseWave(50, UnityEngine.Random.Range(-1000f, 1000f), true);
       // The returned height seeds the next piece. length is the x of the last vertex, the end the
       // player must approach before more terrain is made.
       lastWorldY = go.GenerateWorld(noise, 0, 0, 3, -3, true);
       Vector3 l = go.vertices[go.vertices.Length - 1];
       length = l.x;
       worldArray[0] = go;
       WorldGen w2 = Instantiate(go);
       w2.GenerateWorld(noise, 0, 0, 10, 3, false);
       worldArray2[0] = w2;

       player.transform.position = new Vector3(go.vertices[2].x, go.vertices[2].y, 0);
       maincam.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 1, -4);
       wa = 1;
      
       
       go.PlantTrees();
        go.CreateBlockade();
       go.CreateOrb();
       go.CreatePowerUp();

      
       q = player.transform.rotation;
       // en counts down between spawns, so the first enemy lands on vertex 10 and later ones on
       // 25, 40 and so on. Each is scaled by the mean height of the 11 vertices centred on it.
       for (var j = 10; j < go.vertices.Length; j++)
       {
         if (en == 0)
         {
              Vector3 wr2 = new Vector3(go.vertices[j].x, go.vertices[j].y + 3, 0);
              GameObject obj2 = Instantiate(enemy, wr2, q, enemies.transform);
              float total = 0;
              float count = 0;
              for(var i = j - 5; i <= j + 5; i++)
              {
              total += go.vertices[i].y;
              count++;
              }
              total /= count;
              obj2.GetComponent<EnemyMovement>().Scale(total);
              en = 15;
         }
         if (en > 0) {en--;}
       }

    }

    // Update is called once per frame

    void Update()
    {
        // p rises every Update, even while paused, so holding Escape flips the pause at most once
        // every 11 frames.
        if(Input.GetKey(KeyCode.Escape) & p > 10)
       {
           pause = !pause;
           p = 0;
       }

       if(pause)
       {
          
           Time.timeScale = 0;
           pauseMenu.enabled = true;

       }
       else
       {
         
         Time.timeScale = 1;
         pauseMenu.enabled = false;
       }


       if(player.transform.position.x >= length - 50)
        {
       
       //Repeatedly generates world blocks with different noises in the same style.
        PerlinNoise g = new PerlinNoise();  
        float[] noiseWave = g.GenerateNoiseWave(50, UnityEngine.Random.Range(-1000f, 1000f), false); 
        
        WorldGen w = Instantiate(go);
        w.GenerateWorld(noiseWave, length + 1, lastWorldY, 3, -3, true);
        Vector3 v1 = w.vertices[w.vertices.Length - 1];
        WorldGen w2 = Instantiate(go);
        lastWorldY = w2.GenerateWorld(noiseWave, length + 1, lastWorldY, 10, 3, false);
        
        lastWorldY = v1.y;
        // The blockade goes on the piece before the new one, which is in slot 3 once the slots have wrapped.
        worldArray[wa == 1 && waReturned ? 3 : wa - 1].CreateBlockade();
        
        

        // Until the ring wraps, slots are simply filled. After that, the old pair in the slot is
        // destroyed first, so each array holds at most four pieces.
        if (!waReturned)
        {
            worldArray[wa] = w;
            worldArray2[wa] = w2;
        }
        else
        {
           worldArray[wa].DestroyWorld();
           worldArray[wa] = w;
           worldArray2[wa].DestroyWorld();
           worldArray2[wa] = w2;
        }
        wa++;
        // wa runs 1, 2, 3 and then back to 1, so the fourth appended piece replaces the first
        // appended one.
        if(wa == 4)
        {
            waReturned = true;
            wa = 1;
        }

        length = v1.x;
       w.PlantTrees();

        w.CreateOrb();
       // Starting at 5 and stopping 5 short keeps the averaging window inside w. en carries over
       // from the last piece, so spacing continues across the seam.
       for (var j = 5; j < w.vertices.Length - 5; j++)
       {
        
         if (en == 0)
         {
              Vector3 v3 = new Vector3(w.vertices[j].x, w.vertices[j].y + 3, 0);
              GameObject obj = Instantiate(enemy, v3, q, enemies.transform);
              float total = 0;
              float count = 0;
              for(var i = j - 5; i <= j + 5; i++)
              {
              total += w.vertices[i].y;
              count++;
              }
              total /= count;
              obj.GetComponent<EnemyMovement>().Scale(total);
              en = 15;
         }
         if (en > 0) {en--;}
       }
        }
       p++;
    }

    void LateUpdate()

    {
        if(player.GetComponent<PlayerMovement>().dead)
        {
            // Alpha rises 0.01 per frame from the twentieth frame after death, so it reaches 1
            // about 100 frames later.
            if(deathtimer >= 20)
            {
                deathMessage.color = new Color(255, 0, 0, a);
                a += 0.01f;
            }
            deathtimer++;
        }
       

        children = new Transform[enemies.transform.childCount];
        for(int i = 0; i < enemies.transform.childCount; i++)
        {
            children [i] = enemies.transform.GetChild(i);
        }
        scoreText.text = "Score: " + score.ToString();

        for(int i = 0; i < enemies.transform.childCount; i++)
        {
            // Points returns an enemy's 5 or 10 only on its first call after death, so each kill
            // counts once.
            score += children[i].GetComponent<EnemyMovement>().Points();
        }

        // distanceScore advances at most one step per frame, and each multiple of 5 it reaches
        // adds a point, so moving from x 5 to 10 earns one point.
        if(Mathf.Floor(player.transform.position.x) > distanceScore)
        {
            distanceScore++;
            if(distanceScore%5 == 0)
            {
                score++;
            }
        }
    }
}

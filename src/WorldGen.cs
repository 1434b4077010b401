/*
 * Builds one strip of terrain from an array of height samples. GenerateWorld turns the samples
 * into a mesh with a front row and a back row of vertices, randomly cuts gaps, and spawns
 * platforms and pit objects over those gaps. PlantTrees, CreateOrb, CreatePowerUp and
 * CreateBlockade read the vertices, width and treeArray that GenerateWorld fills, so GenerateWorld
 * must run first on each instance. CreateBlockade reuses the tree prefabs that PlantTrees loads.
 * DestroyWorld removes the objects recorded in treeArray, pitfalls and block, and then the strip
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldGen : MonoBehaviour
{
    /// <summary>
    /// Indices 0 to width-1 form the front row at z = depth, and width to 2*width-1 form the back
    /// row at z = depthStart. Index i and index i + width share the same x and y.
    /// </summary>
    public Vector3[] vertices; //world vertices
    /// <summary>
    /// Holds six entries per column segment. A segment whose six entries are all zero is a gap, and
    /// the pitfall pass finds gaps by that zero.
    /// </summary>
    public int[] triangles; // world triangles
    public Vector2[] uvs; // world uv textures
    public Mesh mesh; // An object? needed to generate mesh
    public int triangleIndex = 0; //  Needed to get the next batch of triangles
    public Object[] trees; // Spawning of trees
    /// <summary>
    /// Each GenerateWorld call recreates this array with 600 slots. PlantTrees and CreateBlockade
    /// fill it in order through treeIndex, and DestroyWorld walks every slot.
    /// </summary>
    public GameObject[] treeArray;  // trees collection
    public int width; // width of world
    public int treeIndex = 0; // Array index
    /// <summary>
    /// Vertical offset added to every sample. It is recomputed only when GenerateWorld gets a
    /// positive y; otherwise the value from the previous call or the inspector is reused.
    /// </summary>
    public float ymod;
    public float depth;
    public float depthStart;

    // Pitfalls
    public GameObject pitfall; // hole package
    public int pitint;
    public List<float> pitx;
    public List<float> pity;

    // Blockade
    public GameObject block;

    /// <summary>
    /// Holds both the platforms and the pit objects created over gaps. It is sized to width, and at
    /// most width-2 objects are spawned, so each one fits.
    /// </summary>
    public GameObject[] pitfalls;
    public int pitfallIndex = 0;

    public GameObject bigHealthOrb;

    public GameObject invPow;
    public GameObject sharpPow;
    /// <summary>
    /// Takes the samples, the starting x, a target height y for the first sample, the front and
    /// back z values (d and dstart) and whether gaps may be cut. It returns the last raw sample,
    /// without ymod added.
    /// </summary>
    public float GenerateWorld(float[] noiseWave, float start, float y, float d, float dstart, bool holes)
    {
        float finalY = 0;
        List<float> tempPitfallHolder = new List<float>();
        List<float> tempPitfallHolderY = new List<float>();
        pitint = 0;
        depth = d;

        // Pitfall holder reset
        pitfallIndex = 0;

        depthStart = dstart;
        // Tree reset
        treeIndex = 0;

        width = noiseWave.Length;
        vertices = new Vector3[width * 2];
        uvs = new Vector2[width * 2];
        // Sized for width segments, but the loop fills only width-1, so the last six entries keep
        // their default zero.
        triangles = new int[width * 6]; // Give length to screen to create them
        triangleIndex = 0;
        treeArray = new GameObject[600];
        pitfalls = new GameObject[width];
        // Shifts the strip so its first sample sits exactly at y. For example, y = 10 and
        // noiseWave[0] = 3 give ymod = 7.
        if (y > 0)
        {
            ymod = y - noiseWave[0];
        }

        // Declaration of mesh variables
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        MeshCollider meshCollider = GetComponent<MeshCollider>();

        float dist = 0;
        // Columns are spaced 3 units apart through dist. Each pass rewrites vertex i+1, which the
        // previous pass set, so vertex i ends at x = start + 3i - 1, except the last one. With
        // start 0 and width 4, the front x values come out as -1, 2, 5, 6 before the end
        // adjustment below.
        for(int i = 0; i < width - 1; i++)
        {
            // Coordinates for each vertex of the square based off the noise wave to add height variation
            vertices[i] = new Vector3(start + dist - 1,noiseWave[i] + ymod , d);
            vertices[i + 1] = new Vector3(start + dist ,noiseWave[i + 1] + ymod, d);
            vertices[i + width] = new Vector3(start + dist -1 , noiseWave[i] + ymod , dstart);
            vertices[i + width + 1] = new Vector3(start + dist, noiseWave[i + 1] + ymod, dstart);
            // Records the last sample on the final pass. With width 1 the loop never runs and 0 is
            // returned.
            if(i == width - 2)
            {
                finalY = noiseWave[i + 1];
                
            }

            /* To create a square 2 triangles are needed as this game requires all to be seen from one side this
             * must be done in a counter-clockwise manner
             */
            triangles[triangleIndex] = i;
            triangles[triangleIndex + 1] = i + width + 1;
            triangles[triangleIndex + 2] = i + width;
            triangles[triangleIndex + 3] = i + width + 1;
            triangles[triangleIndex + 4] = i;
            triangles[triangleIndex + 5] = i + 1;

            // Generates holes based on a random range and if subsequent points are close enough to give player
            // a chance to get over the hole
            int genHoles = Random.Range(0, 10);
            if (holes)
            {
                // Gaps are allowed only from segment 4 up to segment width-3, and only where the
                // height step across the segment is at most 1.3.
                if (genHoles < 5 && i > 3 && i < width - 2 && Mathf.Abs(vertices[i].y - vertices[i + 1].y) <= 1.3f)
                {
                    // Pointing all six indices at vertex 0 collapses both triangles, so once the
                    // mesh is built the segment is neither drawn nor collidable.
                    triangles[triangleIndex] = 0;
                    triangles[triangleIndex + 1] = 0;
                    triangles[triangleIndex + 2] = 0;
                    triangles[triangleIndex + 3] = 0;
                    triangles[triangleIndex + 4] = 0;
                    triangles[triangleIndex + 5] = 0;
                }
            }
            triangleIndex += 6; // skips 6 indexes forward
            dist += 3; // self-explanatory
        }

        // Set up for pitfallIndex
        for (int i = 1; i < (vertices.Length - width - 1); i++)
        {
            // With i from 1 to width-2, segment i is a gap exactly when triangles[i*6] is 0,
            // because an intact segment starts with index i. A run of gaps puts a platform under
            // each gap except the last, and the last gap closes the run with a pit spanning all
            // collected points.
            if (triangles[i * 6] == 0 && triangles[(i + 1) * 6] == 0)
            {
                // For gaps at segments 5 and 6, i = 5 stores vertex 5 and places a platform. Then
                // i = 6 adds vertices 6 and 7 and builds a pit over the x values of vertices 5, 6
                // and 7.
                tempPitfallHolder.Add(vertices[i].x);
                tempPitfallHolderY.Add(vertices[i].y);
                // The platform sits one unit below the gap's left vertex, at a fixed z of 4.59.
                GameObject platform = (GameObject)Instantiate(Resources.Load("Tree Platform"),
                    new Vector3(vertices[i].x, vertices[i].y - 1.0f, 4.59f),
                    new Quaternion(0, 0, 0, 0));
                platform.transform.eulerAngles = new Vector3(0, -192.0f, 0);

                // pitfallIndex is reset on each call.
                pitfalls[pitfallIndex] = platform;
                pitfallIndex++;
            }
            else if (triangles[i * 6] == 0 && triangles[(i + 1) * 6] != 0)
            {
                tempPitfallHolder.Add(vertices[i].x);
                tempPitfallHolderY.Add(vertices[i].y);
                tempPitfallHolder.Add(vertices[i + 1].x);
                tempPitfallHolderY.Add(vertices[i + 1].y);
                GameObject pit = Instantiate(pitfall);
                float[] pitxx = new float[tempPitfallHolder.Count];
                for (int j = 0; j < tempPitfallHolder.Count; j++)
                {
                    pitxx[j] = tempPitfallHolder[j];

                }
                float[] pityy = new float[tempPitfallHolderY.Count];
                for (int j = 0; j < tempPitfallHolder.Count; j++)
                {
                    pityy[j] = tempPitfallHolderY[j];

                }
                // GeneratePit takes the heights first and the x values second. The lists are then
                // replaced so the next run starts empty.
                pit.GetComponent<PitfallsGen>().GeneratePit(pityy, pitxx);
                tempPitfallHolder = new List<float>();
                tempPitfallHolderY = new List<float>();
                pitfalls[pitfallIndex] = pit;
                pitfallIndex++;
            }
        }
        // This is what creates the texture for the world - does calculations to scale them correctly
        for (int i = 0; i + 1 < width; i+= 2)
        {
            uvs[i] = new Vector2(0, 0);
            uvs[i + width] = new Vector2(0, 1);
            uvs[i + 1] = new Vector2(1, 0);
            uvs[i + width + 1] = new Vector2(1, 1);
        }
        // vertices.Length - 1 is the last back vertex, and (2*width - 1)/2 rounds down to width -
        // 1, the last front vertex; with width 4 these are 7 and 3. Adding 2 moves the final
        // column from start + 3(width-2) to start + 3(width-1) - 1, matching the spacing of the
        // other columns.
        vertices[vertices.Length - 1].x += 2;
        vertices[(vertices.Length - 1)/2].x += 2;

        // Create world mesh by passing in the data
        mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        meshFilter.mesh = mesh;
        meshCollider.sharedMesh = mesh;
        return finalY;
    }
    /// <summary>
    /// Needs vertices, width, treeArray and treeIndex from GenerateWorld. Each column from 0 to
    /// width-2 gets five trees, plus one more on every third column and one more on every even
    /// column. Width 60 gives 59*5 + 20 + 30 = 345 entries in treeArray.
    /// </summary>
    public void PlantTrees()
    {
        // Slots 0 to 9 hold Birch_1 to Birch_10, and the eleventh slot stays empty. Every
        // Random.Range(0, 10) pick stays within 0 to 9.
        trees = new GameObject[11]; // Loads in the tree packages
        for (int i = 0; i < 10; i++)
        {
            int file = i + 1;
            string tName = "Birch_" + file;
            trees[i] = Resources.Load(tName);
        }

        // Uses same techniques as creating holes, meshes and blockage but using random ranges and some loops to add variation
        for (int i = 0; i < width-1; i++)
        {
            if (i % 3 == 0)
            {
                int treeToLoad = Random.Range(0, 10);
                int yRot = Random.Range(0, 360);
                float zRand = Random.Range(-1f, 1f);
                float xRand = Random.Range(-1f, 1f);
                Quaternion quaternion = new Quaternion(0, yRot, 0, 0);
                Vector3 newloc = new Vector3(vertices[i].x + xRand, vertices[i].y, 4 + zRand);
                // Every tree is parented under the scene object named TreeArray, which is looked
                // up by name on each spawn.
                GameObject treeu = (GameObject)Instantiate(trees[treeToLoad], newloc, quaternion, GameObject.Find("TreeArray").transform);
                float randScal = Random.Range(0.5f, 2);
                // This row gets one extra unit on y, so the y scale runs from 1.5 to 3 while x and
                // z run from 0.5 to 2.
                treeu.transform.localScale = new Vector3(randScal, randScal + 1, randScal);
                // Lerp with t = 1 returns its second argument, so this adds yRot degrees to the
                // tree's current y angle.
                var rotyt = treeu.transform.eulerAngles + yRot * Vector3.up;
                treeu.transform.eulerAngles = Vector3.Lerp(treeu.transform.eulerAngles, rotyt, 1);
                treeArray[treeIndex] = treeu;
                treeIndex++;
            }
            // Rows sit at z of about 4, 6, 7, 8 and 9. Each row's z is jittered by up to one unit,
            // except the z 9 row.
            if (i % 2 == 0)
            {
                int treeToLoad = Random.Range(0, 10);
                int yRot = Random.Range(0, 360);
                float zRand = Random.Range(-1f, 1f);
                float xRand = Random.Range(-1f, 1f);
                Quaternion quaternion = new Quaternion(0, yRot, 0, 0);
                Vector3 newloc = new Vector3(vertices[i].x + xRand, vertices[i].y, 6 + zRand);
                GameObject treeu = (GameObject)Instantiate(trees[treeToLoad], newloc, quaternion, GameObject.Find("TreeArray").transform);
                float randScal = Random.Range(0.5f, 1.5f);
                treeu.transform.localScale = new Vector3(randScal, randScal, randScal);
                var rotyt = treeu.transform.eulerAngles + yRot * Vector3.up;
                treeu.transform.eulerAngles = Vector3.Lerp(treeu.transform.eulerAngles, rotyt, 1);
                treeArray[treeIndex] = treeu;
                treeIndex++;
            }
            int treeToLoadd = Random.Range(0, 10);
            int yRotd = Random.Range(0, 360);
            float zRandd = Random.Range(-1f, 1f);
            float xRandd = Random.Range(-1f, 1f);
            Quaternion quaterniond = new Quaternion(0, yRotd, 0, 0);
            Vector3 newlocd = new Vector3(vertices[i].x + xRandd, vertices[i].y, 7 + zRandd);
            GameObject treed = (GameObject)Instantiate(trees[treeToLoadd], newlocd, quaterniond, GameObject.Find("TreeArray").transform);
            float randScald = Random.Range(0.2f, 1.5f);
            treed.transform.localScale = new Vector3(randScald, randScald, randScald);
            var rotytd = treed.transform.eulerAngles + yRotd * Vector3.up;
            treed.transform.eulerAngles = Vector3.Lerp(treed.transform.eulerAngles, rotytd, 1);
            treeArray[treeIndex] = treed;
            treeIndex++;

            {
            int treeToLoad = Random.Range(0, 10);
            int yRot = Random.Range(0, 360);
            float zRand = Random.Range(-1f, 1f);
            float xRand = Random.Range(-1f, 1f);
            Quaternion quaternion = new Quaternion(0, yRot, 0, 0);
            Vector3 newloc = new Vector3(vertices[i].x + xRand, vertices[i].y, 8 + zRand);
            GameObject tree = (GameObject)Instantiate(trees[treeToLoad], newloc, quaternion, GameObject.Find("TreeArray").transform);
            float randScale = Random.Range(0.2f, 1.5f);
            // x and y get half the random scale, while z gets the full value.
            tree.transform.localScale = new Vector3(randScale/2, randScale/2, randScale);
            var roty = tree.transform.eulerAngles + yRot * Vector3.up;
            tree.transform.eulerAngles = Vector3.Lerp(tree.transform.eulerAngles, roty, 1);
            treeArray[treeIndex] = tree;
            treeIndex++;

            treeToLoad = Random.Range(0, 10);
            yRot = Random.Range(0, 360);
            zRand = Random.Range(-1f, 1f);
            xRand = Random.Range(-1f, 1f);
            quaternion = new Quaternion(0, yRot, 0, 0);
            // This second z 8 tree is sunk 1.5 units below the surface.
            newloc = new Vector3(vertices[i].x + xRand, vertices[i].y - 1.5f, 8 + zRand);
            GameObject tree1 = (GameObject)Instantiate(trees[treeToLoad], newloc, quaternion, GameObject.Find("TreeArray").transform);
            randScale = Random.Range(1f, 1.5f);
            tree1.transform.localScale = new Vector3(randScale, randScale, randScale);
            var roty1 = tree1.transform.eulerAngles + yRot * Vector3.up;
            tree1.transform.eulerAngles = Vector3.Lerp(tree1.transform.eulerAngles, roty1, 1);
            treeArray[treeIndex] = tree1;
            treeIndex++;
            yRot = Random.Range(0, 360);
            quaternion = new Quaternion(0, yRot, 0, 0);
            newloc = new Vector3(vertices[i].x, vertices[i].y - 1, 9);
            // Both z 9 trees use trees[6], with no random scale. One is placed at the column x and
            // the other 1.5 units to its right.
            GameObject treeX = (GameObject)Instantiate(trees[6], newloc, quaternion, GameObject.Find("TreeArray").transform);
            treeArray[treeIndex] = treeX;
            treeIndex++;

            yRot = Random.Range(0, 360);
            quaternion = new Quaternion(0, yRot, 0, 0);
            newloc = new Vector3(vertices[i].x + 1.5f, vertices[i].y - 1, 9);
            GameObject treeY = (GameObject)Instantiate(trees[6], newloc, quaternion, GameObject.Find("TreeArray").transform);
            treeArray[treeIndex] = treeY;
            treeIndex++;
            }

        }

    }

    /// <summary>
    /// Places the orb one unit above the last front vertex, index width-1, which already carries
    /// the 2-unit x shift from GenerateWorld.
    /// </summary>
    public void CreateOrb()
    {
        Instantiate(bigHealthOrb,
                    new Vector3(vertices[width - 1].x, vertices[width - 1].y + 1f, 0.0f),
                    new Quaternion(0, 0, 0, 0));
    }

    /// <summary>
    /// Walks front vertices 5 to width-2. Random.Range(0, 100) is the int overload, so rand is a
    /// whole number from 0 to 99. That gives a 5% chance of an invPow object (95 to 99) and a 5%
    /// chance of a sharpPow object (90 to 94).
    /// </summary>
    public void CreatePowerUp()
    {
        for (int i = 5; i < (vertices.Length - width - 1); i++)
        {
            float rand = Random.Range(0, 100);
            if (rand >= 95)
            {
                // Sets the position and rotation of all PowerUps to have inv
                Vector3 location = new Vector3(vertices[i].x, vertices[i].y + 1.5f, 0.0f);
                Quaternion quat = Quaternion.Euler(-270.0f, -90.0f, 90.0f);
                GameObject power = Instantiate(invPow, location, quat);
                power.GetComponent<PowerUp>().SetPos(vertices[i].x, vertices[i].y + 1);
            }
            else if (rand >= 90 && rand < 95)
            {
                // Sets the position and rotation of all PowerUps to have sword
                Vector3 location = new Vector3(vertices[i].x, vertices[i].y + 1.5f, 0.0f);
                Quaternion quat = Quaternion.Euler(-270.0f, -90.0f, 90.0f);
                GameObject power = Instantiate(sharpPow, location, quat);
                power.GetComponent<PowerUp>().SetPos(vertices[i].x, vertices[i].y + 1);
            }
        }
    }
    // Adding a static blockade
    public void CreateBlockade()
    {
        // Ten full-size trees stand at the first vertex, spread along z from -2 to 7, each with up
        // to 0.5 units of random x offset.
        for (int i = 0; i < 10; i++)
        {
            int trea = Random.Range(0, 10);
            float randn = Random.Range(0.0f, 0.5f);
            int yRot = Random.Range(0, 360);
            Quaternion qua = new Quaternion(0, yRot, 0, 0);
            Vector3 newl = new Vector3(vertices[0].x + randn, vertices[0].y - 0.5f, (-2 + i));
            GameObject trr = (GameObject)Instantiate(trees[trea], newl, qua, GameObject.Find("TreeArray").transform);
            treeArray[treeIndex] = trr;
            treeIndex++;
        }
        // A second row of ten half-scale trees sits one unit lower, at z from -2.5 to 6.5, placed
        // between the trees of the first row.
        for (int i = 0; i < 10; i++)
        {
            int trea = Random.Range(0, 10);
            float randn = Random.Range(0.0f, 0.5f);
            int yRot = Random.Range(0, 360);
            Quaternion qua = new Quaternion(0, yRot, 0, 0);
            Vector3 newl = new Vector3(vertices[0].x + randn, vertices[0].y - 1.5f, (-2.5f + i));
            GameObject trr = (GameObject)Instantiate(trees[trea], newl, qua, GameObject.Find("TreeArray").transform);
            trr.transform.localScale = new Vector3(.5f, .5f, .5f);
            treeArray[treeIndex] = trr;
            treeIndex++;
        }
        // The Blockade resource is kept in block so that DestroyWorld can remove it.
        block = (GameObject)Instantiate(Resources.Load("Blockade"),
                    new Vector3(vertices[0].x, vertices[0].y, 0.0f), new Quaternion(0, 0, 0, 0));
    }

    /// <summary>
    /// Removes only the objects recorded in treeArray, pitfalls and block, then the strip's own
    /// GameObject. The orb and power-ups are not stored in this class, so this call does not touch
    /// them.
    /// </summary>
    public void DestroyWorld()
    {
        // Every slot is visited, including slots never filled, since the array keeps its full
        // length of 600.
        for (int i = 0; i < treeArray.Length; i++)
        {
            Destroy(treeArray[i]);
        }
        // Removing permanent holes 
        for (int i = 0; i < pitfalls.Length; i++)
        {
            Destroy(pitfalls[i]);
        }
        Destroy(block);
        Destroy(gameObject);
    }
}

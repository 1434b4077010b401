/*
 * Tests three rules of the game inside a loaded level: how an enemy is scaled by terrain height
 * and pays out points once, where world generation puts holes, pits and tree platforms, and how a
 * pit builds its wall mesh. Each test first calls GameTests.Level() and then works on fresh copies
 * of scene objects or prefabs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>The rules that the jobs rest on, a few cases each.</summary>
public class RuleTests
{
    [Fact]
    public void ScaleSetsHitpointsAndSizeByTerrainHeightAndPointsAreGivenOnce()
    {
        GameTests.Level();
        // Each case pairs a terrain height with its expected hitpoints, y scale and big flag; only
        // height 16 gives a big enemy.
        foreach ((float height, int hitpoints, float size, bool big) in new[] { (3f, 2, 1 - 2f / 30, false), (9f, 4, 1 + 4f / 30, false), (16f, 11, 1 + 11f / 30, true) })
        {
            EnemyMovement enemy = Object.Instantiate(GameTests.Overlord.enemy).GetComponent<EnemyMovement>();
            enemy.Scale(height);
            Assert.Equal(hitpoints, enemy.hitpoints);
            Assert.Equal(size, enemy.transform.localScale.y, 4);
            Assert.Equal(big, enemy.big);
            // A living enemy scores 0; once dead it pays 10 if big or 5 if not, and a second call
            // pays 0 again.
            Assert.Equal(0, enemy.Points());
            enemy.dead = true;
            Assert.Equal(big ? 10 : 5, enemy.Points());
            Assert.Equal(0, enemy.Points());
        }
    }

    [Fact]
    public void GenerateWorldKeepsHolesOffTheEndsAndEndsEachRunOfHolesInOnePit()
    {
        GameTests.Level();
        WorldGen template = GameObject.Find("World").GetComponent<WorldGen>();
        // An odd length, and with seed 1 more than 50 holes.
        float[] noise = Enumerable.Range(0, 101).Select(i => 5 + 0.1f * i).ToArray();
        for (int seed = 0; seed < 4; seed++)
        {
            Random.InitState(seed);
            WorldGen world = Object.Instantiate(template);
            // GenerateWorld returns the last noise value.
            Assert.Equal(noise[100], world.GenerateWorld(noise, 0, 0, 3, -3, true));
            // A column counts as a hole when all six of its triangle indices are zero.
            bool[] hole = Enumerable.Range(0, 100).Select(i => world.triangles.Skip(i * 6).Take(6).All(t => t == 0)).ToArray();
            Assert.DoesNotContain(true, hole.Take(4));
            Assert.False(hole[99]);
            GameObject[] pieces = world.pitfalls.Where(p => p != null).ToArray();
            // A run of holes ends at i when i is a hole and i + 1 is not; the range 4..98 skips
            // the four leading columns and the last column, which are never holes.
            int runs = Enumerable.Range(4, 95).Count(i => hole[i] && !hole[i + 1]);
            Assert.True(runs > 0);
            Assert.Equal(runs, pieces.Count(p => p.name == "Pitfall(Clone)"));
            GameObject[] platforms = pieces.Where(p => p.name == "Tree Platform(Clone)").ToArray();
            // Every hole except the last one of each run gets a tree platform, set one unit below
            // the vertex at its left edge.
            Assert.Equal(hole.Count(h => h) - runs, platforms.Length);
            foreach (GameObject platform in platforms)
            {
                int i = System.Array.FindIndex(world.vertices, v => v.x == platform.transform.position.x);
                Assert.True(hole[i] && hole[i + 1]);
                Assert.Equal(world.vertices[i].y - 1, platform.transform.position.y, 3);
            }
        }
    }

    [Fact]
    public void GeneratePitWallsItsEdgeDownToTheFloorWithEndWalls()
    {
        GameTests.Level();
        GameObject pitfall = Object.Instantiate(GameObject.Find("World").GetComponent<WorldGen>().pitfall);
        PitfallsGen pit = pitfall.GetComponent<PitfallsGen>();
        pit.GeneratePit(new[] { 5f, 6f, 7f }, new[] { 10f, 13f, 16f });
        // Each edge point is paired with a floor point at y -10 on the z 3 face; the two end
        // points are repeated at z -5 to form the end walls.
        Assert.Equal(new[]
        {
            new Vector3(10, 5, 3), new Vector3(10, -10, 3), new Vector3(13, 6, 3), new Vector3(13, -10, 3), new Vector3(16, 7, 3),
            new Vector3(16, -10, 3), new Vector3(10, 5, -5), new Vector3(10, -10, -5), new Vector3(16, 7, -5), new Vector3(16, -10, -5)
        }, pit.vertices);
        // The last six entries stay zero.
        Assert.Equal(new[] { 0, 2, 3, 3, 1, 0, 2, 4, 5, 5, 3, 2, 6, 0, 1, 1, 7, 6, 4, 8, 9, 9, 5, 4, 0, 0, 0, 0, 0, 0 }, pit.triangles);
        // The collider and the rendered mesh get the same triangles and vertices.
        Assert.Equal(pit.triangles, pitfall.GetComponent<MeshCollider>().sharedMesh.triangles);
        Assert.Equal(pit.vertices, pitfall.GetComponent<MeshFilter>().mesh.vertices);
    }
}

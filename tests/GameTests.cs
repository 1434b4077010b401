using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the scenes that the start builds and the stand-in's frames.</summary>
public class GameTests
{
    /// <summary>
    /// The Overlord is looked up by name on each access rather than kept, so a test that reloads
    /// the level reads the new scene's Overlord.
    /// </summary>
    internal static Overlord Overlord => GameObject.Find("Overlord").GetComponent<Overlord>();

    /// <summary>The game level as the start loads it, after its first frame.</summary>
    internal static PlayerMovement Level(int seed = 1)
    {
        // Seeding before the boot makes whatever the level draws from UnityEngine.Random repeat
        // for a given seed.
        Random.InitState(seed);
        Scenes.Register();
        Engine.Boot(1);
        Engine.Frame();
        return GameObject.Find("Player").GetComponent<PlayerMovement>();
    }

    internal static void Run(int frames, params KeyCode[] keys)
    {
        // The same keys are held on each of the frames, so Run(1, key) followed by Run(n) presses
        // a key for a single frame.
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(keys);
        }
    }

    /// <summary>The enemy nearest x, the others removed at the end of the next frame.</summary>
    static EnemyMovement LoneEnemy(float x)
    {
        EnemyMovement[] enemies = Object.FindObjectsOfType<EnemyMovement>().OrderBy(e => Math.Abs(e.transform.position.x - x)).ToArray();
        foreach (EnemyMovement other in enemies.Skip(1))
        {
            Object.Destroy(other.gameObject);
        }
        return enemies[0];
    }

    /// <summary>The lone enemy set just above the ground, distance ahead of the hero, turned to face it.</summary>
    static EnemyMovement EnemyFacing(PlayerMovement hero, float distance)
    {
        EnemyMovement enemy = LoneEnemy(0);
        // The enemy is set 0.1 above the hero's height, so it settles onto the ground under
        // gravity.
        enemy.transform.position = hero.transform.position + new Vector3(distance, 0.1f, 0);
        // A yaw of 270 points its forward axis along negative x, toward the hero, who stands at a
        // smaller x when distance is positive.
        enemy.transform.eulerAngles = new Vector3(0, 270, 0);
        return enemy;
    }

    /// <summary>A copy of a pickup prefab at that place, set as WorldGen sets it.</summary>
    static GameObject Drop(GameObject prefab, Vector3 at)
    {
        GameObject pickup = Object.Instantiate(prefab, at, new Quaternion(0, 0, 0, 0));
        pickup.GetComponent<PowerUp>()?.SetPos(at.x, at.y);
        return pickup;
    }

    static Vector3 Ahead(PlayerMovement hero, float x, float y) => hero.transform.position + new Vector3(x, y, 0);

    [Fact]
    public void StartMenuConfirmsExitAndStartsTheLevel()
    {
        Scenes.Register();
        Engine.Boot(0);
        Engine.Frame();
        StartMenu menu = Object.FindObjectsOfType<StartMenu>().Single();
        Assert.False(menu.quitMenu.enabled);
        // Exit opens the quit confirmation, and while it is open neither Start nor Exit can be
        // clicked; No closes it again.
        Assert.True(Scenes.Click("Exit"));
        Assert.True(menu.quitMenu.enabled);
        Assert.False(Scenes.Click("Start"));
        Assert.False(Scenes.Click("Exit"));
        Assert.True(Scenes.Click("No"));
        Assert.False(menu.quitMenu.enabled);
        Assert.True(Scenes.Click("Start"));
        // LoadScene only records the pending index, so the level shows up only after this frame.
        Engine.Frame();
        Assert.Equal(1, Engine.sceneIndex);
    }

    [Fact]
    public void EscapePausesResumeGoesOnAndRestartLoadsTheLevelAnew()
    {
        PlayerMovement hero = Level();
        // An Escape in the frame right after loading is expected to leave the game running; after
        // ten more frames the next Escape pauses.
        Run(1, KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Run(10);
        Run(1, KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Overlord.pauseMenu.enabled);
        float x = hero.transform.position.x;
        // With timeScale 0 the stub's deltaTime is 0.02 × 0 = 0, so twenty frames of holding D
        // must leave x exactly as it was.
        Run(20, KeyCode.D);
        Assert.Equal(x, hero.transform.position.x);
        Assert.True(Scenes.Click("Resume"));
        Run(1);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Overlord.pauseMenu.enabled);

        Run(1, KeyCode.Escape);
        Run(9);
        Run(1, KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Run(1, KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);

        Run(10);
        Run(1, KeyCode.Escape);
        Assert.True(Scenes.Click("Quit"));
        // While the quit confirmation is open, Resume cannot be clicked. Yes only sets Engine.quit
        // in the stub, so the test goes on, and Restart still reloads the level.
        Assert.False(Scenes.Click("Resume"));
        Assert.True(Scenes.Click("Yes"));
        Assert.True(Engine.quit);
        Assert.True(Scenes.Click("Restart"));
        Run(2);
        Assert.NotSame(hero, GameObject.Find("Player").GetComponent<PlayerMovement>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TerrainGrowsAheadOfTheHeroAndDropsTheOldestPieces()
    {
        PlayerMovement hero = Level();
        WorldGen first = GameObject.Find("World").GetComponent<WorldGen>();
        Assert.Equal(100, first.vertices.Length);
        Assert.Equal(first.vertices[2].x, hero.transform.position.x);
        Assert.Equal(first.vertices[2].y, hero.transform.position.y, 2);
        Assert.Equal(2, Object.FindObjectsOfType<WorldGen>().Length);
        Assert.True(GameObject.Find("TreeArray").transform.childCount > 200);
        Assert.NotNull(GameObject.Find("Blockade(Clone)"));
        Assert.NotNull(GameObject.Find("BigHealthOrb(Clone)"));
        Assert.Equal(6, Overlord.enemies.transform.childCount);

        WorldGen[] firstNew = null;
        // Each pass puts the hero 50 short of Overlord.length at height 40, and one frame must add
        // more than 140 to the length. The WorldGen count runs 4, 6, 8, then min(10, 8) = 8, so
        // the fourth pass drops the oldest added pair while the original World stays.
        for (int piece = 1; piece <= 4; piece++)
        {
            float end = Overlord.length;
            hero.transform.position = new Vector3(end - 50, 40, 0);
            Run(1);
            Assert.True(Overlord.length > end + 140);
            Assert.Equal(Math.Min(2 + 2 * piece, 8), Object.FindObjectsOfType<WorldGen>().Length);
            // ??= keeps only the first pass's pair, element 1 of each array.
            firstNew ??= new[] { Overlord.worldArray[1], Overlord.worldArray2[1] };
        }
        Assert.DoesNotContain(firstNew[0], Object.FindObjectsOfType<WorldGen>());
        Assert.DoesNotContain(firstNew[1], Object.FindObjectsOfType<WorldGen>());
        Assert.Contains(first, Object.FindObjectsOfType<WorldGen>());
    }

    [Fact]
    public void HeroWalksRunsJumpsFromTheGroundAndDiesBelowTheWorld()
    {
        PlayerMovement hero = Level();
        float x = hero.transform.position.x, y = hero.transform.position.y;
        Run(20, KeyCode.D);
        // Walking: 20 × 1.5 × 0.02 = 0.6 units, with the height unchanged to three decimals.
        Assert.Equal(x + 20 * 1.5f * 0.02f, hero.transform.position.x, 3);
        Assert.Equal(y, hero.transform.position.y, 3);
        // One frame of CapsLock switches to running at 3.5, so the next 20 frames cover 20 × 3.5 ×
        // 0.02 = 1.4 units.
        Run(1, KeyCode.CapsLock);
        x = hero.transform.position.x;
        Run(20, KeyCode.D);
        Assert.Equal(x + 20 * 3.5f * 0.02f, hero.transform.position.x, 3);

        Run(1, KeyCode.Space);
        Run(10);
        Assert.True(hero.transform.position.y > y + 0.5f);
        Run(100);
        Assert.Equal(y, hero.transform.position.y, 2);

        // Three units up the hero is airborne, and Space there must not give an upward speed; the
        // stub's gravity alone adds −9.81 × 0.02 ≈ −0.196 per frame.
        hero.transform.position = Ahead(hero, 0, 3);
        Run(1, KeyCode.Space);
        Assert.True(hero.rb.velocity.y < 0);

        hero.transform.position = new Vector3(x, -5.5f, 0);
        Run(2, KeyCode.D);
        Assert.True(hero.dead);
        x = hero.transform.position.x;
        Run(10, KeyCode.D);
        Assert.Equal(x, hero.transform.position.x);
    }

    [Fact]
    public void SwordBlowsKillAnEnemyAndItsSwordHurtsUnlessBlocked()
    {
        PlayerMovement hero = Level();
        EnemyMovement enemy = EnemyFacing(hero, 3);
        Run(60, KeyCode.Mouse1);
        Assert.Equal(10, hero.hitpoints);
        Assert.True(enemy.anim.GetBool("stunned"));

        // Left alone for 60 frames, the enemy is expected to land one blow, worth 2 from a big
        // enemy and 1 otherwise.
        enemy.transform.position = Ahead(hero, 3, 0.1f);
        Run(60);
        Assert.Equal(10 - (enemy.big ? 2 : 1), hero.hitpoints);

        // One Mouse0 frame and 25 idle frames per swing must take exactly one hitpoint each,
        // checked before every swing, until the enemy is dead.
        for (int hitpoints = enemy.hitpoints; hitpoints > 0; hitpoints--)
        {
            Assert.Equal(hitpoints, enemy.hitpoints);
            Run(1, KeyCode.Mouse0);
            Run(25);
        }
        Assert.True(enemy.dead);
    }

    [Fact]
    public void EnemiesPatrolChaseTheHeroInSightAndStopAtHoles()
    {
        Level();
        // The enemy nearest x 14 walks for 99 frames at walkSpeed, then stands for 100 frames
        // still at yaw 90, and the next frame turns it to 270.
        EnemyMovement enemy = LoneEnemy(14);
        float x = enemy.transform.position.x;
        Run(99);
        Assert.Equal(x + 99 * enemy.walkSpeed * 0.02f, enemy.transform.position.x, 2);
        x = enemy.transform.position.x;
        Run(100);
        Assert.Equal(x, enemy.transform.position.x);
        Assert.Equal(90, enemy.transform.eulerAngles.y, 2);
        Run(1);
        Assert.Equal(270, enemy.transform.eulerAngles.y, 2);

        PlayerMovement hero = Level();
        enemy = EnemyFacing(hero, 4);
        // Four units ahead, the enemy sees the hero within 5 frames and has run 5 × runSpeed ×
        // 0.02 toward it.
        Run(5);
        Assert.True(enemy.anim.GetBool("canSeePlayer"));
        Assert.Equal(hero.transform.position.x + 4 - 5 * enemy.runSpeed * 0.02f, enemy.transform.position.x, 2);

        Level();
        WorldGen world = GameObject.Find("World").GetComponent<WorldGen>();
        // The search covers segments 4 to 43 for one whose six triangle indices start at 0 while
        // both neighbours' do not, which the test treats as a hole; First throws if the seed
        // yields none.
        int hole = Enumerable.Range(4, 40).First(i => world.triangles[i * 6] == 0 && world.triangles[(i - 1) * 6] != 0 && world.triangles[(i + 1) * 6] != 0);
        Vector3 edge = world.vertices[hole];
        enemy = LoneEnemy(0);
        enemy.transform.position = edge + new Vector3(-1.5f, 0.1f, -edge.z);
        enemy.ptime = 0;
        // After 100 frames the enemy must still be more than 0.7 short of the edge and less than 1
        // below it, so it neither reached the hole nor fell in.
        Run(100);
        Assert.True(enemy.transform.position.x < edge.x - 0.7f);
        Assert.True(enemy.transform.position.y > edge.y - 1);
    }

    [Fact]
    public void PickupsHealByTheirRulesAndPowerUpsWearOff()
    {
        PlayerMovement hero = Level();
        WorldGen world = GameObject.Find("World").GetComponent<WorldGen>();
        GameObject healthOrb = Overlord.enemy.GetComponent<EnemyMovement>().healthOrb;
        // Each tuple gives the hitpoints before and after a dropped orb: the small orb adds 2 up
        // to 10 (7 → 9, 9 → 10, 10 → 10), and the big one adds 5 (3 → 8), also capped (6 → 10).
        foreach ((GameObject orb, int before, int after) in new[] { (healthOrb, 7, 9), (healthOrb, 9, 10), (healthOrb, 10, 10), (world.bigHealthOrb, 6, 10), (world.bigHealthOrb, 3, 8) })
        {
            hero.hitpoints = before;
            GameObject copy = Drop(orb, Ahead(hero, 0, 1));
            Run(1);
            Assert.Equal(after, hero.hitpoints);
            // Find by name returns the copy only while it still exists, so the orb must stay only
            // when the hero was already at full health.
            Assert.Equal(before == 10, copy.GetComponent<Collider>().gameObject == GameObject.Find(copy.name));
            Object.Destroy(copy);
        }

        Drop(world.invPow, Ahead(hero, 0, 1));
        Run(2);
        Assert.Equal("Invincible! ", hero.powerUps.text);
        // 500 frames are 10 seconds of game time, after which the invincibility text must be gone.
        Run(500);
        Assert.Equal(" ", hero.powerUps.text);

        Drop(world.sharpPow, Ahead(hero, 0, 1));
        Run(2);
        Assert.Equal(" Deadly Blade!", hero.powerUps.text);
        EnemyMovement enemy = EnemyFacing(hero, 1.3f);
        Run(1, KeyCode.Mouse0);
        Run(1);
        Assert.True(enemy.dead);
        int deaths = enemy.atime;
        // A further Hit on a dead enemy must leave atime unchanged.
        enemy.Hit();
        Assert.Equal(deaths, enemy.atime);
    }

    [Fact]
    public void KillsAndDistanceScoreAndDeathFadesInTheMessage()
    {
        PlayerMovement hero = Level();
        EnemyMovement enemy = EnemyFacing(hero, 1.3f);
        enemy.hitpoints = 1;
        Run(1, KeyCode.Mouse0);
        Run(5);
        Assert.True(enemy.dead);
        Assert.Equal(enemy.big ? 10 : 5, Overlord.score);

        int score = Overlord.score;
        hero.transform.position = Ahead(hero, 5.5f, 2);
        // Moving 5.5 ahead must add exactly one distance point within 20 frames.
        Run(20);
        Assert.Equal(score + 1, Overlord.score);

        Run(1);
        Assert.Equal(0, Overlord.deathMessage.color.a);
        hero.transform.position = new Vector3(hero.transform.position.x, -5.5f, 0);
        Run(22);
        Assert.True(hero.dead);
        float alpha = Overlord.deathMessage.color.a;
        Assert.True(alpha > 0);
        Run(10);
        Assert.True(Overlord.deathMessage.color.a > alpha);
        Assert.Equal("YOU DIED GAME OVER", Overlord.deathMessage.text);
    }

    [Fact]
    public void CameraFollowsAboveTheHeroDipsInAJumpAndStaysWhenItFalls()
    {
        PlayerMovement hero = Level();
        Transform camera = GameObject.Find("Main Camera").transform;
        Transform target = GameObject.Find("CameraTarget").transform;
        Run(20, KeyCode.D);
        Assert.Equal(target.position.x, camera.position.x, 3);
        Assert.Equal(target.position.y + 1, camera.position.y, 3);

        Run(1, KeyCode.Space);
        Run(14);
        // 14 frames into a jump, the camera must dip below 0.9 above the target, and 60 frames
        // later it must be back at 1.
        Assert.True(camera.position.y < target.position.y + 0.9f);
        Run(60);
        Assert.Equal(target.position.y + 1, camera.position.y, 2);

        // Paused for 200 frames in a jump, the camera dips on and then climbs back to 1, no higher.
        Run(1, KeyCode.Space);
        Run(3);
        Run(1, KeyCode.Escape);
        Run(200);
        Scenes.Click("Resume");
        Run(400);
        Assert.Equal(target.position.y + 1, camera.position.y, 2);

        hero.transform.position = new Vector3(hero.transform.position.x, -5.5f, 0);
        Vector3 last = camera.position;
        Run(10);
        Assert.Equal(last, camera.position);
    }

    [Fact]
    public void HeroWalksIntoAnOrbAtChestHeightAndTakesIt()
    {
        PlayerMovement hero = Level();
        hero.hitpoints = 7;
        Drop(GameObject.Find("World").GetComponent<WorldGen>().bigHealthOrb, Ahead(hero, 1.2f, 1.5f));
        // 60 frames at speed 1.5 cover 1.8 units, past the orb 1.2 ahead, and its 5 hitpoints stop
        // at the cap: 7 → 10.
        Run(60, KeyCode.D);
        Assert.Equal(10, hero.hitpoints);
    }

    [Fact]
    public void EnemyFacingAHealthOrbWalksOn()
    {
        Level();
        EnemyMovement enemy = LoneEnemy(14);
        Drop(enemy.healthOrb, enemy.transform.position + new Vector3(0.45f, 1, 0));
        float x = enemy.transform.position.x;
        // An orb right ahead must not stop the patrol: in 10 frames the enemy covers 10 ×
        // walkSpeed × 0.02, as if the orb were not there.
        Run(10);
        Assert.Equal(x + 10 * enemy.walkSpeed * 0.02f, enemy.transform.position.x, 2);
    }
}

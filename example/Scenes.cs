// The host's part of the game that the Unity editor would hold: the two scenes (build index 0 the start menu,
// 1 the game level), wired as the scripts expect, and blank placeholders for the missing art.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Must run before Engine.Boot, because loading a scene calls the action stored under its build
    /// index, and an unregistered index has none. RegisterResource turns each resource into a
    /// prefab, so it stays out of the running scene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, StartMenuScene);
        Engine.RegisterScene(1, GameLevel);
        // Registers ten empty objects named Birch_1 through Birch_10, both ends included.
        for (int i = 1; i <= 10; i++)
        {
            Engine.RegisterResource("Birch_" + i, new GameObject("Birch_" + i));
        }
        // WorldGen turns the platform to a yaw of -192 and sets it 4.59 behind the hole's left edge, so its box
        // is turned back to span the 3-unit hole across the play plane, its top at the platform's own height.
        var platform = new GameObject("Tree Platform");
        Box(platform, Quaternion.Euler(0, 192, 0) * new Vector3(1.5f, -0.05f, -4.59f), new Vector3(3, 0.1f, 2));
        Engine.RegisterResource("Tree Platform", platform);
        // A wall at the start of a stretch.
        var blockade = new GameObject("Blockade");
        // The box spans x from -0.5 to 0, y from -5 to 15 and z from -3 to 3 about the object's
        // origin, so its face lies on the origin's own x.
        Box(blockade, new Vector3(-0.25f, 5, 0), new Vector3(0.5f, 20, 6));
        Engine.RegisterResource("Blockade", blockade);
    }

    /// <summary>
    /// QuitMenu is a child canvas of Menu, so Yes and No take clicks only while both canvases are
    /// enabled, while Start and Exit need Menu alone.
    /// </summary>
    static void StartMenuScene()
    {
        Canvas menu = MakeCanvas("Menu", null);
        var startMenu = menu.gameObject.AddComponent<StartMenu>();
        startMenu.quitMenu = MakeCanvas("QuitMenu", menu.transform);
        startMenu.startText = MakeButton("Start", menu, startMenu.StartGame);
        startMenu.exitText = MakeButton("Exit", menu, startMenu.ExitPress);
        MakeButton("Yes", startMenu.quitMenu, startMenu.ExitGame);
        MakeButton("No", startMenu.quitMenu, startMenu.NoPress);
    }

    /// <summary>
    /// Engine starts behaviours in the order their objects were made, and repeats until none is
    /// left unstarted, so scripts added during a Start still start in the same frame.
    /// </summary>
    static void GameLevel()
    {
        // First, so that its Start places the world, the hero and the camera before the others start.
        var overlordObject = new GameObject("Overlord");
        var overlord = overlordObject.AddComponent<Overlord>();

        // Screen finds the hero by the name Player, not by its tag, so renaming this object drops
        // the hero's position and the enemy and terrain counts from the readout.
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>().SetCurve("swordLethal", "hasAttacked");
        var hero = player.AddComponent<PlayerMovement>();
        // The box runs from 0 to 2 up and 0.4 to each side, so the player's origin sits at its
        // feet.
        hero.coll = Box(player, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        // Child takes a world offset, so a zero offset puts the base on the player's own position.
        hero.baseTran = Child("PlayerBase", player, new Vector3()).transform;
        GameObject sword = Child("Sword", player, new Vector3(0, 1, 1));
        sword.tag = "sword";
        hero.swcoll = Box(sword, new Vector3(), new Vector3(0.2f, 0.4f, 0.8f), true);
        GameObject cameraTarget = Child("CameraTarget", player, new Vector3(0, 1, 0));
        // Turning after the children are made carries them along, since each keeps its place
        // relative to the parent: the sword, 1 ahead on +z, ends 1 along +x, and the player faces
        // +x.
        player.transform.eulerAngles = new Vector3(0, 90, 0);

        Canvas hud = MakeCanvas("HUD", null);
        hero.health = MakeText("Health", hud);
        hero.powerUps = MakeText("PowerUps", hud);
        overlord.scoreText = MakeText("Score", hud);
        overlord.deathMessage = MakeText("DeathMessage", hud);

        var mainCamera = new GameObject("Main Camera");
        var cameraController = mainCamera.AddComponent<CameraController>();
        cameraController.playerCamera = cameraTarget;
        cameraController.player = player;

        var world = new GameObject("World") { tag = "world" };
        world.AddComponent<MeshFilter>();
        world.AddComponent<MeshCollider>();
        var worldGen = world.AddComponent<WorldGen>();
        var pitfall = new GameObject("Pitfall") { tag = "world" };
        pitfall.AddComponent<MeshFilter>();
        pitfall.AddComponent<MeshCollider>();
        pitfall.AddComponent<PitfallsGen>();
        // The pitfall was built live and is taken out of the scene before any frame runs, so its
        // own PitfallsGen never gets Start; only copies made by Instantiate run it.
        worldGen.pitfall = Engine.MakePrefab(pitfall);
        worldGen.bigHealthOrb = Pickup("BigHealthOrb", "bighealthorb");
        worldGen.invPow = Pickup("InvPow", "powInv");
        // Added after the pickup became a prefab, so it runs nowhere in the scene itself; copies
        // made by Instantiate carry it.
        worldGen.invPow.AddComponent<PowerUp>();
        worldGen.sharpPow = Pickup("SharpPow", "powSharp");
        worldGen.sharpPow.AddComponent<PowerUp>();
        new GameObject("TreeArray");

        overlord.enemies = new GameObject("Enemies");
        overlord.enemy = EnemyPrefab();
        overlord.maincam = mainCamera;
        overlord.player = player;
        overlord.go = worldGen;

        Canvas pause = MakeCanvas("PauseMenu", null);
        overlord.pauseMenu = pause;
        var pauseMenu = pause.gameObject.AddComponent<PauseMenu>();
        pauseMenu.overlord = overlordObject;
        pauseMenu.quitMenu = MakeCanvas("QuitMenu", pause.transform);
        pauseMenu.resume = MakeButton("Resume", pause, pauseMenu.Resume);
        pauseMenu.quit = MakeButton("Quit", pause, pauseMenu.QuitPress);
        // The Restart button is kept in no field, so it is reached only by Click through its name.
        MakeButton("Restart", pause, pauseMenu.Restart);
        MakeButton("Yes", pauseMenu.quitMenu, pauseMenu.ExitGame);
        MakeButton("No", pauseMenu.quitMenu, pauseMenu.NoPress);
    }

    /// <summary>
    /// Faces +z until Overlord turns its copies the hero's way. With no swing animation, the sword's box spans the
    /// swing: 0.6 to 1.8 up, 0.7 to 1.4 ahead, clear of the enemy's own 0.5-long ray at 1.0 up.
    /// </summary>
    static GameObject EnemyPrefab()
    {
        var root = new GameObject("Enemy") { tag = "enemy" };
        var enemy = root.AddComponent<EnemyMovement>();
        enemy.anim = root.AddComponent<Animator>();
        enemy.anim.SetCurve("lethal", "canAttack");
        root.AddComponent<Rigidbody>();
        enemy.tran = root.transform;
        // Spans 0 to 2 up, like the player's box.
        enemy.box = Box(root, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        enemy.enemyBase = Child("Base", root, new Vector3());
        enemy.enemyBase.tag = "base";
        enemy.baseTran = enemy.enemyBase.transform;
        // The body is a narrower box inside the outer one, running from 0.2 to 1.8 up and 0.3 to
        // each side.
        enemy.body = Box(Child("Body", root, new Vector3()), new Vector3(0, 1, 0), new Vector3(0.6f, 1.6f, 0.6f));
        GameObject swordObject = Child("Sword", root, new Vector3());
        swordObject.tag = "enemySword";
        swordObject.AddComponent<Rigidbody>();
        enemy.sword = Box(swordObject, new Vector3(0, 1.2f, 1.05f), new Vector3(0.2f, 1.2f, 0.7f), true);
        var sword = swordObject.AddComponent<Sword>();
        sword.anim = enemy.anim;
        sword.enemy = root;
        // The orb prefab lies outside the enemy's hierarchy, so every copy of the enemy keeps a
        // reference to this one prefab instead of getting its own.
        enemy.healthOrb = Pickup("HealthOrb", "healthorb");
        // Made last, so every child created above leaves the running scene together with the root.
        return Engine.MakePrefab(root);
    }

    static GameObject Pickup(string name, string tag)
    {
        var pickup = new GameObject(name) { tag = tag };
        // A trigger cube 0.5 on a side, reaching 0.25 each way from the pickup's origin.
        Box(pickup, new Vector3(), new Vector3(0.5f, 0.5f, 0.5f), true);
        return Engine.MakePrefab(pickup);
    }

    static GameObject Child(string name, GameObject parent, Vector3 place)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        // Set after parenting and through the world position, so place is a world offset that the
        // parent's turn and scale do not change.
        child.transform.position = parent.transform.position + place;
        return child;
    }

    static BoxCollider Box(GameObject owner, Vector3 center, Vector3 size, bool trigger = false)
    {
        var box = owner.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        // Solid by default; pickups and swords pass true.
        box.isTrigger = trigger;
        return box;
    }

    static Canvas MakeCanvas(string name, Transform parent)
    {
        var canvas = new GameObject(name).AddComponent<Canvas>();
        // A null parent leaves the canvas at the top, with no canvas above it for Shown to check.
        canvas.transform.parent = parent;
        return canvas;
    }

    static Button MakeButton(string name, Canvas canvas, Action onClick)
    {
        var button = new GameObject(name).AddComponent<Button>();
        button.transform.parent = canvas.transform;
        button.onClick = onClick;
        return button;
    }

    static Text MakeText(string name, Canvas canvas)
    {
        var text = new GameObject(name).AddComponent<Text>();
        text.transform.parent = canvas.transform;
        return text;
    }

    /// <summary>On an enabled canvas whose canvases above are enabled too.</summary>
    static bool Shown(Component component)
    {
        // Starts false, so a component with no canvas anywhere above it counts as hidden. Example:
        // the No button under QuitMenu under Menu is shown only if both canvases are enabled; the
        // first disabled canvas met returns false at once.
        bool onCanvas = false;
        for (Transform t = component.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return false;
            }
            onCanvas |= canvas != null;
        }
        return onCanvas;
    }

    /// <summary>Clicks the button of that name; a disabled button, or one whose canvas is not shown, takes no click.</summary>
    public static bool Click(string name)
    {
        // When several shown buttons share a name, the one whose object was made first wins.
        // Program reports a false result as the button taking no click.
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled && Shown(b));
        button?.onClick();
        return button != null;
    }

    /// <summary>What the screen shows, on one line.</summary>
    public static string Screen()
    {
        var parts = new List<string> { "frame " + Engine.frameCount, "scene " + Engine.sceneIndex };
        GameObject hero = GameObject.Find("Player");
        if (hero != null)
        {
            // Two decimals in the invariant culture, so the numbers use a dot whatever the
            // machine's settings.
            parts.Add(string.Format(CultureInfo.InvariantCulture, "hero {0:F2} {1:F2}", hero.transform.position.x, hero.transform.position.y));
        }
        // Text that is fully transparent or blank after trimming is left out, just like text on a
        // hidden canvas.
        parts.AddRange(Object.FindObjectsOfType<Text>().Where(t => Shown(t) && t.color.a > 0 && t.text.Trim() != "").Select(t => t.text.Trim()));
        parts.Add("canvases " + string.Join(",", Object.FindObjectsOfType<Canvas>().Where(Shown).Select(c => c.name)));
        if (hero != null)
        {
            // Only objects in the running scene are counted, so the enemy prefab is not. Enemies
            // whose dead flag is set are left out even before they are destroyed.
            parts.Add("enemies " + Object.FindObjectsOfType<EnemyMovement>().Count(e => !e.dead));
            parts.Add("terrain " + Object.FindObjectsOfType<WorldGen>().Length);
        }
        return string.Join(" | ", parts);
    }
}

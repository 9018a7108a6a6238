// The start: builds level 0 in code, as the engine's scene file would (art is blank placeholders),
// then reads the player's input from standard input, one command a line, and prints what the
// screen shows whenever it changes. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds level 0 by hand. Engine.Load clears the scene and then calls Build as the level's
/// builder, so every load makes a fresh set of objects.
/// </summary>
public static class Level
{
    public static void Build()
    {
        GUISkin skin = new GUISkin();
        // The four custom styles are matched by name when GUI code names a style by string and
        // this skin is GUI.skin. Any other name falls back to a new default style.
        skin.customStyles = new[] { "PlainText", "GoldLeaf", "IconFrame", "Skull" }.Select(n => new GUIStyle { name = n }).ToArray();

        // Engine.Prefab takes these three objects out of the scene, so their Arrow, Bomb and
        // EnemyArrow scripts never run; only the copies that Instantiate puts into the level do.
        // Body changes the prefab in place and returns the same object.
        GameObject arrow = Body(Engine.Prefab("Arrow"), 0.1f, 1);
        arrow.AddComponent<Arrow>();
        GameObject bomb = Body(Engine.Prefab("Bomb"), 0.3f, 400);
        bomb.AddComponent<Bomb>().explosion = Engine.Prefab("Explosion");
        GameObject orcArrow = Body(Engine.Prefab("EnemyArrow"), 0.1f, 1);
        orcArrow.AddComponent<EnemyArrow>();

        // The player stands one unit up at the origin, inside a collider of radius 1.
        GameObject player = Make("Player", null, 0, 1, 0, 1);
        Player playerScript = player.AddComponent<Player>();
        playerScript.arrowPrefab = arrow;
        playerScript.bombPrefab = bomb;
        Sounds(player, 0.5f, 0.5f, 1, 0.5f); // sword, arrow, footsteps, grunt
        player.AddComponent<MouseLook>();
        // The camera is a child 0.6 above the player, so it follows the player's position. It is
        // the only Camera, so it is what Camera.main returns.
        GameObject camera = Make("Main Camera", player.transform, 0, 0.6f, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseLook>();
        Clips(Make("human_archer_animation", player.transform, 0.3f, 0, 0.3f), "run", 0.8f, "idle", 1, "archer_combat_fire", 1, "melee_attack_1", 1);
        // Three aim points, one at the player's centre and one half a unit to each side. All three
        // orcs share these same objects, which move with the player.
        GameObject[] aims = { Make("PlayerCenter", player.transform, 0, 0, 0), Make("PlayerLeft", player.transform, -0.5f, 0, 0), Make("PlayerRight", player.transform, 0.5f, 0, 0) };

        Make("Status", null, 0, 0, 0).AddComponent<Status>().player = playerScript;
        Spawner spawner = Make("Spawner", null, 0, 0, 0).AddComponent<Spawner>();
        // Spawn points get radius 0, so Make gives them no collider and they never touch anything.
        spawner.spawnPoints = new[] { Make("SpawnPoint0", null, 0, 1, 30), Make("SpawnPoint1", null, 15, 1, 30), Make("SpawnPoint2", null, -15, 1, 30) };
        spawner.monsterSmall = Monster("MonsterSmall", 1, 3.5f);
        spawner.monsterBig = Monster("MonsterBig", 1.5f, 2.5f);

        GameObject gui = Make("GUI", null, 0, 0, 0);
        HUD hud = gui.AddComponent<HUD>();
        hud.skin = skin;
        hud.player = player;
        Menu menu = gui.AddComponent<Menu>();
        menu.skin = skin;
        menu.player = player;
        menu.playerCamera = camera;
        gui.AddComponent<Crosshair>().texture = new Texture2D(32, 32);
        gui.AddComponent<HideCursor>();

        // Each pair is an orc's x and z, which puts the three orcs 150 units from the origin.
        float[][] orcs = { new float[] { 0, -150 }, new float[] { 150, 0 }, new float[] { -150, 0 } };
        for (int i = 0; i < orcs.Length; i++)
        {
            GameObject orc = Make("OrcArcher" + (i + 1), null, orcs[i][0], 1, orcs[i][1], 1);
            OrcArcher orcScript = orc.AddComponent<OrcArcher>();
            orcScript.arrowPrefab = orcArrow;
            orcScript.arrowSpawnPoint = Make("ArrowSpawnPoint", orc.transform, 0, 0.6f, 0);
            orcScript.energyBar = Make("EnergyBar", orc.transform, 0, 1.5f, 0);
            orcScript.playerCenter = aims[0];
            orcScript.playerLeft = aims[1];
            orcScript.playerRight = aims[2];
            orc.AddComponent<NavMeshAgent>();
            // Clip lengths are seconds of game time. Animation.Advance stops a clip once its time
            // reaches that length, so the length sets how long the clip reports as playing.
            Clips(orc, "idle", 4.75f, "run", 1.42f, "melee_attack1", 13.08f, "melee_attack2", 14.33f, "archer_fire_shot", 22.25f, "knocked_over", 15.58f);
        }

        // Each row holds resource, amount, x and z. The positions must be float literals and the
        // amount an int, because the casts below unbox and throw for any other boxed type, for
        // example 0 in place of 0f.
        object[][] chests = { new object[] { "Bombs", 3, -20f, 0f }, new object[] { "Arrows", 10, 20f, 0f }, new object[] { "Herbs", 30, 0f, -20f } };
        foreach (object[] c in chests)
        {
            GameObject chest = Make("Chest" + c[0], null, (float)c[2], 0.5f, (float)c[3], 2);
            // As a trigger, the chest gets OnTriggerEnter and OnTriggerExit when touched, and
            // flying bodies pass through it instead of stopping.
            chest.GetComponent<Collider>().isTrigger = true;
            Chest chestScript = chest.AddComponent<Chest>();
            chestScript.model = chest;
            chestScript.skin = skin;
            chestScript.resource = (string)c[0];
            chestScript.amount = (int)c[1];
            chestScript.image = new Texture2D(64, 64);
            chestScript.player = player;
            Clips(chest, "closed", 1, "open", 1);
        }

        // A bare solid sphere of radius 2 with no script. Flying bodies stop at it, while agents,
        // which walk in a straight line, go through it.
        Make("Rock", null, -8, 1, 10, 2);
    }

    /// <summary>
    /// The GameObject constructor adds every object made here to the scene at once. The position is
    /// relative to the parent when one is given, and a radius of 0 or less adds no collider.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, float radius = 0)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, z);
        if (radius > 0)
            o.AddComponent<Collider>().radius = radius;
        return o;
    }

    static GameObject Body(GameObject prefab, float radius, float mass)
    {
        prefab.AddComponent<Rigidbody>().mass = mass;
        prefab.AddComponent<Collider>().radius = radius;
        return prefab;
    }

    /// <summary>
    /// The two monster prefabs differ only in collider radius and walking speed. Each agent stops 2
    /// units short of its destination.
    /// </summary>
    static GameObject Monster(string name, float radius, float speed)
    {
        GameObject monster = Engine.Prefab(name);
        monster.AddComponent<Enemy>();
        NavMeshAgent agent = monster.AddComponent<NavMeshAgent>();
        agent.speed = speed;
        agent.stoppingDistance = 2;
        monster.AddComponent<Collider>().radius = radius;
        Sounds(monster, 1.5f, 0.5f); // growl, sword
        Clips(monster, "idle", 1, "run", 1, "melee_attack_1", 1, "knock_over", 1);
        return monster;
    }

    /// <summary>
    /// Adds one AudioSource per length, in argument order, which is also the order GetComponents
    /// returns them in.
    /// </summary>
    static void Sounds(GameObject o, params float[] lengths)
    {
        foreach (float length in lengths)
            o.AddComponent<AudioSource>().length = length;
    }

    /// <summary>
    /// Arguments come in name and length pairs. Convert.ToSingle accepts a length boxed as int or
    /// as float, so both 1 and 0.8f work. An odd count throws on the last name.
    /// </summary>
    static void Clips(GameObject o, params object[] namesAndLengths)
    {
        Animation animation = o.AddComponent<Animation>();
        for (int i = 0; i < namesAndLengths.Length; i += 2)
            animation.AddClip((string)namesAndLengths[i], Convert.ToSingle(namesAndLengths[i + 1]));
    }
}

public static class Host
{
    /// <summary>
    /// Resets the time scale and the quit flag, registers the one level and builds it. It then
    /// steps one frame so every Start runs and the first screen is drawn before anything is
    /// printed.
    /// </summary>
    public static void Start()
    {
        Time.timeScale = 1;
        Engine.quit = false;
        Engine.levels = new[] { new KeyValuePair<string, Action>("Level0", Level.Build) };
        Engine.Load(0);
        Engine.Frame();
    }

    // Runs one command of input: one frame, or as many as "wait" asks for.
    public static void Do(string line)
    {
        // An empty or unknown command prints the help and still steps one frame. A missing
        // argument, or a number that does not parse, throws.
        string[] words = line.Trim().Split(' ');
        int frames = 1;
        switch (words[0])
        {
            // The engine clears these input sets at the end of each frame, so press, hold and axis
            // last for the next frame only. During a wait, only the first frame sees them.
            case "press": Input.keys.Add(words[1]); break;
            case "hold": Input.buttons.Add(words[1]); break;
            case "axis": Input.axes[words[1]] = Number(words[2]); break;
            // Everything after "click " is the button text, spaces included. The engine clears it
            // after the first OnGUI pass.
            case "click": Input.click = line.Trim().Substring(6); break;
            // Converts seconds into 0.02 s frames, rounding halves to even. For example, wait 1
            // gives 50 frames, and wait 0.01 gives 0.5, which rounds to 0, so no frame runs.
            case "wait": frames = (int)Math.Round(Number(words[1]) / 0.02f); break;
            case "goto": GameObject.Find("Player").transform.position = Point(words); break;
            case "aim":
                if (Camera.main.GetComponent<MouseLook>().enabled)
                    Camera.main.transform.LookAt(Point(words));
                break;
            case "look":
                // Prints every object in the level with its world position and the first clip
                // playing, or nothing after it when the object has no Animation.
                foreach (GameObject o in Engine.scene)
                    Console.WriteLine("{0} {1} {2}", o.name, o.transform.position, o.animation == null ? "" : o.animation.Playing());
                break;
            default: Console.WriteLine("commands: press KEY, hold BUTTON, axis NAME VALUE, click TEXT, wait SECONDS, goto X Y Z, aim X Y Z, look"); break;
        }
        // Stops early once a frame sets quit, so no frame runs after Application.Quit.
        for (int i = 0; i < frames && !Engine.quit; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Uses the invariant culture, so a dot is the decimal mark whatever the machine's locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
    static Vector3 Point(string[] words) { return new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); }

    static void Main()
    {
        Start();
        string shown = null, line = "";
        while (line != null && !Engine.quit)
        {
            // Prints the screen only when its text changes, followed by a blank line. Because
            // shown starts as null, the first screen always prints, even an empty one. The loop
            // ends when input ends or the game quits.
            string now = string.Join("\n", Engine.screen);
            if (now != shown)
                Console.WriteLine((shown = now) + "\n");
            line = Console.ReadLine();
            if (line != null)
                Do(line);
        }
    }
}

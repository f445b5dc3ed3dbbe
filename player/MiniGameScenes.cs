// The three mini-game scenes ("jumper", "runner", "smith") as the player builds them: the objects,
// components, prefabs, colliders, cameras and the linker each game leaves for main. No behaviour: the
// scripts (JumperManager, RunnerManager, SmithingMinGameManager, the cameras, the linkers) do the work.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scenes
{
    static GameObject MgObj(string name, Transform parent = null, Vector3? pos = null, Vector3? scale = null,
        string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (pos.HasValue) go.transform.localPosition = pos.Value;
        if (scale.HasValue) go.transform.localScale = scale.Value;
        if (tag != null) go.tag = tag;
        go.SetActive(active);
        return go;
    }

    // A box (its object's scale as size); a trigger when the scripts count it rather than hit it.
    static GameObject MgBox(GameObject go, bool trigger = false)
    {
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static T MgAdd<T>(string name, Transform parent, Vector3? pos = null) where T : Component =>
        MgObj(name, parent, pos).AddComponent<T>();

    // A serialized (possibly private) field, as the scene file sets it.
    static void MgSet(Component c, string field, object value) =>
        c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);

    // The camera the scripts and taps go through (Camera.main).
    static GameObject MgCamera(Vector3 pos, Quaternion rot, float size)
    {
        var cam = MgObj("Main Camera", null, pos, tag: "MainCamera");
        cam.transform.rotation = rot;
        cam.AddComponent<Camera>().orthographicSize = size;
        return cam;
    }

    // The scene's sound effects (main's are gone with main): the pool and the manager that plays them.
    static void MgSounds()
    {
        MgObj("AudioSourcePoolManager").AddComponent<AudioSourcePoolManager>();
        Sounds(null);
    }

    // The game over panel the managers fill and scale in: Outcome, Gold/Text, and the take-gold button.
    static Transform MgGameOver(Transform canvas, UnityAction takeGold)
    {
        var panel = MgObj("GameOver", canvas, scale: Vector3.zero, active: false).transform;
        MgAdd<Text>("Outcome", panel);
        MgAdd<Text>("Text", MgObj("Gold", panel).transform);
        MgAdd<Button>("TakeGold", panel).onClick.AddListener(takeGold);
        return panel;
    }

    // "jumper": the player runs right on ground segments (prefab) and jumps (any tap) over the low
    // obstacles; a high obstacle (same prefab, 5 higher) must be run under. Passing one scores.
    public static void Jumper()
    {
        var player = MgBox(MgObj("Player", null, new Vector3(-9, 0, 0)));
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        var game = player.AddComponent<JumperManager>();
        game.velocity = 5f;

        // ground: 20 long, its top at the player's feet (y -0.5); the scene's first piece, then the prefab
        var groundSize = new Vector3(20, 4, 4);
        MgBox(MgObj("Ground", null, new Vector3(-5, -2.5f, 0), groundSize, "Ground"));
        var segment = MgBox(MgObj("GroundSegment", null, null, groundSize, "Ground"));
        Host.MakePrefab(segment);
        game.prefab = segment;

        // obstacle, placed at y -0.35 (to jump over) or 4.65 (to run under): the block, a reward above
        // it (reached by jumping the low one) and one under it (reached by running under the high one)
        var obstacle = MgObj("JumperObstacle");
        MgBox(MgObj("Block", obstacle.transform, Vector3.zero, new Vector3(1, 2, 1), "Obstacle"));
        MgBox(MgObj("RewardAbove", obstacle.transform, new Vector3(0, 3.5f, 0), new Vector3(0.5f, 3, 1), "Reward"), true);
        MgBox(MgObj("RewardBelow", obstacle.transform, new Vector3(0, -4.65f, 0), new Vector3(0.5f, 1, 1), "Reward"), true);
        Host.MakePrefab(obstacle);
        game.obstacle = obstacle;

        // the camera stays 4 ahead, 15 up, 30 back, looking at the runner
        var cam = MgCamera(new Vector3(-5, 15, -30), Quaternion.LookRotation(new Vector3(-4, -15, 30)), 8f);
        cam.AddComponent<JumperCameraFollow>().target = player.transform;

        var canvas = MgObj("Canvas");
        canvas.AddComponent<Canvas>();
        MgSet(game, "distanceText", MgAdd<Text>("Distance", canvas.transform));
        MgSet(game, "velocityText", MgAdd<Text>("Velocity", canvas.transform));
        MgSet(game, "scoreText", MgAdd<Text>("Score", canvas.transform));
        MgSet(game, "gameOverPanel", MgGameOver(canvas.transform, game.TakeGold));

        MgSounds();
        MgObj("JumperLinker").AddComponent<JumperLinker>();
    }

    // "runner": the player runs right along three lanes (z -3, 0, 3) of a road made of 40-long pieces
    // (prefabs[1], with coins in every lane); obstacles (prefabs[0]) block a lane. The camera comes from
    // behind as fast as the player: held up by an obstacle, the player is overtaken and the game is over.
    public static void Runner()
    {
        var player = MgBox(MgObj("Player", null, new Vector3(-6, 0, 0)));
        player.AddComponent<Rigidbody>();
        var game = player.AddComponent<RunnerManager>();
        game.velocity = 6f;

        GameObject Road(string name)
        {
            var road = MgObj(name);
            MgBox(MgObj("Ground", road.transform, new Vector3(0, -1, 0), new Vector3(40, 1, 10), "Ground"));
            for (int x = -15; x <= 15; x += 10)
                for (int z = -3; z <= 3; z += 3)
                    MgBox(MgObj("Coin", road.transform, new Vector3(x, 0, z), new Vector3(0.5f, 0.5f, 0.5f), "Reward"), true);
            return road;
        }
        Road("Road");
        var roadPrefab = Road("RoadPiece");
        Host.MakePrefab(roadPrefab);
        var obstacle = MgBox(MgObj("RunnerObstacle", null, null, new Vector3(1, 2, 2), "Obstacle"));
        Host.MakePrefab(obstacle);
        game.prefabs = new[] { obstacle, roadPrefab };

        // behind the player, 3 up, looking along the road (+x); lane z +3 is on the left of the screen
        var cam = MgCamera(new Vector3(-14, 3, 0), Quaternion.Euler(0, 90, 0), 8f);
        var follow = cam.AddComponent<CameraFollow>();
        follow.target = player.transform;
        follow.targetVelocity = game.velocity;

        var canvas = MgObj("Canvas");
        canvas.AddComponent<Canvas>();
        MgSet(game, "scoreText", MgAdd<Text>("Score", canvas.transform));
        MgSet(game, "gameOverPanel", MgGameOver(canvas.transform, game.TakeGold));
        MgAdd<Button>("Left", canvas.transform).onClick.AddListener(game.BankLeft);
        MgAdd<Button>("Right", canvas.transform).onClick.AddListener(game.BankRight);

        MgSounds();
        MgObj("RunnerLinker").AddComponent<RunnerLinker>();
    }

    // "smith": an indicator sweeps a bar (local x -150..150, a second each way); a click (the Anvil
    // button) while it is between the two boundaries scores and adds a second, else takes one away.
    // 30 seconds on the clock.
    public static void Smith()
    {
        MgCamera(new Vector3(0, 0, -10), Quaternion.identity, 5f);
        var game = MgObj("SmithingGame").AddComponent<SmithingMinGameManager>();

        var canvas = MgObj("Canvas");
        canvas.AddComponent<Canvas>();
        var c = canvas.transform;
        var bar = MgObj("Bar", c, new Vector3(0, -200, 0)).transform;
        game.redBgLeft = MgAdd<Image>("RedLeft", bar).rectTransform;
        game.greenBg = MgAdd<Image>("Green", bar).rectTransform;
        game.redBgRight = MgAdd<Image>("RedRight", bar).rectTransform;
        game.leftBoundary = MgObj("LeftBoundary", bar).transform;
        game.rightBoundary = MgObj("RightBoundary", bar).transform;
        game.indicator = MgAdd<Image>("Indicator", bar, new Vector3(-150, 0, 0)).transform;

        // the item being forged flies in from the left, fills up, flies out to the right
        game.startPos = MgObj("StartPos", c, new Vector3(-600, 100, 0)).transform;
        game.targetPos = MgObj("TargetPos", c, new Vector3(0, 100, 0)).transform;
        game.endPos = MgObj("EndPos", c, new Vector3(600, 100, 0)).transform;
        game.itemImage = MgAdd<Image>("Item", c, new Vector3(-600, 100, 0));
        MgAdd<Image>("Image", game.itemImage.transform);
        game.sprites = new Sprite[10];
        for (int i = 0; i < game.sprites.Length; i++) game.sprites[i] = new Sprite { name = "Item" + i };

        game.scoreText = MgAdd<Text>("Score", c);
        game.timeText = MgAdd<Text>("Time", c);
        MgAdd<Button>("Anvil", c).onClick.AddListener(game.Click);
        game.gameOverPanel = MgGameOver(c, game.TakeGold);

        // the hammer strikes the anvil: sparks
        var anvil = MgBox(MgObj("Anvil", null, new Vector3(0, -1, 0), new Vector3(2, 1, 1), "ForgeAnvil"));
        var hammer = MgBox(MgObj("Hammer", null, new Vector3(0, 0, 0), new Vector3(0.5f, 1, 0.5f)), true);
        hammer.AddComponent<SmitherCollisionDetector>().sparks = MgAdd<ParticleSystem>("Sparks", anvil.transform);

        MgSounds();
        MgObj("SmithingLinker").AddComponent<SmithingLinker>();
    }
}

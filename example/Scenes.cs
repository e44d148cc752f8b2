// The host's part that the engine's scene files and prefabs would hold: the three scenes, by build
// index, built in code. Prefabs wait under an inactive holder; clips, materials and art are blank
// placeholders with names.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

public static class Scenes
{
    /// <summary>
    /// A scene's build index is its place in this list: 0 is the menu, 1 the game with AR, and 2
    /// the game without it.
    /// </summary>
    public static void Register()
    {
        Engine.scenes.Add(Menu);
        Engine.scenes.Add(() => Game(true));
        Engine.scenes.Add(() => Game(false));
        // The phone is held up, tilted 35 degrees down.
        Input.gyro.attitude = Quaternion.Euler(55, 0, 0);
    }

    // Sets a field, private or not, as the engine does from scene data.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The parent is set before the local values, so x, y, z and size are relative to it. Size is a
    /// uniform scale.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, float size = 1)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        g.transform.localScale = new Vector3(size, size, size);
        return g;
    }

    static Transform PrefabHolder()
    {
        // The holder is inactive, so nothing under it Awakes, Updates, collides or is found until
        // Instantiate copies it out as a live object.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        return holder.transform;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        // Text defaults to empty, which Report treats as not shown until a script writes to it.
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns the same object, so it can be hidden as it is built.
    /// </summary>
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static Collider Box(GameObject g, bool trigger = false)
    {
        // In this engine a Collider is a box the size of the object's world scale. It is solid
        // unless made a trigger.
        var box = g.AddComponent<Collider>();
        box.isTrigger = trigger;
        return box;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Builds a new list with new materials on each call, so no two scripts share them.
    /// </summary>
    static List<Material> Materials() =>
        new List<Material> { new Material { name = "Red" }, new Material { name = "Green" }, new Material { name = "Blue" } };

    static void Menu()
    {
        // The menu camera stands 1 up and 3 back from the origin.
        Make("Camera", null, 0, 1, -3).AddComponent<Camera>();
        var menu = Make("Menu").AddComponent<MainMenuNavigation>();
        menu.MainMenu = Make("Main Menu");
        // Options starts hidden, so its title appears in the report only when a script shows it.
        menu.Options = Hidden(Make("Options"));
        Label("Options Title", menu.Options.transform, "Options");
        // The score labels sit under Main Menu, so they leave the report whenever Main Menu is
        // hidden.
        Set(menu, "highScoreText", Make("High Score", menu.MainMenu.transform).AddComponent<TextMeshProUGUI>());
        Set(menu, "StreakText", Make("Best Streak", menu.MainMenu.transform).AddComponent<TextMeshProUGUI>());

        // The title marble prefab, 0.1 across, waits in its own inactive holder. TitleSpawner,
        // placed 1 up, gets it as its object to spawn.
        var marble = Make("Title Marble", PrefabHolder(), size: 0.1f);
        var title = marble.AddComponent<TitleMarbles>();
        Set(title, "materials", Materials());
        Set(title, "rend", marble.AddComponent<Renderer>());
        Make("Title Spawner", null, 0, 1, 0).AddComponent<TitleSpawner>().objectTospawn = marble;
    }

    /// <summary>
    /// With ar, the camera sits under an AR session origin and the play area becomes a prefab for
    /// the manager to place. Without ar, the play area stands 1.6 ahead and GyroCamera turns the
    /// camera.
    /// </summary>
    static void Game(bool ar)
    {
        Transform prefabs = PrefabHolder();
        Transform origin = ar ? Make("AR Session Origin").AddComponent<ARSessionOrigin>().transform : null;

        // The device: the player's small collider, and the launcher whose local z is the throw depth.
        var camera = Make("Main Camera", origin, 0, 1.4f, 0, 0.1f);
        // Tagged MainCamera, the tag that Unity's Camera.main looks up.
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(35, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<Player>();
        Box(camera);
        // The camera's body has no gravity, so it never falls. It still lets the engine test the
        // camera's box against others, because a pair is tested only when one side has a
        // Rigidbody.
        camera.AddComponent<Rigidbody>().useGravity = false;
        if (!ar) camera.AddComponent<GyroCamera>();
        // The launcher's world scale is 0.1 times 10, which is 1. Its local z of 0.3 is scaled by
        // the camera's 0.1, so it sits 0.03 ahead of the camera in world units.
        var launcher = Make("Marble Launcher", camera.transform, 0, 0, 0.3f, 10).AddComponent<MarbleLauncher>();
        launcher.gameObject.AddComponent<AudioSource>();
        launcher.throwSfx = Clip("Throw");
        // The marble prefab is 0.05 across, with a solid box and a Rigidbody that keeps its
        // default gravity.
        var marble = Make("Marble", prefabs, size: 0.05f);
        marble.tag = "Marble";
        var marbleScript = marble.AddComponent<Marble>();
        Set(marbleScript, "materials", Materials());
        Set(marbleScript, "rend", marble.AddComponent<Renderer>());
        marble.AddComponent<Rigidbody>();
        Box(marble);
        Set(launcher, "marblePrefab", marble);

        var manager = Make("Game State Manager").AddComponent<GameStateManager>();
        Set(manager, "audio", manager.gameObject.AddComponent<AudioSource>());
        Set(manager, "low", Clip("Beep Low"));
        Set(manager, "high", Clip("Beep High"));
        var music = Make("Music").AddComponent<AudioSource>();
        music.clip = Clip("Music");
        Set(manager, "backgroundMusic", music);
        Set(manager, "countDownLimit", 3f);

        Transform canvas = Make("Canvas").transform;
        // Text Box starts empty and is reported once the manager writes to it.
        Set(manager, "textBox", Label("Text Box", canvas));
        // These labels already hold text, so Report prints them as soon as the manager shows them.
        Set(manager, "playButton", Hidden(Label("Play Button", canvas, "Play").gameObject));
        Set(manager, "boundaryUI", Hidden(Label("Boundary Warning", canvas, "Step out of the play area").gameObject));
        // Hidden, so Score and GameTimer under it get no Awake, Start or Update until the manager
        // activates it.
        var gameplay = Hidden(Make("Gameplay UI", canvas));
        Set(manager, "gameplayUI", gameplay);
        var score = gameplay.AddComponent<Score>();
        Set(score, "scoreText", Label("Score", gameplay.transform));
        var streak = Make("Streak", gameplay.transform).AddComponent<TextMeshProUGUI>();
        streak.gameObject.AddComponent<Animator>().enabled = false;
        Set(score, "streakText", streak);
        Set(gameplay.AddComponent<GameTimer>(), "timerText", Label("Timer", gameplay.transform));
        // Score UI starts hidden, while Score Screen stays live holding references to it and its
        // labels.
        var scoreUI = Hidden(Make("Score UI", canvas));
        var scoreScreen = Make("Score Screen", canvas).AddComponent<ScoreScreen>();
        Set(scoreScreen, "scoreUI", scoreUI);
        Set(scoreScreen, "yourScore", Label("Your Score", scoreUI.transform));
        Set(scoreScreen, "highScore", Label("Best Score", scoreUI.transform));

        // The play area: a floor disc, the boundary around it and the leader moving on it.
        var area = Make("Play Area", ar ? prefabs : null, 0, 0, ar ? 0 : 1.6f);
        var circle = area.AddComponent<CircleSpawner>();
        circle.circleRadius = 0.5f;
        var floor = Make("Play Area Floor", area.transform);
        // The floor's solid box is a unit cube centred on the area, so it spans heights from 0.5
        // below the area's position to 0.5 above it.
        Box(floor);
        floor.AddComponent<BaseCollisionDetection>();
        floor.AddComponent<Renderer>();
        var boundary = Make("Boundary", area.transform);
        boundary.tag = "Boundary";
        // The boundary is a trigger of the same size, so objects pass through it and get only
        // enter and exit messages.
        Box(boundary, true);
        Set(circle, "playAreaObject", floor);
        Set(circle, "boundary", boundary);
        var spawner = area.AddComponent<RandomTimeCircleSpawner>();
        spawner.spawnArea = circle;
        spawner.spawnTimings = area.AddComponent<RandomRangeTimer>();
        spawner.ObjectToSpawn = Leader(prefabs);

        // The start sparkles sit 0.5 up and 1.6 ahead, 0.2 across, with PlayOnce on them.
        var sparkles = Make("Start Sparkles", null, 0, 0.5f, 1.6f, 0.2f);
        sparkles.AddComponent<Renderer>();
        sparkles.AddComponent<PlayOnce>();

        // Everything below is built only for the AR scene.
        if (!ar) return;
        Make("AR Session").AddComponent<ARSession>();
        origin.gameObject.AddComponent<ARPlaneManager>();
        Make("Event System").AddComponent<EventSystem>();
        var plane = Make("Detected Floor", origin, 0, -0.005f, 0);
        // A slab 10 by 0.01 by 10 centred at -0.005, so its top face lies at height 0 in the
        // origin's space.
        plane.transform.localScale = new Vector3(10, 0.01f, 10);
        plane.tag = "Plane";
        // Layer 8 lets a raycast mask pick this slab: a mask of 1 << 8, which is 256, includes it.
        plane.layer = 8;
        plane.AddComponent<ARPlane>();
        Box(plane);
        Set(manager, "playAreaPrefab", area);
        // A second slab of the same size, kept inactive as the manager's floorPlane prefab.
        var floorPlane = Make("Floor", prefabs, 0, -0.005f, 0);
        floorPlane.transform.localScale = new Vector3(10, 0.01f, 10);
        Box(floorPlane);
        Set(manager, "floorPlane", floorPlane);
    }

    // The leader: a hit trigger at the head, a solid body and the hair.
    static GameObject Leader(Transform prefabs)
    {
        // Built under the inactive holder, so only copies made from it take part in the game.
        var leader = Make("Leader", prefabs);
        var brain = leader.AddComponent<LeaderBrain>();
        leader.AddComponent<AudioSource>();
        brain.audio = leader.AddComponent<AudioToPlay>();
        // Each outcome has a list of exactly one clip.
        brain.audio.Fail = new List<AudioClip> { Clip("Leader Fail") };
        brain.audio.Success = new List<AudioClip> { Clip("Leader Success") };
        brain.speech = leader.AddComponent<Animator>();
        brain.twitter = leader.AddComponent<ParticleSystem>();
        // The head box is 0.3 across, centred at 0.75, so it spans heights 0.6 to 0.9. It rests
        // right on the body, which is 0.6 tall, centred at 0.3, and spans 0 to 0.6.
        var head = Make("Leader Head", leader.transform, 0, 0.75f, 0, 0.3f);
        Box(head, true);
        // Both head and body carry ColliderInteracted, but only the head is a trigger; the body is
        // solid.
        head.AddComponent<ColliderInteracted>();
        head.AddComponent<Renderer>();
        var body = Make("Leader Body", leader.transform, 0, 0.3f, 0);
        body.transform.localScale = new Vector3(0.3f, 0.6f, 0.3f);
        Box(body);
        body.AddComponent<ColliderInteracted>();
        // The hair spans heights 0.85 to 1.05 and has no collider, so nothing can hit it.
        var hair = Make("Hair", leader.transform, 0, 0.95f, 0, 0.2f);
        var openClose = hair.AddComponent<OpenCloseHair>();
        openClose.hair = hair.AddComponent<Animator>();
        // The hair has its own timer, separate from the one the spawner uses.
        openClose.spawnTimings = hair.AddComponent<RandomRangeTimer>();
        hair.AddComponent<Renderer>();
        return leader;
    }
}

// The start, playing Unity's part: builds the Game scene in code (the scene file is not in this
// code), steps the engine stand-in's loop and runs typed commands.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scenes 0 "Menu" (empty: the menu is not in this code) and 1 "Game", and the commands.
/// </summary>
public static class Host
{
    /// <summary>
    /// The HUD and dialogs with what each holds, named after GameController's fields.
    /// </summary>
    private const string Ui = "HUD:lblLivesCount,lblLevelTime,levelLabel;dialogLevelCompleted:highscoreMark," +
        "lblStarsScore,lblFrontFlipsScore,lblBackFlipsScore,lblLevelFinishedScore,lblTotalScore,lblLevelFinishedTime;" +
        "dialogLevelFailed:lblCurrentMoney,lblContinueAtCost,dialogLblMessage;dialogLevelPaused:;dialogAdPaused:;dialogLoading:";

    private static bool isMobile;

    static void Main(string[] args)
    {
        Start(args.Contains("mobile"));
        for (string line; (line = Console.ReadLine()) != null;)
            Console.Write(Do(line));
    }

    public static void Start(bool mobile)
    {
        isMobile = mobile;
        Engine.scenes = new() { ("Menu", () => { }), ("Game", BuildGame) };
        // Scenes are list positions, so index 1 is the Game scene built by BuildGame; Engine runs
        // scenes[pending].build() at the start of its next frame.
        SceneManager.LoadScene(1);
        // Step(frame) runs exactly one frame, because 0.02 / 0.02 rounds to 1, so the scene gets
        // built and its behaviours get Awake, Start and their first updates.
        Engine.Step(Engine.frame);
    }

    /// <summary>
    /// Runs one command and gives what it prints.
    /// </summary>
    public static string Do(string line)
    {
        // The line splits into at most three words, so the third keeps its spaces: "send
        // GameController SetLean 1" gives send, GameController and "SetLean 1".
        string[] words = line.Split(' ', 3);
        try
        {
            // Step runs Math.Round(seconds / 0.02) frames, so "run 0.5" runs 25 frames.
            if (words[0] == "run")
                Engine.Step(float.Parse(words[1]));
            else if (words[0] == "send")
            {
                string[] call = words[2].Split(' ');
                // Without a number the argument is null, and SendMessage passes no argument to a
                // parameterless method.
                Find(words[1]).SendMessage(call[0], call.Length > 1 ? float.Parse(call[1]) : null);
            }
            else if (words[0] == "touch" || words[0] == "leave")
            {
                GameObject a = Find(words[1]);
                GameObject b = Find(words[2]);
                Contact(words[0] == "touch", a, b);
                Contact(words[0] == "touch", b, a);
            }
            else if (words[0] == "axis")
                Input.axes[words[1]] = float.Parse(words[2]);
            else
                return words[0] == "show" ? Show() : "bad command: " + line + "\n";
            // Every command except show prints nothing when it succeeds.
            return "";
        }
        catch (Exception e)
        {
            // SendMessage calls through MethodInfo.Invoke, which wraps the method's exception in a
            // TargetInvocationException, so the inner message is the one shown.
            return "error: " + (e.InnerException ?? e).Message + "\n";
        }
    }

    /// <summary>
    /// GameObject.Find skips inactive objects and those under an inactive parent, so commands
    /// cannot reach hidden dialogs.
    /// </summary>
    private static GameObject Find(string path) => GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);

    /// <summary>
    /// Both sides of a contact get the message, each naming the other: touch sends OnTriggerEnter
    /// with the other's Collider, and leave sends OnCollisionExit with a Collision holding the
    /// other's transform.
    /// </summary>
    private static void Contact(bool touch, GameObject target, GameObject other) =>
        target.SendMessage(touch ? "OnTriggerEnter" : "OnCollisionExit",
            touch ? other.GetComponent<Collider>() : new Collision { transform = other.transform });

    private static string Show()
    {
        var screen = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        // Active lists only active objects, parents before children, so hidden dialogs and their
        // labels stay out of the listing.
        foreach (GameObject shown in Engine.Active(Engine.roots))
        {
            string path = shown.name;
            // The path is built upward from the object, giving names such as
            // Canvas/HUD/lblLivesCount.
            for (Transform parent = shown.transform.parent; parent != null; parent = parent.parent)
                path = parent.gameObject.name + "/" + path;
            if (shown.GetComponent<Text>())
                screen.AppendLine(path + ": " + shown.GetComponent<Text>().text);
            else if (shown.name.StartsWith("dialog") || shown.name.StartsWith("highscore"))
                screen.AppendLine("shown " + path);
            if (shown.GetComponent<Slider>())
                screen.AppendLine("slider " + shown.GetComponent<Slider>().value.ToString("F3"));
        }
        // Instantiate names the copy of the Bike prefab "Bike(Clone)"; with no copy in the scene
        // the line ends right after "bike ".
        screen.AppendLine("bike " + GameObject.Find("Bike(Clone)")?.transform.position);
        // Camera.main finds the active camera tagged MainCamera.
        return screen.AppendLine("camera " + Camera.main?.transform.position).ToString();
    }

    private static void BuildGame()
    {
        var prefabs = new GameObject("Prefabs");
        // Only this root is inactive, which keeps the templates out of the frame loop and out of
        // Find; its children stay active themselves, so Instantiate, which copies each object's
        // own active flag and moves the copy to the root, gives active copies.
        prefabs.SetActive(false);
        var controller = new GameObject("GameController");
        var game = controller.AddComponent<GameController>();
        controller.AddComponent<MotorbikeUIController>();
        var indicators = controller.AddComponent<LevelIndicatorsController>();
        // Engine calls Start and the updates only on enabled behaviours, but it calls Awake on
        // this one anyway.
        indicators.enabled = false;
        game.IsMobile = isMobile;
        game.levelPrefabs = Enumerable.Range(1, 36).Select(i => BuildLevel(prefabs, "Level" + i)).ToArray();
        game.motoPrefabs = new[] { BuildBike(prefabs) };

        var canvas = new GameObject("Canvas");
        // Each Ui entry "panel:label,label" makes a panel under Canvas and its labels under that
        // panel; "dialogLevelPaused:" yields no labels because empty entries are removed.
        foreach (string[] panel in Ui.Split(';').Select(p => p.Split(':')))
        {
            GameObject holder = Fill(game, Child(canvas, panel[0], 0, 0));
            foreach (string label in panel[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
                Fill(game, Child(holder, label, 0, 0));
        }
        // Fill has set dialogLblMessage by now, so Ui must keep listing it.
        game.dialogLblMessage.gameObject.AddComponent<DeactivateMe>();
        game.dialogLblMessage.gameObject.AddComponent<Animator>();

        GameObject progress = Child(canvas, "progress", 0, 0);
        indicators.playerProgress = progress.AddComponent<Slider>();
        indicators.handleSlideArea = Rect(progress, "slide_area");
        // rect is a field, so this assignment changes the stored struct in place.
        indicators.handleSlideArea.rect.width = 400;
        indicators.coinIndicatorPrefab = Rect(indicators.handleSlideArea.gameObject, "coin_marker");
        indicators.checkpointIndicatorPrefab = Rect(indicators.handleSlideArea.gameObject, "checkpoint_marker");

        // Camera.main looks for this tag.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<SmoothFollow>();
        new GameObject("snap_emitter").AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Sets the field named after the object to it or its new label; dialogs start hidden.
    /// </summary>
    private static GameObject Fill(GameController game, GameObject target)
    {
        // GetField sees only public fields; a name that matches none sets nothing, but the object
        // is still placed and shown or hidden.
        FieldInfo field = typeof(GameController).GetField(target.name);
        // Text fields get a new Text component on the object, and other fields get the object
        // itself.
        field?.SetValue(game, field.FieldType == typeof(Text) ? target.AddComponent<Text>() : target);
        // Dialogs and highscoreMark start inactive, and everything else starts active.
        target.SetActive(!target.name.StartsWith("dialog") && !target.name.StartsWith("highscore"));
        return target;
    }

    private static GameObject BuildLevel(GameObject prefabs, string name)
    {
        GameObject level = Child(prefabs, name, 0, 0);
        GameObject coins = Child(level, "coins", 0, 0);
        for (int i = 1; i <= 3; i++)
            Box(Child(coins, "coin" + i, i * 40, 3), true).AddComponent<CoinRotator>();
        GameObject points = Child(level, "checkpoints", 0, 0);
        Child(points, "level_start", 0, 0);
        Box(Child(points, "Checkpoint", 100, 1.5f), true).AddComponent<Checkpoint>();
        Box(Child(Child(points, "finish", 200, 0), "finish trigger", 0, 1.5f), true);
        // Box returns the object, whose solid collider is then widened to 1000 along x.
        Box(Child(level, "ground", 100, -1), false).GetComponent<Collider>().size = new Vector3(1000, 1, 1);
        GameObject plank = Box(Child(level, "plank", 50, 0), false);
        plank.AddComponent<GameObjectSnapper>().snappingGameObject = plank;
        // Component.tag writes the object's tag, so the car is tagged Car, which matches the
        // bike's overtakenVehiclesTag.
        Box(Child(level, "car", 25, 1.5f), false).AddComponent<Overtakee>().tag = "Car";
        return level;
    }

    private static GameObject BuildBike(GameObject prefabs)
    {
        // In the prefab the bike's world position is (0, 1, 0), and the one-argument Instantiate
        // copies that position.
        GameObject bike = Child(prefabs, "Bike", 0, 1);
        bike.AddComponent<Rigidbody>();
        bike.AddComponent<AudioSource>();
        bike.AddComponent<Overtaker>().overtakenVehiclesTag = "Car";
        bike.AddComponent<Motorcycle_Controller>();
        // Motorcycle_Controller.COM finds the child by the name "body"; the trigger collider
        // beneath it carries BodyTrigger.
        Box(Child(Child(bike, "body", 0, 0.5f), "body_trigger", 0, 0), true).AddComponent<BodyTrigger>();
        Child(bike, "rear_wheel", -0.6f, -0.4f).tag = "rear_wheel";
        return bike;
    }

    private static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var child = new GameObject(name);
        // SetParent also removes the child from Engine.roots; with false it does not restore the
        // old world position, and the next line makes (x, y, 0) an offset from the parent.
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    private static RectTransform Rect(GameObject parent, string name)
    {
        // The new object already has a Transform, and adding RectTransform replaces it as the
        // first component, so transform returns the RectTransform.
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent.transform, false);
        return rect;
    }

    private static GameObject Box(GameObject target, bool isTrigger)
    {
        // Trigger boxes react to the touch command, while solid ones (isTrigger false) are what
        // BodyTrigger counts as a crash.
        target.AddComponent<Collider>().isTrigger = isTrigger;
        return target;
    }
}

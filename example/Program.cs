/*
 * Runs the game from the command line. Boot starts the engine with three scenes that are built in
 * code, runs one frame and prints the state. Each argument is then a step. A number advances time
 * by whole 0.1-second frames. Any other text first finishes any pending scene load, then goes as a
 * button name to whichever of GameManager, LevelSelection or MainMenu the current scene holds.
 * After every step, Show prints the active objects and the prefs.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each frame is 0.1 s of real time; Engine.Frame multiplies it by Time.timeScale for game
    /// time.
    /// </summary>
    const float frameTime = 0.1f;

    public static void Main(string[] args)
    {
        Boot();
        // Stops at the first step after which Application.Quit has set Engine.quit, so any later
        // arguments are ignored.
        foreach (var step in args)
        {
            if (!Step(step)) break;
        }
    }

    public static void Boot()
    {
        // The order sets the indices that Application.LoadLevel uses: MainMenu is 0,
        // LevelSelection 1 and Level1 2. Engine.Start clears prefs, resets timeScale and builds
        // scene 0 at once.
        Engine.Start(("MainMenu", MainMenuScene), ("LevelSelection", LevelSelectionScene), ("Level1", Level1Scene));
        // One frame runs the first scene's Start and Update methods before anything is printed.
        Engine.Frame(frameTime);
        Show("start");
    }

    public static bool Step(string step)
    {
        // Parsing uses the invariant culture, so "1.4" reads the same in every locale; that gives
        // round(14) = 14 frames, and anything under half a frame runs none.
        if (float.TryParse(step, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            for (var n = (int)MathF.Round(seconds / frameTime); n > 0; n--) Engine.Frame(frameTime);
        }
        else
        {
            // Frame returns true only when it has just loaded a pending scene. The loop therefore
            // keeps going until the load is done and the new scene has had one frame of Start and
            // Update. It always runs at least one frame, so every button step also advances time
            // by 0.1 s.
            while (Engine.Frame(frameTime)) { }
            var game = Find<GameManager>();
            // The text after "slider=" is the value, e.g. "slider=0.5" sets 0.5; Slider clamps it
            // to [0, maxValue].
            if (step.StartsWith("slider=")) game.slider.value = float.Parse(step[7..], CultureInfo.InvariantCulture);
            else if (step == "Jump")
            {
                // A jump is a press and a release within the same step.
                game.JumpPointerDown();
                game.JumpPointerUp();
            }
            else if (game) game.ButtonClickEvents(step);
            else if (Find<LevelSelection>() is LevelSelection selection) selection.ButtonListeners(step);
            else Find<MainMenu>().ButtonListners(step);
        }
        Show(step);
        return !Engine.quit;
    }

    /// <summary>
    /// Returns the first component of type T across all objects in creation order, inactive ones
    /// included, or null if there is none.
    /// </summary>
    static T Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    static void Show(string step)
    {
        Console.WriteLine($"[{step}] scene {Engine.scene}, time scale {Time.timeScale}");
        // activeInHierarchy also hides children of an inactive parent, such as ReasonText while
        // GameOverPanel is off.
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy)) Console.WriteLine("  " + o.name + Detail(o));
        Console.WriteLine("  prefs: " + string.Join(", ", Engine.prefs.Select(p => p.Key + "=" + p.Value)));
    }

    /// <summary>
    /// The first match wins. Only the object's first MonoBehaviour is tested for the moving types.
    /// "facing" is the rotation applied to (0, 0, 1), so the identity rotation prints (0.0, 0.0,
    /// 1.0).
    /// </summary>
    static string Detail(GameObject o) =>
        o.GetComponent<Text>() is Text text ? ": " + text.text
        : o.GetComponent<Slider>() is Slider slider ? $" = {slider.value:0.#} of {slider.maxValue}"
        : o.GetComponent<MeshRenderer>() is MeshRenderer renderer ? (renderer.enabled ? " (shown)" : " (hidden)")
        : o.GetComponent<MonoBehaviour>() is HumanController or Pathfollower or FishMovements
            ? $" at {o.transform.position} facing {o.transform.rotation * Vector3.forward}" : "";

    /// <summary>
    /// Objects join Engine.objects in creation order, and that order decides which object Find
    /// returns first.
    /// </summary>
    static GameObject Make(string name, bool active = true, string tag = "Untagged", GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag };
        o.SetActive(active);
        if (parent) o.transform.SetParent(parent.transform);
        return o;
    }

    static Text Label(string name, string text, GameObject parent, bool active = true)
    {
        var label = Make(name, active, parent: parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void MainMenuScene()
    {
        Make("Ads").AddComponent<GoogleMobileAdsDemoScript>();
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.rateUsLink = "market://details?id=com.example.shark";
        menu.moreLink = "market://search?q=pub:Example";
    }

    static void LevelSelectionScene()
    {
        Make("Ads").AddComponent<GoogleMobileAdsDemoScript>();
        var selection = Make("LevelSelection").AddComponent<LevelSelection>();
        selection.loading = Make("Loading");
        selection.locks = Enumerable.Range(1, 10).Select(n => Make("Lock" + n)).ToArray();
    }

    static void Level1Scene()
    {
        Make("Ads").AddComponent<GoogleMobileAdsDemoScript>();
        var game = Make("GameManager").AddComponent<GameManager>();
        game.audiosource = game.gameObject.AddComponent<AudioSource>();
        game.snd_lvlComplete = new AudioClip { name = "lvlComplete" };
        game.snd_gameOver = new AudioClip { name = "gameOver" };
        game.camPlaner = Make("CamPlaner");
        game.camPlaner.AddComponent<MeshRenderer>();
        game.gameUI = Make("GameUI");
        game.slider = Make("CamSlider", parent: game.gameUI).AddComponent<Slider>();
        game.healthSlider = Make("HealthSlider", parent: game.gameUI).AddComponent<Slider>();
        // This must be set because a new Slider's maxValue is 1, and values above the cap are
        // clamped to it.
        game.healthSlider.maxValue = 100;
        game.timeText = Label("TimeText", "", game.gameUI);
        game.startText = Label("StartText", "", game.gameUI);
        game.warningText = Label("WarningText", "Your shark is hungry!", game.gameUI, false);
        game.diverShooting = Make("DiverShooting", false);
        game.loading = Make("Loading");
        game.pausePanel = Make("PausePanel", false);
        game.levelComplete = Make("LevelComplete", false);
        game.RateUsDialog = Make("RateUsDialog", false);
        game.gameOverPanel = Make("GameOverPanel", false);
        game.reasonText = Label("ReasonText", "Game over:", game.gameOverPanel);
        // Level 1 to Level 10 all start inactive; the tests expect the chosen one to become
        // active.
        game.levels = Enumerable.Range(1, 10).Select(n => Make("Level " + n, false)).ToArray();
        // The shark's position is never set, so it stays at the origin.
        Make("Shark", tag: "Player").AddComponent<Animation>();
        var path = Make("Path");
        path.transform.position = new Vector3(70, 0, 0);
        foreach (var point in new[] { new Vector3(0, 0, 70), new Vector3(-70, 0, 0), new Vector3(0, 0, 10) })
        {
            // These are world positions, so Path's own (70, 0, 0) does not shift them.
            Make("Point", parent: path).transform.position = point;
        }
        // The Swimmer and the Diver share the one path.
        Make("Swimmer", tag: "Enemy").AddComponent<HumanController>().path = path.transform;
        var diver = Make("Diver");
        diver.AddComponent<Animator>();
        var human = diver.AddComponent<HumanController>();
        human.path = path.transform;
        // The gun is an inactive child of the Diver, so its activeInHierarchy also depends on the
        // Diver.
        human.gun = Make("Gun", false, parent: diver);
        var follower = Make("Whale", tag: "Danger").AddComponent<Pathfollower>();
        follower.path = path.transform;
        var fish = Make("Fish");
        fish.transform.position = new Vector3(0, -5, 30);
        fish.AddComponent<FishMovements>().maxDist = 10;
    }
}

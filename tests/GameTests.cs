/*
 * xUnit tests that drive the game through Program.Step, exactly as command-line arguments would,
 * then check Engine objects, PlayerPrefs and the printed lines. Each test starts from a fresh
 * Program.Boot in the constructor, with Console redirected into a StringWriter for that test. Run
 * returns only the text printed by its own steps. Engine, Time, prefs and Console are static, so
 * parallel runs are turned off for the whole assembly. Tests that call Program.Boot again mid-test
 * reset prefs, time scale and scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const string rateLink = "market://details?id=com.example.shark";
    readonly StringWriter output = new();

    public GameTests()
    {
        // The output is redirected before booting so that the boot's own lines land in output too.
        Console.SetOut(output);
        Program.Boot();
    }

    string Run(params string[] steps)
    {
        // output keeps growing for the whole test; this offset lets Run slice off only its own
        // steps' text.
        var start = output.GetStringBuilder().Length;
        foreach (var step in steps) Program.Step(step);
        return output.ToString()[start..];
    }

    /// <summary>
    /// First throws when no object has the name, and unlike GameObject.Find it also returns
    /// inactive objects.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static T Find<T>(string name) => Find(name).GetComponent<T>();
    static bool Active(string name) => Find(name).activeInHierarchy;

    [Fact]
    public void MainMenuCountsTheLaunchAndOpensItsLinks()
    {
        // A single boot has run MainMenu's first frame, which leaves ratevalue at 2 and RateURL
        // set to the menu's rate link.
        Assert.Equal(2, PlayerPrefs.GetInt("ratevalue"));
        Assert.Equal(rateLink, PlayerPrefs.GetString("RateURL"));
        // This matches only if the interstitial line is printed directly before the URL line.
        Assert.Contains("interstitial shown\nURL opened: " + rateLink, Run("RateUs"));
        Assert.Contains("interstitial shown\nURL opened: market://search?q=pub:Example", Run("More"));
        // Play only requests the load. The 0.1 step is one frame, and at its end Engine.Frame
        // loads the pending scene.
        Run("Play", "0.1");
        Assert.Equal("LevelSelection", Engine.scene);
        Program.Boot();
        // The reboot brings back MainMenu to take "Exit"; Step returns false because quitting set
        // Engine.quit.
        Assert.False(Program.Step("Exit"));
    }

    [Fact]
    public void LevelSelectionUnlocksLevelsAndLoadsTheChosenOne()
    {
        // The Level3 button stores the zero-based 2 and shows Loading; the scene switch happens
        // during the next second of frames.
        Run("Play", "1", "Level3");
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.True(Active("Loading"));
        Run("1");
        Assert.Equal("Level1", Engine.scene);
        // Every level plays inside the Level1 scene; which "Level n" object is active follows the
        // stored choice.
        Assert.True(Active("Level 3"));
        Run("Home", "Play", "Back");
        Assert.True(Active("Loading"));
        Run("1");
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void LocksAreHiddenUpToTheUnlockedLevelAndNoFurther()
    {
        // Prefs set after Boot survive, because Engine.Start clears them only when booting.
        PlayerPrefs.SetInt("UnlockLevel", 3);
        Run("Play", "1");
        // With UnlockLevel 3, six of the ten locks stay active, so 10 − 6 = 4 are hidden.
        Assert.Equal(6, Enumerable.Range(1, 10).Count(n => Active("Lock" + n)));
        Program.Boot();
        // A value above ten still has to leave none of the ten locks active.
        PlayerPrefs.SetInt("UnlockLevel", 20);
        Run("Play", "1");
        Assert.Equal(0, Enumerable.Range(1, 10).Count(n => Active("Lock" + n)));
    }

    [Fact]
    public void LevelCountsItsTimeAndCompletes()
    {
        Run("Play", "Level1", "1");
        Assert.Equal("Survive Your Shark Till 60 seconds.", Find<Text>("StartText").text);
        Assert.Equal("00:00:09", Find<Text>("TimeText").text);
        Assert.Equal(0.9f, Find<Slider>("HealthSlider").value, 0.01f);
        Run("slider=1", "0.1");
        Assert.False(Find<MeshRenderer>("CamPlaner").enabled);
        Run("slider=0.5", "0.1");
        Assert.True(Find<MeshRenderer>("CamPlaner").enabled);
        Run("8");
        Assert.False(Active("StartText"));
        // Counting one frame for each button step, about 61.4 s of frames have passed since Level1
        // was pressed, which is past the 60-second goal.
        var text = Run("52");
        Assert.True(Active("LevelComplete"));
        Assert.Contains("sound played: lvlComplete", text);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevel"));
        Assert.Equal(1, Time.timeScale);
        // The Unity ad and the time stop come about 4 s after completion, not at once.
        Assert.Contains("Unity ad shown", Run("4"));
        Assert.Equal(0, Time.timeScale);
        Run("Home", "Play", "Level1", "61");
        Assert.True(Active("LevelComplete"));
        // Beating level 1 again leaves UnlockLevel at 1 instead of raising it further.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevel"));
    }

    [Fact]
    public void EachLevelSetsItsTime()
    {
        // These are the survival goals, in seconds, for levels 1 to 10.
        var times = new[] { 60, 120, 180, 240, 270, 300, 330, 360, 400, 450 };
        for (var n = 1; n <= 10; n++)
        {
            Program.Boot();
            Run("Play", "Level" + n, "0.2");
            Assert.True(Active("Level " + n));
            Assert.Equal($"Survive Your Shark Till {times[n - 1]} seconds.", Find<Text>("StartText").text);
        }
    }

    [Fact]
    public void HungerWarnsInItsLastEightSecondsThenEndsTheLevel()
    {
        // The warning must be off at 92 s, be on by 93 s and end the level by 101 s.
        Run("Play", "Level2", "92");
        Assert.False(Active("WarningText"));
        Run("1");
        Assert.True(Active("WarningText"));
        var text = Run("8");
        Assert.True(Active("GameOverPanel"));
        Assert.False(Active("LevelComplete"));
        Assert.False(Active("WarningText"));
        Assert.Equal("Game over: Hunger", Find<Text>("ReasonText").text);
        Assert.Contains("sound played: gameOver", text);
        Assert.DoesNotContain("interstitial shown", text);
        // The interstitial waits about 3 s after game over, and losing unlocks nothing.
        Assert.Contains("interstitial shown", Run("3"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockLevel"));
        Run("2");
        Assert.Equal(0, Time.timeScale);
        Program.Boot();
        Run("Play", "Level2", "0.1");
        // With DiverShooting switched on by hand, 95 s pass without the warning that appeared at
        // 93 s above.
        Find("DiverShooting").SetActive(true);
        Run("95");
        Assert.False(Active("WarningText"));
    }

    [Fact]
    public void TenthLevelStartsOverInsteadOfUnlocking()
    {
        // "Next" on the last level wraps the stored Level back to 0.
        Run("Play", "Level10", "0.1", "Next");
        Assert.Equal(0, PlayerPrefs.GetInt("Level"));
        Program.Boot();
        Run("Play", "Level10", "0.1");
        // Slider clamps its value to maxValue, so this widens the range health can take over the
        // 450-second run.
        Find<Slider>("HealthSlider").maxValue = 1000;
        Run("450");
        Assert.True(Active("LevelComplete"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockLevel"));
    }

    [Fact]
    public void LevelButtonsPauseResumeMoveOnAndLeave()
    {
        // Pause shows the panel and the interstitial at once, while time keeps running for now.
        var text = Run("Play", "Level1", "1", "Pause");
        Assert.True(Active("PausePanel"));
        Assert.Contains("interstitial shown", text);
        Run("1.4");
        Assert.Equal(1, Time.timeScale);
        // timeScale drops to 0 between 1.4 s and 1.6 s after the press; frames still advance real
        // time while game time stands still.
        Run("0.2");
        Assert.Equal(0, Time.timeScale);
        Run("Resume");
        Assert.False(Active("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        // A Resume inside that delay must keep time running after the delay has passed.
        Run("Pause", "1", "Resume", "1");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("URL opened: " + rateLink, Run("RateUs"));
        Run("Next", "1");
        Assert.True(Active("Level 2"));
        // Restart reloads the Level1 scene, yet the stored choice keeps Level 2 active.
        Assert.Contains("scene Level1 loaded", Run("Restart", "1"));
        Assert.True(Active("Level 2"));
        Run("Home", "1");
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void PauseIsRefusedWhileAPanelIsUp()
    {
        // After 61 s the LevelComplete panel is up, so Pause must show no panel and no
        // interstitial.
        Run("Play", "Level1", "61");
        Assert.DoesNotContain("interstitial shown", Run("Pause"));
        Assert.False(Active("PausePanel"));
    }

    [Fact]
    public void RateUsDialogOpensOnEveryFifthLaunchUntilRated()
    {
        Run("Play", "Level1", "1");
        Assert.False(Active("RateUsDialog"));
        Program.Boot();
        // The boot left ratevalue at 2, which kept the dialog closed above; 5 opens it.
        PlayerPrefs.SetInt("ratevalue", 5);
        Run("Play", "Level1", "1");
        Assert.True(Active("RateUsDialog"));
        Run("No");
        Assert.False(Active("RateUsDialog"));
        // "No" closes the dialog only for this run, while "Yes" opens the link and keeps it closed
        // on later restarts.
        Run("Restart", "1");
        Assert.True(Active("RateUsDialog"));
        Assert.Contains("URL opened: " + rateLink, Run("Yes"));
        Assert.False(Active("RateUsDialog"));
        Run("Restart", "1");
        Assert.False(Active("RateUsDialog"));
    }

    [Fact]
    public void JumpPlaysTheJumpThenTheMainAnimation()
    {
        Run("Play", "Level1", "1");
        Assert.Contains("Shark plays sharkJump", Run("Jump"));
        // The Main animation must follow the jump between 1.4 s and 1.6 s later.
        Assert.DoesNotContain("Shark plays Main", Run("1.4"));
        Assert.Contains("Shark plays Main", Run("0.2"));
    }

    [Fact]
    public void SwimmersFollowTheirPathAndDiversShootNearTheShark()
    {
        Run("Play", "Level1", "0.2");
        var swimmer = Find<HumanController>("Swimmer");
        var diver = Find<HumanController>("Diver");
        var shark = Find("Shark").transform.position;
        var points = new List<int> { swimmer.Count };
        // 600 frames of 0.1 s cover 60 s of swimming around a shark that stays at the origin.
        for (var frame = 0; frame < 600; frame++)
        {
            Run("0.1");
            if (swimmer.Count != points[^1]) points.Add(swimmer.Count);
            var near = Vector3.Distance(swimmer.transform.position, shark) < 20;
            // A speed of 10 within 20 units of the shark and 7 elsewhere.
            Assert.Equal(near ? 10 : 7, swimmer.speed);
            var position = diver.transform.position;
            var shooting = Vector3.Distance(position, shark) < 50;
            Assert.Equal(shooting, diver.gun.activeSelf);
            // Quaternions are compared exactly, so the expected rotation is built by the same
            // LookRotation from the same positions: toward the shark while shooting within 50
            // units, otherwise toward the current path target.
            Assert.Equal(Quaternion.LookRotation((shooting ? shark : diver.SpawnPoint.position) - position), diver.transform.rotation);
        }
        // Animator prints a trigger only the first time, so the check searches the whole output.
        Assert.Contains("Diver animator trigger Shoot", output.ToString());
        // The point index runs 2, 3, 0, 1, 2, 3, wrapping from 3 back to 0.
        Assert.Equal(new[] { 2, 3, 0, 1, 2, 3 }, points.Take(6));
    }

    [Fact]
    public void PathFollowersWanderAndDangerFacesTheShark()
    {
        Run("Play", "Level1", "0.1");
        var follower = Find<Pathfollower>("Whale");
        var shark = Find("Shark").transform.position;
        var targets = new HashSet<Transform>();
        for (var frame = 0; frame < 300; frame++)
        {
            Run("0.1");
            targets.Add(follower.SpawnPoint);
            var position = follower.transform.position;
            // A Danger-tagged follower faces the shark within 60 units and its next point
            // otherwise, at a constant speed of 7.
            var facing = Vector3.Distance(position, shark) < 60 ? shark : follower.SpawnPoint.position;
            Assert.Equal(Quaternion.LookRotation(facing - position), follower.transform.rotation);
            Assert.Equal(7, follower.speed);
        }
        Assert.True(targets.Count > 1);
        Assert.Subset(follower.pathpoint.ToHashSet(), targets);
        follower.gameObject.tag = "Untagged";
        Run("0.1");
        // Untagged, the speed falls to 3; tagged Enemy, it moves 10 × 0.1 = 1 unit a frame within
        // 20 of the shark and 7 × 0.1 = 0.7 elsewhere.
        Assert.Equal(3, follower.speed);
        follower.gameObject.tag = "Enemy";
        Run("0.1");
        for (var frame = 0; frame < 300; frame++)
        {
            var from = follower.transform.position;
            var to = follower.SpawnPoint.position;
            Run("0.1");
            // Frames that end on the target are skipped, because MoveTowards stops there short of
            // a full step.
            if (Vector3.Distance(follower.transform.position, to) < 0.001f) continue;
            var moved = Vector3.Distance(from, follower.transform.position);
            Assert.Equal(Vector3.Distance(from, shark) < 20 ? 1 : 0.7f, moved, 0.001f);
        }
    }

    [Fact]
    public void FishWanderAtTheirHeightAndTurnAwayOnCollision()
    {
        Run("Play", "Level1", "0.1");
        var fish = Find<FishMovements>("Fish");
        for (var frame = 0; frame < 300; frame++)
        {
            Run("0.1");
            Assert.Equal(-5, fish.transform.position.y);
            // The fish keeps its height of -5 and, like its random shift, stays within maxDist 10
            // of where it started.
            Assert.True(Vector3.Distance(fish.transform.position, fish.startingPoint) <= fish.maxDist);
            Assert.True(Vector3.Distance(fish.rndShift, fish.startingPoint) <= fish.maxDist);
        }
        // SendMessage calls methods by reflection, so even a private OnCollisionEnter receives
        // this contact with normal (1, 0, 0).
        fish.gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { normal = new Vector3(1, 0, 0) } } });
        Assert.EndsWith("Collision\n", output.ToString());
        // This equals the start (0, -5, 30) moved by maxDist 10 along the normal (1, 0, 0).
        Assert.Equal(new Vector3(10, -5, 30), fish.rndShift);
    }
}

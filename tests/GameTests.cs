/*
 * Plays the game through Program.Run command strings such as "click play", "wait 0.1" or "slide
 * forceSlider 1", then checks scene objects, MainController's static fields, PlayerPrefs and the
 * console text. xUnit makes a new instance for each test, so the constructor resets LANG,
 * PlayerPrefs and MainController's static fields, which would otherwise carry over from the last
 * test. Console output goes into output, so lines that Debug.Log writes, such as the "sound …"
 * line from AudioSource.Play or the "OpenURL …" line, can be asserted. The helpers build on each
 * other: Fly marks tutorial steps done and calls Load, and FlyAt calls Teleport before playing its
 * commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The jobs as a player does them: the host's own scenes and commands.
public class GameTests
{
    /// <summary>
    /// Holds everything written to Console during one test; Lines and output.ToString() read it in
    /// two ways.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Application.systemLanguage reads LANG on every access, so this makes English the
        // default; the variable is process-wide, so it is set again before each test, after
        // RussianDevicesGetRussianTexts has changed it.
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // Clears tutorial flags and records left by earlier tests; afterwards GetInt gives 0 for
        // any key.
        PlayerPrefs.DeleteAll();
        // These statics outlive a scene load, so they are put back to a fresh game: 90 fuel,
        // startGame and engineOff set, the other two cleared.
        MainController.allFuel = 90;
        MainController.startGame = MainController.engineOff = true;
        MainController.landingGearOff = MainController.endGame = false;
        // Debug.Log writes through Console.WriteLine, so from here on every log line lands in
        // output.
        Console.SetOut(output);
        Scenes.Register();
    }

    void Load(string scene = "mainscene")
    {
        SceneManager.LoadScene(scene);
        // Runs a "wait 0.1" command after the load, before any assertion reads the scene.
        Play("wait 0.1");
    }

    static void Play(params string[] commands)
    {
        // Runs the commands one at a time in the given order, so each command sees the state the
        // earlier ones left.
        foreach (string command in commands) Program.Run(command);
    }

    // Starts a game with the given tutorial steps already done.
    void Fly(int tutorialsDone = 9)
    {
        // Sets tutor1 through tutorN to 1; with Fly(6), tutor7 to tutor9 stay missing and read as
        // 0.
        for (int i = 1; i <= tutorialsDone; i++) PlayerPrefs.SetInt("tutor" + i, 1);
        Load();
        Play("click play", "click engineoff");
    }

    /// <summary>
    /// GameObject.Find only walks active objects, so a null result means the object is either
    /// destroyed or inactive, and the Assert.Null checks cover both cases.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Throws NullReferenceException when the object isn't found or has no Text, so use Find with
    /// Assert.Null for objects that may be gone.
    /// </summary>
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
    static GameObject Airplane => Find("airplane");
    static ScreenController Screens => Find("controller").GetComponent<ScreenController>();

    static GameObject Child(GameObject panel, string name) => SFun.getChildGameObject(panel, name);
    /// <summary>
    /// Drops carriage returns and splits at newlines, so Assert.Contains on Lines needs a whole
    /// line to match exactly, while output.ToString() matches any substring.
    /// </summary>
    string[] Lines => output.ToString().Replace("\r", "").Split('\n');

    /// <summary>
    /// Searches gameScreen including inactive objects, depth-first in hierarchy order, so
    /// Targets[0] is the first target clone in sibling order.
    /// </summary>
    static SpriteRenderer[] Targets =>
        Screens.gameScreen.transform.GetComponentsInChildren<SpriteRenderer>(true).Where(r => r.name == "target(Clone)").ToArray();

    // Moves the plane, and the tile grid with it, as its own rebuild is meant for.
    static void Teleport(Vector3 position)
    {
        // On a parented transform the position setter converts to local space, so the plane lands
        // on this world point whatever its parent is.
        Airplane.transform.position = position;
        Find("terrainGen").GetComponent<TerrainGenerator>().destroyAll();
    }

    // Puts the cockpit camera a little before the target's square, flying level towards it.
    static void FlyAt(SpriteRenderer target)
    {
        // The offset starts the plane 2 units below and 2 behind the target's centre: for a target
        // at (0, 60, 1700) it starts at (0, 58, 1698).
        Teleport(target.transform.position + new Vector3(0, -2, -2));
        Play("slide forceSlider 1", "wait 0.5");
    }

    [Fact]
    public void LoadingFillsTheBarThenShowsTheStartScreen()
    {
        SceneManager.LoadScene("loading");
        Play("wait 0.06");
        // After 0.06 seconds the bar must be partly filled, between 0.1 and 0.9.
        Assert.InRange(Find("loadingBar").GetComponent<Image>().fillAmount, 0.1f, 0.9f);
        Play("wait 0.2");
        Assert.Equal("mainscene", SceneManager.GetActiveScene().name);
        Assert.True(Find("startScreen").activeSelf);
        Assert.Null(Find("gameUI"));
        Assert.Equal("Sponsored game", Text("advText"));
        Assert.Contains("sound click", output.ToString());
        Play("click native_ad");
        Assert.Contains("ad: native ad opened", output.ToString());
        Play("send controller ShowChooseScreen");
        Assert.False(Screens.startScreen.activeSelf);
        Assert.True(Screens.chooseMenu.activeSelf);
    }

    [Fact]
    public void PlayLaysFiveTargetsAndShowsTheFirstStep()
    {
        Load();
        Play("click play");
        Assert.Equal(5, Targets.Length);
        // Color's == accepts a squared difference below 1e-10, so tiny float differences in the
        // tint still count as green.
        Assert.True(Targets[0].color == Color.green);
        Assert.All(Targets.Skip(1), t => Assert.True(t.color == Color.white));
        // The first target lies 1700 units ahead of the camera along z, checked to one decimal
        // place.
        Assert.Equal(1700, Targets[0].transform.position.z - Find("camera").transform.position.z, 1);
        Assert.Equal("Get engines", Text("tutor_text"));
        Assert.False(Find("tutorialMenu").GetComponent<Button>().enabled);
    }

    [Fact]
    public void TutorialRunsFromEngineToMenu()
    {
        Load();
        Play("click play", "click tutorialMenu", "click engineoff");
        Assert.Contains("tutorialMenu does not respond", output.ToString());
        Assert.Equal("Control the aircraft by directing the helm", Text("tutor_text"));
        Play("drag backImg 0 1", "wait 1", "release backImg");
        Assert.Equal("Increase the speed, guiding the lever up", Text("tutor_text"));
        Play("slide forceSlider 1", "wait 1");
        Assert.Null(Find("tutor_text"));
        Play("wait 8");
        Assert.Equal("Don't forget to gear up!", Text("tutor_text"));
        Assert.Null(Find("road"));
        Play("click landinggearoff_btn", "wait 5");
        Assert.Equal("Watch the performance of devices", Text("tutor_text"));
        // Counts the active Image children named shine(Clone) under tutorialMenu: six at this
        // step.
        Assert.Equal(6, Find("tutorialMenu").transform.GetComponentsInChildren<Image>(false).Count(i => i.name == "shine(Clone)"));
        Play("click tutorialMenu", "drag backImg 0 -1", "wait 1", "release backImg", "wait 3");
        Assert.Equal("Fly through squares the checkpoints to replenish fuel", Text("tutor_text"));
        Assert.Null(Find("tutorBack"));
        Play("click tutorialMenu");
        // Compares tutor1 to tutor6 with six 1s, so each of the first six steps must be stored as
        // done.
        Assert.Equal(Enumerable.Repeat(1, 6), Enumerable.Range(1, 6).Select(i => PlayerPrefs.GetInt("tutor" + i)));
        // Assert.Same checks reference identity: engineoff's transform must be parented to
        // cabin's.
        Assert.Same(Find("cabin").transform, Find("engineoff").transform.parent);
    }

    [Fact]
    public void GreenCheckpointScoresAndRefuels()
    {
        Fly();
        FlyAt(Targets[0]);
        Assert.Contains("target", Lines);
        Assert.Contains("sound pickUp", output.ToString());
        Assert.Equal("1", Text("targets_count"));
        // allFuel starts at 90 from the constructor, so a value from 99 to 100 shows that the
        // checkpoint added fuel.
        Assert.InRange(MainController.allFuel, 99, 100);
        Assert.Equal(5, Targets.Length);
        Assert.True(Targets[0].color == Color.green);
        Assert.Equal(1, PlayerPrefs.GetInt("alltarget"));
    }

    [Fact]
    public void LaterCheckpointOnlyFails()
    {
        Fly();
        FlyAt(Targets[2]);
        Assert.Contains("fail", Lines);
        // No line may be exactly "target"; other lines that merely contain the word don't fail
        // this check.
        Assert.DoesNotContain("target", Lines);
        Assert.Equal("0", Text("targets_count"));
        Assert.Equal(5, Targets.Length);
    }

    [Fact]
    public void RunningOutOfFuelEndsWithContinue()
    {
        Fly(6);
        // Written straight into the static field, so the next wait already sees low fuel.
        MainController.allFuel = 9.5f;
        Play("wait 0.1");
        Assert.True(Find("fuel_lamp").activeSelf);
        Assert.Equal("fuelLevel0", Sprite("fuel_level"));
        Assert.Equal("Low on fuel!", Text("tutor_text"));
        Assert.Contains("sound fuel", output.ToString());
        Play("wait 11");
        // After 11 seconds the game hasn't ended while the low-fuel text waits for its click; only
        // after the click does a further 11 seconds bring endgame.
        Assert.DoesNotContain("endgame", Lines);
        Play("click tutorialMenu", "wait 11");
        Assert.Contains("endgame", Lines);
        Assert.Equal("Long flight by watching video ads!", Text("tutor_text"));
        Assert.Equal("tutorialMenu", Find("continue").transform.parent.name);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Airplane.GetComponent<Rigidbody>().constraints);
        Play("click tutorialMenu", "click continue", "wait 0.1");
        Assert.Contains("ad: Dordevel interstitial", Lines);
        Assert.False(Screens.endGame.activeSelf);
        Assert.Equal(RigidbodyConstraints.None, Airplane.GetComponent<Rigidbody>().constraints);
        // Continue refills to about 90 again: 89 to 90 after the 0.1-second wait.
        Assert.InRange(MainController.allFuel, 89, 90);
        Assert.Equal("fuelLevel8", Sprite("fuel_level"));
    }

    [Fact]
    public void LeavingTheAltitudeBandWarnsThenEndsWithARecord()
    {
        Fly();
        FlyAt(Targets[0]);
        // Heights 1350, 900 and 1600 in turn: at 1350 the lamp and the "sound alt" line appear, at
        // 900 the lamp goes, and at 1600 the end screen follows after 1.1 seconds.
        Teleport(new Vector3(0, 1350, 3000));
        Play("wait 0.1");
        Assert.True(Find("altitude_lamp").activeSelf);
        Assert.Contains("sound alt", output.ToString());
        Airplane.transform.position = new Vector3(0, 900, 3000);
        Play("wait 0.1");
        Assert.Null(Find("altitude_lamp"));
        Airplane.transform.position = new Vector3(0, 1600, 3000);
        Play("wait 1.1");
        Assert.False(Child(Screens.endGame, "continue").activeSelf);
        Assert.True(Find("newrecord").activeSelf);
        // One checkpoint was scored before the plane left the band, so share_best and counttarget
        // become 1.
        Assert.Equal("1", Text("share_best"));
        Assert.Equal(1, PlayerPrefs.GetInt("counttarget"));
        Assert.Contains("sound end", output.ToString());
        Assert.Equal("Tell your friends about your record!", Text("tutor_text"));
        Assert.Equal("tutorialMenu", Find("share").transform.parent.name);
    }

    [Fact]
    public void CockpitButtonsToggle()
    {
        Fly();
        Assert.Equal("engineStartOn", Sprite("engineoff"));
        Assert.False(MainController.engineOff);
        Play("click engineoff");
        Assert.Equal("engineStartOff", Sprite("engineoff"));
        Play("click landinggearoff_btn");
        Assert.Equal("landingOff", Sprite("landinggearoff_btn"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Airplane.GetComponent<Rigidbody>().constraints);
        // Checked to three decimal places: y is 57 after the first gear click and 58 after the
        // second click and 0.1 seconds.
        Assert.Equal(57, Airplane.transform.position.y, 3);
        Play("click landinggearoff_btn", "wait 0.1");
        Assert.Equal("landingOn", Sprite("landinggearoff_btn"));
        Assert.Equal(RigidbodyConstraints.None, Airplane.GetComponent<Rigidbody>().constraints);
        Assert.Equal(58, Airplane.transform.position.y, 3);
        Play("click engineoff", "slide forceSlider 1", "wait 2");
        Teleport(new Vector3(0, 150, 600));
        Play("click landinggearoff_btn", "wait 0.1");
        Assert.Equal(RigidbodyConstraints.None, Airplane.GetComponent<Rigidbody>().constraints);
        Play("click visor_left");
        Assert.Equal("visor_left_open", Sprite("visor_left"));
        Play("click visor_left", "click visor_right");
        Assert.Equal("visor_left_closed", Sprite("visor_left"));
        Assert.Equal("visor_right_open", Sprite("visor_right"));
    }

    [Fact]
    public void SoundMenuPausesAndTurnsSoundOff()
    {
        Fly();
        FlyAt(Targets[0]);
        Play("click menu");
        Assert.Equal(RigidbodyConstraints.FreezeAll, Airplane.GetComponent<Rigidbody>().constraints);
        Assert.Equal("1", Text("record_targets_current"));
        Assert.Equal("10 km", Text("record_km_current"));
        Play("click sound");
        Assert.Equal("sound_off", Sprite("sound"));
        Assert.True(Find("audioSources").GetComponent<AudioSource>().mute);
        Play("click resume");
        Assert.True(Airplane.GetComponent<AudioSource>().mute);
        Assert.Equal(RigidbodyConstraints.None, Airplane.GetComponent<Rigidbody>().constraints);
        Play("click menu", "click sound");
        Assert.Equal("sound_on", Sprite("sound"));
        Assert.False(Find("audioSources").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void RecordMenuShowsTheStoredRecords()
    {
        Load();
        // Stored kilometre counts show multiplied by ten, so countkm 7 reads "70 km" and allkm 30
        // reads "300 km", while target counts show as stored.
        PlayerPrefs.SetInt("counttarget", 4);
        PlayerPrefs.SetInt("countkm", 7);
        PlayerPrefs.SetInt("alltarget", 12);
        PlayerPrefs.SetInt("allkm", 30);
        Play("click records");
        Assert.Equal(new[] { "4", "70 km", "12", "300 km" },
            new[] { "record_best_targets", "record_best_distance", "record_all_targets", "record_all_distance" }.Select(Text));
        Play("click close");
        Assert.Null(Find("recordMenu"));
    }

    [Fact]
    public void ShareSendsTheBestRecordWithAPicture()
    {
        Fly();
        // Sets the best record to 3 before the flight ends at height 1600; the shared text quotes
        // that 3.
        PlayerPrefs.SetInt("counttarget", 3);
        Teleport(new Vector3(0, 1600, 3000));
        Play("wait 1.1", "click share");
        Assert.Contains("share I flew by 3 points. Whether you can? #examplegames https://game.example/app (image 614x230)", output.ToString());
    }

    [Fact]
    public void BackResetsToTheStartScreenAndEscapeQuitsFromThere()
    {
        Fly();
        // 26 seconds of flight, then Escape twice: the first returns to the start screen with the
        // plane reset, the second, from there, quits.
        Play("wait 26", "key Escape", "wait 0.1");
        Assert.True(Find("startScreen").activeSelf);
        Assert.Empty(Targets);
        // Vector3 equality accepts a distance under 1e-5, so the reset position compares equal
        // despite float error.
        Assert.Equal(new Vector3(0, 58, 0), Airplane.transform.position);
        Assert.Contains("ad: Wazzapps interstitial", output.ToString());
        Assert.Contains("ad: Dordevel interstitial", output.ToString());
        Assert.True(MainController.engineOff);
        Play("key Escape", "wait 0.1");
        // Application.Quit sets Engine.quit, which the second Escape must reach.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MoreGamesOpensTheStore()
    {
        Load();
        Play("click more_games");
        Assert.Contains("OpenURL market://search?q=pub:Example%20Studio", output.ToString());
    }

    [Fact]
    public void AndroidCallsShowToastsAndDialogs()
    {
        Load();
        // A quoted argument stays one word: "No network" becomes the title with OK as its button,
        // while Quit? Yes No gives one title and two buttons.
        Play("send controller showToast Saved", "send controller showAlertDialog \"No network\" OK", "send controller showAlertDialog Quit? Yes No");
        Assert.Contains("toast Saved", output.ToString());
        Assert.Contains("dialog No network [OK]", output.ToString());
        Assert.Contains("dialog Quit? [Yes] [No]", output.ToString());
    }

    [Fact]
    public void RussianDevicesGetRussianTexts()
    {
        // LANG starting with "ru" makes Application.systemLanguage Russian; the constructor sets
        // it back before the next test.
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        Load();
        Assert.Equal("logo_ru", Sprite("logo"));
        Play("click records");
        Assert.Equal("Лучший результат:", Text("record_best"));
        Assert.Equal("0 км", Text("record_best_distance"));
        Play("click close", "click play");
        Assert.Equal("Запусти двигатели", Text("tutor_text"));
        Play("click menu");
        Assert.Equal("sound_on_ru", Sprite("sound"));
        Assert.Equal("Рекорд:", Text("record_text"));
    }
}

// The host's scenes, built in code: just the objects and components that the scripts look up, with
// the values that the scene would set. Sprites and sounds are blank placeholders named for their role.
using System;
using System.Collections.Generic;
using System.Linq;
using AirplaneCabin.Airplane;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs when Engine loads its scene by name. It creates objects and wires script
/// fields directly, which is the job the inspector would do in the editor.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every sprite is cut from this one shared texture; sprites differ only in name, which Show
    /// prints in brackets.
    /// </summary>
    static readonly Texture2D blank = new Texture2D(100, 100);

    /// <summary>
    /// The names here are the ones passed to SceneManager; Main loads "loading" right after
    /// registering.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("loading", Loading);
        Engine.RegisterScene("mainscene", MainScene);
    }

    /// <summary>
    /// Each call makes a new Sprite covering the whole texture with its pivot at the centre. Two
    /// calls with the same name give two distinct sprites.
    /// </summary>
    static Sprite S(string name)
    {
        Sprite sprite = Sprite.Create(blank, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// A null parent makes a root object. The local position is zeroed after SetParent because
    /// parenting keeps the world position by default. The child therefore always starts on its
    /// parent's origin.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    // A UI object spanning the part of its parent between the anchors (the whole of it by default).
    static GameObject UI(string name, GameObject parent, float[] anchors = null, params Type[] components)
    {
        // RectTransform goes first so that go.transform is a RectTransform and the cast below
        // holds. With sizeDelta zero, the rect spans exactly the anchors. For example, A(0.1f,
        // 0.1f, 0.9f, 0.15f) covers 80% of the parent's width and 5% of its height.
        GameObject go = Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
        var rt = (RectTransform)go.transform;
        anchors = anchors ?? new float[] { 0, 0, 1, 1 };
        rt.anchorMin = new Vector2(anchors[0], anchors[1]);
        rt.anchorMax = new Vector2(anchors[2], anchors[3]);
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    /// <summary>
    /// The order is left, bottom, right, top, as fractions of the parent.
    /// </summary>
    static float[] A(float x0, float y0, float x1, float y1) => new[] { x0, y0, x1, y1 };

    static Image Img(string name, GameObject parent, string sprite, float[] anchors = null)
    {
        Image image = UI(name, parent, anchors, typeof(Image)).GetComponent<Image>();
        image.sprite = S(sprite);
        return image;
    }

    static Text Txt(string name, GameObject parent, string text, float[] anchors = null)
    {
        Text label = UI(name, parent, anchors, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The button's sprite is named after the button itself; the scene code below replaces it for
    /// the buttons whose sprite shows state. Program's click command invokes the listener added
    /// here.
    /// </summary>
    static GameObject Btn(string name, GameObject parent, float[] anchors, Action onClick)
    {
        GameObject go = Img(name, parent, name, anchors).gameObject;
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Each call adds a new AudioSource with a fresh clip of that name; several sources can share
    /// one object.
    /// </summary>
    static AudioSource Sound(GameObject go, string clip, bool loop)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        source.loop = loop;
        return source;
    }

    static void Loading()
    {
        GameObject canvas = UI("canvas", null);
        Image bar = Img("loadingBar", canvas, "loading_bar", A(0.1f, 0.1f, 0.9f, 0.15f));
        // Fill 0 makes Show print the bar as "0%" until SceneLoading moves it.
        bar.fillAmount = 0;
        // The loader gets the bar by direct reference rather than looking it up.
        Obj("loader", canvas, typeof(SceneLoading)).GetComponent<SceneLoading>().loadingBar = bar;
    }

    static void MainScene()
    {
        // Prefabs: under an inactive holder, so that Find and Update don't see them.
        GameObject prefabs = Obj("prefabs", null);
        prefabs.SetActive(false);
        // The target prefab is a world sprite. The radar point is a UI image whose four anchors
        // meet at the centre, so with sizeDelta zero it is a zero-sized point in the middle of its
        // parent.
        GameObject target = Obj("target", prefabs, typeof(SpriteRenderer));
        target.GetComponent<SpriteRenderer>().sprite = S("target");
        GameObject point = Img("radar_point", prefabs, "radar_point", A(0.5f, 0.5f, 0.5f, 0.5f)).gameObject;
        GameObject shine = Img("shine", prefabs, "shine").gameObject;
        GameObject cloud = Obj("cloud", prefabs, typeof(SpriteRenderer));
        cloud.GetComponent<SpriteRenderer>().sprite = S("cloud");
        GameObject terrainPlane = Obj("terrainPlane", prefabs, typeof(SpriteRenderer));
        terrainPlane.GetComponent<SpriteRenderer>().sprite = S("terrainPlane");

        // The world: the runway and its road, the tile grid and the clouds.
        GameObject gameScreen = Obj("gameScreen", null);
        GameObject startPlane = Obj("startPlane", gameScreen, typeof(Terrain));
        // The terrain is 200 wide along x and 1000 long along z, with no height.
        startPlane.GetComponent<Terrain>().terrainData = new TerrainData { size = new Vector3(200, 0, 1000) };
        // The road is built without Obj so that its world position is set directly. gameScreen
        // sits at the origin, so world and local position agree. The road lies one unit below the
        // plane's 58, is turned 90 degrees about x to lie flat, and is stretched 20 times along x.
        var road = new GameObject("road", typeof(SpriteRenderer));
        road.GetComponent<SpriteRenderer>().sprite = S("road");
        road.transform.SetParent(gameScreen.transform);
        road.transform.position = new Vector3(0, 57, 0);
        road.transform.rotation = Quaternion.Euler(90, 0, 0);
        road.transform.localScale = new Vector3(20, 1, 1);
        road.AddComponent<RepeatImage>();

        // The airplane, its cockpit camera, and the canvas in front of it.
        GameObject airplane = Obj("airplane", null, typeof(Rigidbody), typeof(AirplaneController), typeof(AirplaneAudio), typeof(ResetPosition));
        airplane.transform.position = new Vector3(0, 58, 0);
        airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource = Sound(airplane, "engine", true);
        GameObject camera = Obj("camera", airplane);
        camera.transform.localPosition = new Vector3(0, 2, 0);
        // The canvas hangs under the camera, which hangs under the airplane, so the whole UI moves
        // with the plane.
        GameObject canvas = UI("canvas", camera);
        // One object carries all the menu scripts. mc, sc and tc are kept for the button listeners
        // and field assignments below.
        GameObject controller = Obj("controller", canvas, typeof(MainController), typeof(ScreenController), typeof(TutorialController),
            typeof(LanguageController), typeof(ShareBunch), typeof(AndroidExtras));
        var mc = controller.GetComponent<MainController>();
        var sc = controller.GetComponent<ScreenController>();
        var tc = controller.GetComponent<TutorialController>();

        GameObject terrainGen = Obj("terrainGen", null, typeof(TerrainGenerator));
        var grid = terrainGen.GetComponent<TerrainGenerator>();
        grid.target = airplane.transform;
        grid.terrainPlane = terrainPlane;
        grid.buffer = 1;
        grid.planeSize = 1000;
        grid.altitude = 0;
        grid.detailScale = 1;
        grid.heightScale = 1;
        GameObject cloudGen = Obj("cloudGen", null, typeof(CloudGenerator));
        var clouds = cloudGen.GetComponent<CloudGenerator>();
        clouds.cloud = cloud;
        clouds.countClouds = 100;
        clouds.farConst = 50;

        // Six sources share one object, and only the object is handed to MainController.
        GameObject audioSources = Obj("audioSources", null);
        Sound(audioSources, "alt", true);
        Sound(audioSources, "click", false);
        Sound(audioSources, "end", false);
        Sound(audioSources, "fuel", true);
        Sound(audioSources, "landing", false);
        Sound(audioSources, "pickUp", false);

        // Start screen.
        GameObject startScreen = UI("startScreen", canvas);
        // The logo gets a second sprite for Russian through ImageLocalizer.
        Img("logo", startScreen, "logo", A(0.3f, 0.6f, 0.7f, 0.9f)).gameObject.AddComponent<ImageLocalizer>().russian = S("logo_ru");
        // The game screen is shown before the game starts.
        Btn("play", startScreen, A(0.4f, 0.4f, 0.6f, 0.5f), () => { sc.ShowGameScreen(); mc.StartGame(); });
        Btn("records", startScreen, A(0.4f, 0.3f, 0.6f, 0.38f), sc.ShowRecordMenu);
        Btn("more_games", startScreen, A(0.4f, 0.2f, 0.6f, 0.28f), sc.MoreGames);
        // The ad button keeps its icon and an initially empty text as children; both are also
        // handed to ScreenController.
        GameObject nativeAd = Btn("native_ad", startScreen, A(0.7f, 0.05f, 0.95f, 0.25f), sc.StartAdv);
        sc.advImg = Img("advImg", nativeAd, "ad_icon", A(0, 0.3f, 0.3f, 1));
        sc.advText = Txt("advText", nativeAd, "", A(0, 0, 1, 0.3f));
        GameObject chooseMenu = Img("chooseMenu", canvas, "chooseMenu").gameObject;

        // Game UI: the cockpit.
        GameObject gameUI = UI("gameUI", canvas);
        GameObject cabin = Img("cabin", gameUI, "cabin").gameObject;
        GameObject speedometer = Img("speedometer", cabin, "speedometer", A(0.3f, 0.05f, 0.4f, 0.25f)).gameObject;
        Img("speedometer_arrow", speedometer, "speedometer_arrow");
        Txt("speedometer_score_text", speedometer, "0", A(0.2f, 0, 0.8f, 0.3f));
        // AirplaneController aims at MaxSpeed × (value + 1) / 2. So -1 is idle (aim 0), "slide
        // forceSlider 0" aims at 75, and 1 aims at the full 150.
        UI("forceSlider", cabin, A(0.05f, 0.05f, 0.1f, 0.4f), typeof(Slider)).GetComponent<Slider>().value = -1;
        GameObject altup = UI("altup", cabin, A(0.45f, 0.3f, 0.55f, 0.4f));
        Img("altup_arrow", altup, "altUp", A(0, 0.5f, 1, 1));
        Txt("altup_text", altup, "0", A(0, 0, 1, 0.5f));
        Txt("targets_count", cabin, "0", A(0.45f, 0.9f, 0.55f, 0.98f)).gameObject.AddComponent<FontFitter>();
        Img("altitude_lamp", cabin, "lamp", A(0.6f, 0.3f, 0.63f, 0.34f));
        // This empty object shares the lamp's anchors exactly.
        UI("altitude_l", cabin, A(0.6f, 0.3f, 0.63f, 0.34f));
        GameObject fuel = Img("fuel", cabin, "fuel", A(0.65f, 0.05f, 0.75f, 0.25f)).gameObject;
        // The gauge starts on fuelLevel8, the last of the nine sprites fuelLevel0 to fuelLevel8
        // that MainController gets below.
        Img("fuel_level", fuel, "fuelLevel8");
        Img("fuel_lamp", fuel, "lamp", A(0.4f, 0.8f, 0.6f, 0.95f));
        GameObject altitude = UI("altitude", cabin, A(0.8f, 0.05f, 0.9f, 0.45f));
        // The digits sit inside a mask 10% smaller than the altitude frame on each side. Both the
        // frame and the mask are handed to MainController.
        GameObject altitudeMask = UI("altitude_mask", altitude, A(0.1f, 0.1f, 0.9f, 0.9f));
        Img("altitude_digits", altitudeMask, "altitude_digits");
        GameObject radar = Img("radar", cabin, "radar", A(0.45f, 0.05f, 0.55f, 0.25f)).gameObject;
        UI("radar_points", radar);
        GameObject roll = Img("roll", cabin, "roll", A(0.2f, 0.05f, 0.28f, 0.2f)).gameObject;
        Img("roll_back", roll, "roll_back");
        GameObject compassBack = Img("compass_back", cabin, "compass_back", A(0.57f, 0.05f, 0.63f, 0.2f)).gameObject;
        Img("compass", compassBack, "compass");
        Btn("engineoff", cabin, A(0.12f, 0.05f, 0.18f, 0.12f), mc.engineOffClick);
        GameObject landingGear = UI("landinggearoff", cabin, A(0.12f, 0.15f, 0.18f, 0.22f));
        // The clickable part is the child with the _btn suffix, which fills its container, so
        // clicks must name "landinggearoff_btn".
        Btn("landinggearoff_btn", landingGear, null, mc.landingGearOffClick);
        Btn("visor_left", cabin, A(0, 0.8f, 0.1f, 1), () => mc.visorClick("left"));
        Btn("visor_right", cabin, A(0.9f, 0.8f, 1, 1), () => mc.visorClick("right"));
        // The joystick script goes on backImg, not on this container. Drag and release commands
        // must therefore name backImg.
        GameObject joystick = UI("VirtualJoystick", cabin, A(0.76f, 0.05f, 0.98f, 0.35f));
        GameObject backImg = Img("backImg", joystick, "joystick").gameObject;
        Img("cabin_top", cabin, "cabin_top", A(0, 0.9f, 1, 1));
        // The menu button is on gameUI, beside the cabin rather than inside it.
        Btn("menu", gameUI, A(0.92f, 0.9f, 0.98f, 0.98f), sc.ShowSoundMenu);

        // Sound menu.
        GameObject soundMenu = UI("soundMenu", canvas);
        Txt("record_text", soundMenu, "Record:", A(0.3f, 0.7f, 0.5f, 0.8f));
        Txt("record_targets_current", soundMenu, "0", A(0.5f, 0.7f, 0.6f, 0.8f));
        Txt("record_km_current", soundMenu, "0 km", A(0.6f, 0.7f, 0.7f, 0.8f));
        Btn("sound", soundMenu, A(0.4f, 0.5f, 0.6f, 0.6f), mc.EnableSound);
        Btn("resume", soundMenu, A(0.4f, 0.4f, 0.6f, 0.48f), sc.CloseSoundMenu);
        Btn("home", soundMenu, A(0.4f, 0.3f, 0.6f, 0.38f), mc.Back);

        // End menu.
        GameObject endGame = UI("endGame", canvas);
        GameObject endInner = UI("end_inner", endGame, A(0.2f, 0.1f, 0.8f, 0.9f));
        Img("newrecord", endInner, "newrecord", A(0.3f, 0.85f, 0.7f, 0.95f));
        GameObject shareInner = UI("share_inner", endInner, A(0.1f, 0.4f, 0.9f, 0.8f));
        Txt("share_best_text", shareInner, "Best result", A(0, 0.5f, 0.6f, 1));
        Txt("share_best", shareInner, "0", A(0.6f, 0.5f, 1, 1));
        Txt("share_result", shareInner, "0", A(0.3f, 0, 0.7f, 0.5f));
        Btn("continue", endInner, A(0.1f, 0.2f, 0.4f, 0.3f), mc.ContinueGame);
        Btn("share", endInner, A(0.6f, 0.2f, 0.9f, 0.3f), sc.Share);
        Btn("end_home", endInner, A(0.4f, 0.05f, 0.6f, 0.15f), mc.Back);
        // End menu content starts inactive, so Find misses its buttons and Show lists none of them
        // until it is activated.
        endInner.SetActive(false);

        // Tutorial overlay: tapping it closes the step.
        GameObject tutorialMenu = UI("tutorialMenu", canvas, null, typeof(Button));
        tutorialMenu.GetComponent<Button>().onClick.AddListener(tc.closeTutor);
        GameObject tutorBack = Img("tutorBack", tutorialMenu, "tutor_back").gameObject;
        Txt("tutor_text", tutorialMenu, "", A(0.2f, 0.45f, 0.8f, 0.55f));

        // Record menu.
        GameObject recordMenu = UI("recordMenu", canvas);
        Txt("record_best", recordMenu, "Best result:", A(0.2f, 0.7f, 0.6f, 0.8f));
        Txt("record_best_targets", recordMenu, "0", A(0.6f, 0.7f, 0.8f, 0.8f));
        Txt("record_best_km", recordMenu, "Best distance:", A(0.2f, 0.6f, 0.6f, 0.7f));
        Txt("record_best_distance", recordMenu, "0 km", A(0.6f, 0.6f, 0.8f, 0.7f));
        Txt("record_best_sum", recordMenu, "Total result:", A(0.2f, 0.5f, 0.6f, 0.6f));
        Txt("record_all_targets", recordMenu, "0", A(0.6f, 0.5f, 0.8f, 0.6f));
        Txt("record_all_distance", recordMenu, "0 km", A(0.6f, 0.4f, 0.8f, 0.5f));
        Btn("close", recordMenu, A(0.4f, 0.2f, 0.6f, 0.3f), sc.CloseRecordMenu);

        // The scripts' fields, as the scene sets them.
        var control = airplane.GetComponent<AirplaneController>();
        control.m_Rigidbody = airplane.GetComponent<Rigidbody>();
        // Find succeeds here because the slider and all its parents are active at this point in
        // the build.
        control.forceSlider = GameObject.Find("forceSlider").GetComponent<Slider>();
        // The joystick is added here so that the controller can hold the same instance that drag
        // commands reach on backImg.
        control.joystick = backImg.AddComponent<VirtualJoystick>();

        mc.audioSources = audioSources;
        // The order is on, off, Russian on, Russian off; the sound button starts on the first.
        mc.soundS = new List<Sprite> { S("sound_on"), S("sound_off"), S("sound_on_ru"), S("sound_off_ru") };
        mc.ads = nativeAd;
        mc.terrainGen = terrainGen;
        mc.newTarget = target;
        mc.newPoint = point;
        mc.airplane = airplane;
        mc.cloudGen = cloudGen;
        mc.go_altitude = altitude;
        mc.go_altitude_mask = altitudeMask;
        mc.greenColor = Color.green;
        mc.altUp = S("altUp");
        mc.altDown = S("altDown");
        mc.engineStartOn = S("engineStartOn");
        mc.engineStartOff = S("engineStartOff");
        mc.landingOn = S("landingOn");
        mc.landingOff = S("landingOff");
        // Index i holds the sprite fuelLevel{i}, for i from 0 to 8.
        mc.fuelLevel = Enumerable.Range(0, 9).Select(i => S("fuelLevel" + i)).ToList();
        // Closed and open alternate per side: the left visor is 0 and 1, the right 2 and 3. Both
        // buttons start closed.
        mc.visors = new List<Sprite> { S("visor_left_closed"), S("visor_left_open"), S("visor_right_closed"), S("visor_right_open") };
        // These sprites replace the ones Btn named after each button, so Show prints the state
        // sprites from the start.
        GameObject.Find("engineoff").GetComponent<Image>().sprite = mc.engineStartOff;
        GameObject.Find("landinggearoff_btn").GetComponent<Image>().sprite = mc.landingOn;
        GameObject.Find("visor_left").GetComponent<Image>().sprite = mc.visors[0];
        GameObject.Find("visor_right").GetComponent<Image>().sprite = mc.visors[2];
        GameObject.Find("sound").GetComponent<Image>().sprite = mc.soundS[0];

        sc.startScreen = startScreen;
        sc.chooseMenu = chooseMenu;
        sc.gameScreen = gameScreen;
        sc.gameUI = gameUI;
        sc.soundMenu = soundMenu;
        sc.endGame = endGame;
        sc.tutorialMenu = tutorialMenu;
        sc.recordMenu = recordMenu;
        tc.shine = shine;
        tc.tutorBack = tutorBack;
    }
}

/*
 * Tests single scripts on a handful of freshly built game objects, checking positions, values or
 * captured console text after direct calls or after time is advanced with Engine.Frame in 0.02
 * second steps. The constructor resets shared state before every test: it loads an empty
 * registered scene, clears PlayerPrefs and sends Console output into the output writer, which
 * tests then search for logged lines. Parallel runs are disabled at assembly level because the
 * scene, PlayerPrefs, the LANG variable, Console and static fields such as
 * MainController.engineOff are shared across the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AirplaneCabin.Airplane;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scripts that need no full scene, each on a few objects of its own.
public class ScriptTests
{
    /// <summary>
    /// Holds everything written to Console during one test; xUnit builds a new class instance for
    /// each test, so every test starts with an empty writer.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public ScriptTests()
    {
        Engine.RegisterScene("empty", () => { });
        SceneManager.LoadScene("empty");
        // Cleared so the wazzad_showtime key starts unset, which the first assertion of the ad
        // test relies on.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
    }

    /// <summary>
    /// Returns world positions of every descendant, inactive ones included, in hierarchy order;
    /// Skip(1) drops the root, since GetComponentsInChildren lists the object's own Transform
    /// first.
    /// </summary>
    static Vector3[] ChildPositions(GameObject go) =>
        go.transform.GetComponentsInChildren<Transform>(true).Skip(1).Select(t => t.position).ToArray();

    [Fact]
    public void AspectRatioFindsTheSmallestWholePair()
    {
        // 1920 and 1080 share the divisor 120, giving 16 and 9.
        Assert.Equal(new Vector3(16, 9, 0), (Vector3)AspectRatio.GetAspectRatio(1920, 1080));
        // With true the result is also written to the console, as the next assertion checks.
        Assert.Equal(new Vector3(8, 5, 0), (Vector3)AspectRatio.GetAspectRatio(new Vector2(1280, 800), true));
        Assert.Contains("Aspect ratio is 8:5 (Resolution: 1280x800)", output.ToString());
    }

    [Fact]
    public void SFunFindsChildrenAndParents()
    {
        var a = new GameObject("a");
        var b = new GameObject("b");
        var c = new GameObject("c");
        b.transform.SetParent(a.transform);
        c.transform.SetParent(b.transform);
        c.SetActive(false);
        // c is inactive yet still found, so the search covers inactive descendants.
        Assert.Same(c, SFun.getChildGameObject(a, "c"));
        Assert.Null(SFun.getChildGameObject(a, "d"));
        // The level counts extra steps up: 0 gives the direct parent b, 1 the grandparent a, and 2
        // goes past the root and throws.
        Assert.Same(b, SFun.getParentGameObject(c, 0));
        Assert.Same(a, SFun.getParentGameObject(c, 1));
        Assert.Throws<NullReferenceException>(() => SFun.getParentGameObject(c, 2));

        var d = new GameObject("d");
        d.transform.SetParent(a.transform);
        // Moving b to index 1 under a pushes d, added after it, down to index 0.
        SFun.moveInHierarchy(1, b);
        Assert.Equal(1, b.transform.GetSiblingIndex());
        Assert.Equal(0, d.transform.GetSiblingIndex());
    }

    [Fact]
    public void SFunConvertsColoursToHexAndBack()
    {
        // Alpha is left out, so the hex string has six digits.
        Assert.Equal("FF8000", SFun.ColorToHex(new Color32(255, 128, 0, 255)));
        // Parsing reads eight digits with alpha last; hex 80 is 128.
        Assert.True(SFun.HexToColor("FF800080") == new Color32(255, 128, 0, 128));
        // A six-digit string throws because there is no alpha pair to read.
        Assert.Throws<ArgumentOutOfRangeException>(() => SFun.HexToColor("FF8000"));
    }

    [Fact]
    public void SFunCopiesAPartialSpriteIntoItsOwnTexture()
    {
        var texture = new Texture2D(4, 2);
        // Pixels fill rows from the bottom, so the 4x2 texture holds red 0.0 to 0.3 on row 0 and
        // 0.4 to 0.7 on row 1.
        texture.SetPixels(Enumerable.Range(0, 8).Select(i => new Color(i / 10f, 0, 0)).ToArray());
        // The rect covers columns 2 and 3 of both rows, giving 0.2, 0.3 then 0.6, 0.7.
        Texture2D part = SFun.textureFromSprite(Sprite.Create(texture, new Rect(2, 0, 2, 2), Vector2.zero));
        Assert.Equal(new[] { 0.2f, 0.3f, 0.6f, 0.7f }, part.GetPixels().Select(p => p.r));
        // A sprite covering the whole texture returns that same texture object.
        Assert.Same(texture, SFun.textureFromSprite(Sprite.Create(texture, new Rect(0, 0, 4, 2), Vector2.zero)));
    }

    [Fact]
    public void SFunSizesComeFromTheAnchorSpans()
    {
        var parent = new GameObject("parent", typeof(RectTransform));
        var child = new GameObject("child", typeof(RectTransform));
        ((RectTransform)parent.transform).anchorMin = new Vector2(0.25f, 0);
        ((RectTransform)parent.transform).anchorMax = new Vector2(0.75f, 0.5f);
        ((RectTransform)child.transform).anchorMin = Vector2.zero;
        ((RectTransform)child.transform).anchorMax = new Vector2(0.5f, 0.5f);
        // The parent spans 0.75 minus 0.25 of the width and 0.5 of the height, so half the screen
        // on each axis.
        Assert.Equal(new Vector3(Screen.width / 2, Screen.height / 2, 0), (Vector3)SFun.getSizeGameObject(parent));
        // The child's 0.5 anchor span is taken of the parent's size, giving a quarter of the
        // screen.
        Assert.Equal(new Vector3(Screen.width / 4, Screen.height / 4, 0), (Vector3)SFun.getSizeGameObjectChild(parent, child));
    }

    [Fact]
    public void RenvanexAdShowsOnlyAfterFiveWholeMinutes()
    {
        // No time stored yet, so the ad may show.
        Assert.True(SFun.checkRenvanexAdShow());
        // 5.5 minutes ago is rejected while 6 minutes ago, below, is accepted.
        PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-5.5).ToBinary().ToString());
        Assert.False(SFun.checkRenvanexAdShow());
        PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-6).ToBinary().ToString());
        Assert.True(SFun.checkRenvanexAdShow());
        // A value that is not a ToBinary number makes the parse throw.
        PlayerPrefs.SetString("wazzad_showtime", "yesterday");
        Assert.Throws<FormatException>(() => SFun.checkRenvanexAdShow());
    }

    [Theory]
    [InlineData("en_US.UTF-8", "Get engines", "Tell your friends about your record!")]
    [InlineData("ru_RU.UTF-8", "Запусти двигатели", "Расскажи друзьям о своем рекорде!")]
    public void TutorialTextsComeInTheDevicesLanguage(string lang, string first, string last)
    {
        // The language follows LANG, so it is set before createTutorial and set back to English
        // right after for later tests.
        Environment.SetEnvironmentVariable("LANG", lang);
        List<string> texts = new GameObject("c").AddComponent<LanguageController>().createTutorial();
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // Both languages give eleven steps; only the first and last are checked.
        Assert.Equal(11, texts.Count);
        Assert.Equal(first, texts[0]);
        Assert.Equal(last, texts[10]);
    }

    [Fact]
    public void CloudsComeInBatchesAheadAndGoOnceFarBehind()
    {
        var generator = new GameObject("clouds").AddComponent<CloudGenerator>();
        generator.cloud = new GameObject("cloud");
        generator.countClouds = 3;
        // Without the first flag, position z=0 spawns nothing.
        generator.generateClouds(false, Vector3.zero);
        Assert.Empty(ChildPositions(generator.gameObject));

        generator.generateClouds(true, Vector3.zero);
        // The first batch starts 1000 behind the given z and steps 10 per cloud: -990, -980, -970,
        // all at height 700.
        Assert.Equal(new[] { -990f, -980f, -970f }, ChildPositions(generator.gameObject).Select(p => p.z));
        Assert.All(ChildPositions(generator.gameObject), p => Assert.Equal(700, p.y));

        // At z=-1900 a second batch is added after the three existing clouds, 9000 beyond the
        // first, at 8010 to 8030.
        generator.generateClouds(false, new Vector3(0, 0, -1900));
        Assert.Equal(new[] { 8010f, 8020f, 8030f }, ChildPositions(generator.gameObject).Skip(3).Select(p => p.z));

        // At z=8500 a third batch is added at 16010 to 16030, and after one frame the first batch
        // is gone.
        generator.generateClouds(false, new Vector3(0, 0, 8500));
        Engine.Frame(0.02f);
        Assert.Equal(new[] { 8010f, 8020f, 8030f, 16010f, 16020f, 16030f }, ChildPositions(generator.gameObject).Select(p => p.z));

        // Deleting takes effect after a frame; a later first call starts again at -990.
        generator.deleteAllClouds();
        Engine.Frame(0.02f);
        Assert.Empty(ChildPositions(generator.gameObject));
        generator.generateClouds(true, Vector3.zero);
        Assert.Equal(-990f, ChildPositions(generator.gameObject)[0].z);
    }

    [Fact]
    public void TerrainGridFollowsItsTargetTileByTile()
    {
        var plane = new GameObject("plane");
        var target = new GameObject("target");
        var grid = new GameObject("grid").AddComponent<TerrainGenerator>();
        grid.target = target.transform;
        grid.terrainPlane = plane;
        // Buffer 1 gives a 3x3 grid of 10-unit tiles centred on the target's tile.
        grid.buffer = 1;
        grid.planeSize = 10;
        grid.offset = 0;
        // Tile positions as x,z are sorted as strings, so the check does not depend on spawn
        // order.
        string Tiles() => string.Join(" ", ChildPositions(grid.gameObject).Select(p => p.x + "," + p.z).OrderBy(s => s));

        Engine.Frame(0.02f);
        Assert.Equal("-10,-10 -10,0 -10,10 0,-10 0,0 0,10 10,-10 10,0 10,10", Tiles());
        // Each tile is a copy of the plane at unit scale.
        Assert.Equal(new Vector3(1, 1, 1), grid.transform.GetComponentsInChildren<Transform>(true)[1].localScale);

        // x=7 rounds to tile 10, so the grid shifts one column right.
        target.transform.position = new Vector3(7, 0, 0);
        Engine.Frame(0.02f);
        Assert.Equal("0,-10 0,0 0,10 10,-10 10,0 10,10 20,-10 20,0 20,10", Tiles());

        // z=-12 rounds to -10, so the grid drops one row.
        target.transform.position = new Vector3(7, 0, -12);
        Engine.Frame(0.02f);
        Assert.Equal("0,-10 0,-20 0,0 10,-10 10,-20 10,0 20,-10 20,-20 20,0", Tiles());

        target.transform.position = new Vector3(100, 0, 100);
        // After destroyAll the next frame builds a full grid around the target's new tile at
        // 100,100.
        grid.destroyAll();
        Engine.Frame(0.02f);
        Assert.Equal("100,100 100,110 100,90 110,100 110,110 110,90 90,100 90,110 90,90", Tiles());
    }

    [Fact]
    public void FontFitterTakesTheRectsHeightOnce()
    {
        var text = new GameObject("label", typeof(RectTransform), typeof(Text), typeof(FontFitter));
        var rt = (RectTransform)text.transform;
        rt.sizeDelta = new Vector2(100, 40);
        Engine.Frame(0.02f);
        // On the first frame the font size takes the rect height 40.
        Assert.Equal(40, text.GetComponent<Text>().fontSize);
        rt.sizeDelta = new Vector2(100, 60);
        Engine.Frame(0.02f);
        // Later frames keep 40 after the rect grows; only an explicit SetSize picks up 60.
        Assert.Equal(40, text.GetComponent<Text>().fontSize);
        text.GetComponent<FontFitter>().SetSize();
        Assert.Equal(60, text.GetComponent<Text>().fontSize);
    }

    [Fact]
    public void RepeatImageLaysCopiesAlongItsDepth()
    {
        var road = new GameObject("road", typeof(SpriteRenderer));
        // At the default 100 pixels per unit the sprite is one unit square.
        road.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
        road.transform.rotation = Quaternion.Euler(90, 0, 0);
        road.transform.localScale = new Vector3(3, 2, 1);
        road.AddComponent<RepeatImage>();
        Vector3[] copies = ChildPositions(road);
        // 2000 copies are added under the road and its own renderer is hidden.
        Assert.Equal(2000, copies.Length);
        // The step is the one-unit sprite height times the y scale 2, turned into depth along z by
        // the 90 degree x rotation, so copy i sits at z = 2*(i+1) and index 1998 lands at 3998.
        Assert.Equal(2, copies[0].z, 3);
        Assert.Equal(3998, copies[1998].z, 1);
        Assert.False(road.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void AnalyticsInitialisesOnItsFirstEvent()
    {
        // The first LogEvent call is enough; the event name and parameters appear in the console
        // as name=value text.
        Airplane.Analytics.LogEvent("Level", new Dictionary<string, object> { { "n", 2 } });
        Assert.Contains("analytics Level n=2", output.ToString());
    }

    [Fact]
    public void AirplaneFliesUnderThrottleAndStick()
    {
        var plane = new GameObject("plane", typeof(Rigidbody), typeof(AirplaneController));
        var controller = plane.GetComponent<AirplaneController>();
        controller.forceSlider = new GameObject("slider").AddComponent<Slider>();
        controller.joystick = new GameObject("stick", typeof(RectTransform)).AddComponent<VirtualJoystick>();
        // engineOff is static, so it is set here instead of being left from an earlier test.
        MainController.engineOff = false;
        controller.forceSlider.value = 0;
        // With the slider at 0, 300 steps (6 seconds) settle forward speed at 75 while height
        // stays 0.
        for (int i = 0; i < 300; i++) Engine.Frame(0.02f);
        Assert.Equal(75, controller.ForwardSpeed, 3);
        Assert.Equal(0, plane.transform.position.y, 3);

        // A press 80 units above the stick's centre reads as full up, Vertical 1.
        controller.joystick.OnPointerDown(new PointerEventData { position = (Vector2)controller.joystick.transform.position + new Vector2(0, 80) });
        Assert.Equal(1, controller.joystick.Vertical(), 3);
        for (int i = 0; i < 50; i++) Engine.Frame(0.02f);
        // Releasing returns the stick to 0.
        controller.joystick.OnPointerUp(null);
        Assert.Equal(0, controller.joystick.Vertical());
        // One second of full up pitches the nose to 330 degrees, 30 up, and the climb rate 37.5 is
        // 75 times sin 30.
        Assert.Equal(330, plane.transform.rotation.eulerAngles.x, 1);
        Assert.Equal(37.5f, controller.m_Rigidbody.velocity.y, 1);

        MainController.engineOff = true;
        // With the engine off, 3 seconds bring forward speed down to 0.
        for (int i = 0; i < 150; i++) Engine.Frame(0.02f);
        Assert.Equal(0, controller.ForwardSpeed, 3);
    }
}

/*
 * Drives the game end to end through Example, which starts the first scene and takes text
 * commands, each returning the screen as a string that the tests search for expected fragments.
 * Most tests call Example.Begin, send commands through Run, then check components found with
 * Example.Find, PlayerPrefs values, or lines captured from Console.Out. Parallel runs are turned
 * off for the assembly and each test starts from EngineHost.Reset, because the engine's state is
 * static and shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static and shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Tests through the start's scene and its commands.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one and clears
    /// whatever state an earlier test left.
    /// </summary>
    public GameTests() => EngineHost.Reset();

    /// <summary>
    /// Sends the commands in order and keeps only the screen from the last one, or null when none
    /// are given. A test that needs an earlier screen calls Run again rather than reading it from
    /// here.
    /// </summary>
    static string Run(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
            screen = Example.Command(command);
        return screen;
    }

    /// <summary>
    /// Each row pairs a saved level with the layer count it expects. With no save, play starts at
    /// level 1 with 6 layers. Progress counts out of layers minus one, so 6 layers shows 0/5.
    /// </summary>
    [Theory]
    [InlineData(0, 6)]
    [InlineData(10, 30)]
    [InlineData(25, 61)]
    public void ALevelStartsWithThreeLayersALevelWithin6To61InARandomStyle(int savedLevel, int layers)
    {
        // Zero writes no save, so the game starts at level 1, which Math.Max(savedLevel, 1)
        // reproduces in the expected text.
        if (savedLevel > 0)
            PlayerPrefs.SetInt("NewLevelSave", savedLevel);
        string screen = Example.Begin();
        ControladorGeral control = Example.Find<ControladorGeral>();
        Assert.Equal(layers, control.NumberOfLayers);
        Assert.Contains($"level {Math.Max(savedLevel, 1)} -> {Math.Max(savedLevel, 1) + 1} | score 0 | coins 0 | progress 0/{layers - 1}", screen);
        // The level is stored back even when none was saved beforehand.
        Assert.Equal(Math.Max(savedLevel, 1), PlayerPrefs.GetInt("NewLevelSave"));
        Assert.Equal(25, PlayerPrefs.GetInt("Sensivity"));
        // The style chosen for the level sets both the fog color and the background material's
        // _Color1.
        TypeOfStype style = control.Styles[control.NumberOfStyle];
        Assert.Equal(style.BackGroundColor2, RenderSettings.fogColor);
        Assert.Equal(style.BackGroundColor, control.BackGround.GetComponent<Renderer>().material.colors["_Color1"]);
    }

    /// <summary>
    /// For level 1 the tower has six children and the last sits at y -15. Assert.Same checks that
    /// the materials are the style's own instances, not copies.
    /// </summary>
    [Fact]
    public void TheTowerIsBuiltDownFromItsPrefabsInTheLevelsStyle()
    {
        Example.Begin();
        Transform tower = Example.Find<TestBuilder>().transform;
        ControladorGeral control = Example.Find<ControladorGeral>();
        TypeOfStype style = control.Styles[control.NumberOfStyle];
        Assert.Equal(6, tower.childCount);
        Transform first = tower.GetChild(0), final = tower.GetChild(5);
        Assert.Equal(-15f, final.position.y, 3);
        Assert.Same(style.Color4, first.GetComponent<Renderer>().material);
        Assert.Same(style.Color1, first.GetChild(0).GetComponent<Renderer>().material);
        Assert.Same(style.Color2, first.GetChild(1).GetComponent<Renderer>().material);
        Assert.Equal("final", final.GetChild(0).GetComponent<Renderer>().material.name);
    }

    /// <summary>
    /// The same drag of 10 turns the tower 5° (to 355°) only after menu 3. After hit it stays at
    /// 355°, so rotation needs both play and a live ball.
    /// </summary>
    [Fact]
    public void DraggingTurnsTheTowerOnlyWhilePlayingAndAlive()
    {
        Example.Begin();
        Assert.Contains("tower 0°", Run("drag 10 0"));
        Assert.Contains("tower 355°", Run("menu 3", "drag 10 0"));
        Assert.Contains("tower 355°", Run("hit", "drag 10 0"));
    }

    [Fact]
    public void ABounceSplashesSoundsPutsThePassesInARowBackAndTurnsTheColliderOffAMoment()
    {
        Example.Begin();
        Run("menu 3", "fall");
        string screen = Run("bounce");
        PlayerScript ball = Example.Find<PlayerScript>();
        Assert.Contains("passes in a row 0, fire False, velocity (0, 23.4, 0)", screen);
        Assert.Equal("squish", ball.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal("BouncAnimation", ball.Anim.GetComponent<Animator>().state);
        // Index 6 is the first child after the six layers, so the splash is parented to the tower.
        Assert.Equal("Splash(Clone)", Example.Find<TestBuilder>().transform.GetChild(6).name);
        // A collision is sent by hand and one frame is advanced: the collider is off right after
        // it and back on half a second later.
        ball.SendMessage("OnCollisionEnter", new Collision());
        EngineHost.Frame();
        Assert.False(ball.GetComponent<CapsuleCollider>().enabled);
        EngineHost.Frames(.5f);
        Assert.True(ball.GetComponent<CapsuleCollider>().enabled);
    }

    /// <summary>
    /// Each pass scores the current run length. Two falls give 1 + 2 = 3, and a bounce resets the
    /// run, so the next pass adds 1 for a score of 4. The pitch tracks the run: 1.2 for two passes
    /// in a row, 1.1 for one.
    /// </summary>
    [Fact]
    public void PassingLayersBreaksThemAndScoresMoreForEachPassInARow()
    {
        Example.Begin();
        string screen = Run("menu 3", "fall", "fall");
        Assert.Contains("score 3 | coins 0 | progress 2/5 | tower 0°, 4 layers whole", screen);
        Assert.Contains("passes in a row 2, fire True", screen);
        Assert.DoesNotContain("best-score panel", screen);
        Assert.Equal(3, PlayerPrefs.GetInt("NewBestScore"));
        TestBuilder builder = Example.Find<TestBuilder>();
        Assert.Equal(1.2f, builder.GetComponent<AudioSource>().pitch, 3);
        Assert.Equal("pass", builder.GetComponent<AudioSource>().lastPlayed.name);
        screen = Run("bounce", "fall");
        Assert.Contains("score 4 |", screen);
        Assert.Contains("passes in a row 1, fire False", screen);
        Assert.Equal(1.1f, builder.GetComponent<AudioSource>().pitch, 3);
    }

    /// <summary>
    /// The block starts with 3 lives and each block command takes one, so the third leaves it gone.
    /// </summary>
    [Fact]
    public void EachSplashOnTheDestructiveBlockCostsALife()
    {
        Example.Begin();
        Assert.Contains("Destructive block: life 3", Run("menu 3"));
        Assert.Contains("Destructive block: life 2", Run("block"));
        Assert.Contains("Destructive block: gone", Run("block", "block"));
    }

    /// <summary>
    /// Picking up the power-up destroys its PowerUpScript. While it lasts, a hit leaves the ball
    /// alive. After wait 5 the power-up flag is off while invulnerability is not checked.
    /// </summary>
    [Fact]
    public void ThePowerUpMakesTheBallInvulnerable()
    {
        Example.Begin();
        Assert.Contains("invulnerable True, power-up True", Run("menu 3", "powerup"));
        Assert.Null(Example.Find<PowerUpScript>());
        string screen = Run("fall", "bounce", "hit");
        Assert.Contains("ball: alive, invulnerable True, power-up True, passes in a row 1", screen);
        Assert.Contains("power-up False", Run("wait 5"));
    }

    /// <summary>
    /// Set before Begin so the death screen's texts come out in Portuguese. Completed reads 20%
    /// because one of the five layers to pass was passed.
    /// </summary>
    [Fact]
    public void DeathShowsTheScreenInTheLanguageThenTheLevelStartsAgain()
    {
        Application.systemLanguage = SystemLanguage.Portuguese;
        Example.Begin();
        AdsManager ads = Example.Find<AdsManager>();
        string screen = Run("menu 3", "fall", "hit");
        Assert.Contains("menu 1 (death)", screen);
        Assert.Contains("ball: gone", screen);
        Assert.Contains("Score: NOVO RECORDE!<color=White> 1</color>", screen);
        Assert.Contains("Completed: 20% Completo!", screen);
        Assert.Contains("Restart timer: 0.96", screen);
        // After the wait the level restarts from the main menu while keeping the same AdsManager
        // instance.
        screen = Run("wait 15");
        Assert.Contains("menu 0 (main) | level 1 -> 2 | score 0 | coins 0 | progress 0/5", screen);
        Assert.Contains("ball: alive", screen);
        Assert.Same(ads, Example.Find<AdsManager>());
    }

    /// <summary>
    /// Level 2 has six layers, so five falls pass them all and score 1+2+3+4+5 = 15. Coins show 25,
    /// which is the saved 5 plus the 20 earned. Level 3 then shows progress 0/8.
    /// </summary>
    [Fact]
    public void AWinPaysCoinsSavesTheNextLevelAndLoadsIt()
    {
        PlayerPrefs.SetInt("NewLevelSave", 2);
        PlayerPrefs.SetInt("Money", 5);
        Example.Begin();
        string screen = Run("menu 3", "fall", "fall", "fall", "fall", "fall");
        Assert.Contains("menu 2 (win) | level 2 -> 3 | score 15 | coins 25 | progress 5/5", screen);
        Assert.Contains("Final score: NEW RECORD:<color=White> 15</color>", screen);
        Assert.Contains("Coins earned: Earned <color=white>H$ 20 </color>", screen);
        Assert.Equal(3, PlayerPrefs.GetInt("NewLevelSave"));
        Assert.Contains("menu 0 (main) | level 3 -> 4 | score 0 | coins 25 | progress 0/8", Run("wait 2"));
    }

    /// <summary>
    /// Escape leaves menu 4 for the main menu, but from death (menu 1) the screen stays put.
    /// Entering play turns the background's On flag off and makes only menu 3 interactable.
    /// </summary>
    [Fact]
    public void EscapeGoesBackToTheMainMenuExceptFromDeathAndWin()
    {
        Example.Begin();
        PauseMenuManager menus = Example.Find<PauseMenuManager>();
        Assert.Contains("menu 0 (main)", Run("menu 4", "escape"));
        Assert.True(menus.BackGround.bools["On"]);
        Run("menu 3");
        Assert.False(menus.BackGround.bools["On"]);
        Assert.True(menus.Menus[3].MenuGameObject.GetComponent<CanvasGroup>().interactable);
        Assert.False(menus.Menus[0].MenuGameObject.GetComponent<CanvasGroup>().interactable);
        Assert.Contains("menu 1 (death)", Run("hit", "escape"));
    }

    /// <summary>
    /// Values chosen in the menus survive retry. Sensitivity 40 turns a drag of 10 by 8° (to 352°),
    /// against 5° at the default 25.
    /// </summary>
    [Fact]
    public void GraphicsAndSensitivityAreSavedAndUsed()
    {
        Example.Begin();
        Run("language 1", "graphics 2", "sensitivity 40", "retry");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        string screen = Run("menu 5");
        Assert.Contains("Graphics: 2", screen);
        Assert.Contains("Sensitivity: 40", screen);
        Assert.Contains("tower 352°", Run("menu 3", "drag 10 0"));
    }

    /// <summary>
    /// The device language picks the texts at start. Dropdown value 1 gives English, which is still
    /// in use after a retry.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Portuguese, "SEU MELHOR:", "TOQUE PARA JOGAR")]
    [InlineData(SystemLanguage.Turkish, "SİZİN EN İYİ:", "OYNAMAK İÇİN DOKUN")]
    public void TheLanguageComesFromTheDeviceThenFromTheDropdown(SystemLanguage device, string best, string play)
    {
        Application.systemLanguage = device;
        string screen = Example.Begin();
        Assert.Contains(best, screen);
        Assert.Contains("Play: " + play, screen);
        Assert.Contains("Sensitivity title: Sensivity: 25", Run("menu 5", "language 1"));
        Assert.Contains("Play: TAP TO PLAY", Run("retry"));
    }

    /// <summary>
    /// The first death shows no question. The second death does, and the wait of 15 then leaves the
    /// death menu open.
    /// </summary>
    [Fact]
    public void TheRateMenuOpensOnTheSecondDeathAndHoldsTheCountdown()
    {
        Example.Begin();
        Assert.DoesNotContain("Question", Run("menu 3", "hit"));
        string screen = Run("retry", "menu 3", "hit", "wait 15");
        Assert.Contains("menu 1 (death)", screen);
        Assert.Contains("Question: Enjoying the game? Rate it!", screen);
        // Console.Out is restored before any assert, so a failing check does not leave output
        // redirected for later tests.
        TextWriter console = Console.Out, output = new StringWriter();
        Console.SetOut(output);
        screen = Run("rate");
        Console.SetOut(console);
        Assert.Contains("Opened market://details?id=", output.ToString());
        Assert.DoesNotContain("Question", screen);
        Assert.Contains("menu 0 (main)", Run("wait 15"));
        // Setting DeathCounter to 1 makes the next death show the question again, and later closes
        // it.
        PlayerPrefs.SetInt("DeathCounter", 1);
        Assert.Contains("Question", Run("menu 3", "hit"));
        Assert.DoesNotContain("Question", Run("later"));
    }

    [Fact]
    public void TheShopSellsAndEquipsSkins()
    {
        PlayerPrefs.SetInt("Money", 30);
        Example.Begin();
        // Football's ID differs from its position, so a mix-up of the two shows.
        Example.Find<CustomData>().CustomP[1].ID = 7;
        // Starting with 30 coins, buying the 20-coin skin leaves 10. The second buy equips it, and
        // a retry then puts its mesh on the ball.
        string screen = Run("retry", "menu 4", "shop prev", "shop buy");
        Assert.Contains("Skin:   Planet  ", screen);
        Assert.Contains("Price: COMPRAR <size=44><color=#F85151>H$ 60</color></size>", screen);
        Assert.Contains("Price: EQUIPADO", Run("shop next"));
        Assert.Contains("Price: COMPRAR <size=44><color=#00B30C>H$ 20</color></size>", Run("shop next"));
        screen = Run("shop buy");
        Assert.Contains("Price: EQUIPAR", screen);
        Assert.Contains("coins 10", screen);
        Run("shop buy", "retry");
        Assert.Equal("Football ball(Clone)", Example.Find<PlayerScript>().CustomMesh.name);
        screen = Run("menu 4");
        Assert.Contains("Skin:   Football  ", screen);
        Assert.Contains("Price: EQUIPADO", screen);
    }

    /// <summary>
    /// Counts the captured lines that begin with the prefix. Splitting on '\n' alone leaves any
    /// '\r' at line ends, which StartsWith does not mind.
    /// </summary>
    static int Count(TextWriter output, string line) => output.ToString().Split('\n').Count(shown => shown.StartsWith(line));

    [Fact]
    public void AdsShowOnTheFirstLoadAndComeFreshEveryThirdReload()
    {
        TextWriter console = Console.Out, output = new StringWriter();
        Console.SetOut(output);
        Example.Begin();
        AdsManager ads = Example.Find<AdsManager>();
        // Banners shown minus banners removed, so a banner that is replaced is not counted twice.
        int banners = Count(output, "Ad: banner") - Count(output, "Ad: removed banner");
        Run("retry", "retry");
        int shown = Count(output, "Ad: banner");
        Run("retry");
        // Counts banners added by the third reload only, which is expected to be exactly one.
        int fresh = Count(output, "Ad: banner") - shown;
        // Dies and retries up to ten times, stopping at the first interstitial, so the test
        // expects exactly one.
        for (int deaths = 0; deaths < 10 && Count(output, "Ad: interstitial") == 0; deaths++)
            Run("menu 3", "hit", "retry");
        Console.SetOut(console);
        Assert.Equal(1, banners);
        Assert.Equal(1, fresh);
        Assert.Same(ads, Example.Find<AdsManager>());
        Assert.Single(EngineHost.Live<AdsManager>());
        Assert.Equal(1, Count(output, "Ad: interstitial"));
    }

    /// <summary>
    /// Both static flags are set together before Begin. Playing in the editor gives an empty label,
    /// and outside play mode it gives v1.0.
    /// </summary>
    [Theory]
    [InlineData(true, "")]
    [InlineData(false, "v1.0")]
    public void TheVersionLabelIsWrittenOnlyInTheEditorOutsidePlayMode(bool playing, string label)
    {
        (Application.isEditor, Application.isPlaying) = (true, playing);
        Assert.Contains("Version: " + label + "\n", Example.Begin());
    }
}

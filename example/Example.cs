// The start: the engine's part for the game's scripts, and no more. It makes the assets (blank
// placeholders for the art), builds scene 0 as the scene file would, then reads commands, one a
// line, runs 0.6 s of frames after each and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>The physics layer of the tower's platforms and the Destructive block.</summary>
    const int Platforms = 8;
    /// <summary>
    /// Index i here is menu i everywhere: Build makes the canvas children and
    /// PauseMenuManager.Menus in this order, the death and win menus are given as 1 and 2, the menu
    /// command passes its number straight to ChangeMenu, and Screen names MenuSelected through this
    /// array.
    /// </summary>
    static readonly string[] MenuNames = { "main", "death", "win", "game", "shop", "settings" };
    /// <summary>
    /// Set once by Begin and shared by every build of the scene, so a retry or a win reloads with
    /// the same styles, skins, prefabs and clips rather than new ones.
    /// </summary>
    static TypeOfStype[] Styles;
    static CustomPlayer[] Skins;
    /// <summary>
    /// These prefabs are out of the scene, so a scene load, which clears only objects in the scene,
    /// leaves them to be copied again, and Find never returns them.
    /// </summary>
    static GameObject Layer, FinalLayer, Splash;
    static AudioClip Squish, Pass, Select, Purchased;

    public static void Main()
    {
        Console.WriteLine(Begin());
        // Reads to the end of input; an empty line still counts and comes back as an unknown
        // command, since its first word is the appended empty string.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Each reply is printed under its echoed command, so the output reads as a transcript.
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line));
        }
        // After the last command every live behaviour gets OnApplicationQuit, as when the game
        // closes.
        EngineHost.Quit();
    }

    /// <summary>Makes the assets, loads scene 0 and runs its first 0.6 s.</summary>
    public static string Begin()
    {
        // Invariant culture makes every float that Screen prints, such as the velocity, the slider
        // values and the fill amount, use a dot whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // These two styles become control.Styles in each build; each carries the four named
        // materials that Style makes.
        Styles = new[] { Style("Sunset", new Color(1f, .6f, .4f), new Color(.9f, .3f, .3f)), Style("Ocean", new Color(.3f, .6f, 1f), new Color(.1f, .2f, .5f)) };
        // Skin IDs run 0 to 2 in array order, with prices of 0, 20 and 60 coins.
        Skins = new[] { Skin("Classic", 0, 0), Skin("Football", 1, 20), Skin("Planet", 2, 60) };
        (Squish, Pass, Select, Purchased) = (new AudioClip { name = "squish" }, new AudioClip { name = "pass" }, new AudioClip { name = "select" }, new AudioClip { name = "purchased" });
        // One splash prefab serves the ball's splash and both of its particle slots.
        Splash = EngineHost.Prefab(new GameObject("Splash"));

        // The layer is assembled as a live object and only then taken out of the scene by Prefab,
        // which takes its two parts out with it.
        GameObject layer = Make("Layer");
        layer.AddComponent<Renderer>();
        layer.AddComponent<ChangeColor>();
        layer.AddComponent<DestroyChildrens>();
        // The safe part spans x from -2 to 2 and the unsafe one from 2 to 3, so a ray straight
        // down the tower's axis meets the safe part; the hit command finds the unsafe one as its
        // sibling instead.
        Part(layer, "Platform (S)", Vector3.zero, new Vector3(4, .4f, 4));
        Part(layer, "Platform (D)", new Vector3(2.5f, 0, 0), new Vector3(1, .4f, 1)).AddComponent<DamageAreBehaviour>();
        Layer = EngineHost.Prefab(layer);
        GameObject final = Make("Final Platform");
        final.AddComponent<Renderer>();
        final.AddComponent<ChangeColor>();
        // The final platform has one safe part, with no DamageAreBehaviour, and a material of its
        // own.
        Part(final, "Final (S)", Vector3.zero, new Vector3(4, .4f, 4)).GetComponent<Renderer>().material = new Material { name = "final" };
        FinalLayer = EngineHost.Prefab(final);

        // Set before the first load, since each load, including later reloads from retry or a win,
        // builds its objects through this method.
        SceneManager.Builder = Build;
        SceneManager.LoadScene(0);
        // 0.6 s at 0.02 s a frame is 30 frames.
        EngineHost.Frames(.6f);
        return Screen();
    }

    static TypeOfStype Style(string name, Color background, Color background2) => new TypeOfStype
    {
        StyleName = name, BackGroundColor = background, BackGroundColor2 = background2,
        Color1 = new Material { name = name + " floor" }, Color2 = new Material { name = name + " unsafe" },
        Color3 = new Material { name = name + " safe" }, Color4 = new Material { name = name + " centre" },
    };

    /// <summary>
    /// Each skin gets its own ball prefab named after it, plus a showcase sprite whose name Screen
    /// prints when an Image in the open menu holds it.
    /// </summary>
    static CustomPlayer Skin(string name, int id, int price) => new CustomPlayer
    {
        Name = name, ID = id, Price = price, ShowcaseImage = new Sprite { name = name },
        CustomGameObject = EngineHost.Prefab(new GameObject(name + " ball")),
    };

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        return made;
    }

    /// <summary>
    /// Gives each component its own object named after its role, which is the name Items prints.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, string tag = "Untagged") where T : Component, new() => Make(name, parent, tag).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every part is on the Platforms layer, the one the ball's mask selects, and its localScale is
    /// also its collider's box size, so the 0.4 thickness is what Land and Below work with.
    /// </summary>
    static GameObject Part(GameObject layer, string name, Vector3 at, Vector3 size)
    {
        GameObject part = Make(name, layer.transform);
        part.layer = Platforms;
        (part.transform.localPosition, part.transform.localScale) = (at, size);
        part.AddComponent<Renderer>();
        part.AddComponent<Collider>();
        return part;
    }

    /// <summary>Scene 0, the level. ControladorGeral comes first, so that it starts first.</summary>
    static void Build(int index)
    {
        // TestBuilder looks this object up by this tag.
        GameObject controller = Make("ControladorGeral", null, "ControladorGeral");
        ControladorGeral control = controller.AddComponent<ControladorGeral>();
        CustomData custom = controller.AddComponent<CustomData>();
        controller.AddComponent<AudioSource>();
        GameObject menuManager = Make("MenuManager", null, "MenuManager");
        PauseMenuManager pause = menuManager.AddComponent<PauseMenuManager>();
        LanguageSystemBehaviour language = menuManager.AddComponent<LanguageSystemBehaviour>();

        Transform canvas = Make("Canvas").transform;
        // One child of the canvas per menu name, each with an Animator and a CanvasGroup, in
        // MenuNames order.
        Transform[] menus = MenuNames.Select(name => Make(name, canvas).transform).ToArray();
        foreach (Transform menu in menus)
        {
            menu.gameObject.AddComponent<Animator>();
            menu.gameObject.AddComponent<CanvasGroup>();
        }
        (Transform main, Transform death, Transform win, Transform game, Transform shop, Transform settings) = (menus[0], menus[1], menus[2], menus[3], menus[4], menus[5]);
        // Menus[i] pairs MenuNames[i] with the i-th child, which Screen relies on to list the open
        // menu's items.
        pause.Menus = MenuNames.Select((name, i) => new Menu { MenuName = name, MenuGameObject = menus[i].gameObject }).ToArray();
        pause.BackGround = Add<Animator>("Menu background", canvas);

        // The best-score panel's text sits on the same object as its CanvasGroup; Screen reads
        // that Text only while the group's alpha is above 0.
        control.BestScoreC = Add<CanvasGroup>("Best score", main);
        control.BestScoreC.gameObject.AddComponent<Text>();
        // The three play texts follow the order of language.Languages: Portuguese, English,
        // Turkish.
        Label("Play", main).gameObject.AddComponent<LanguageText>().Texts = new[] { new Texto { Tex = "TOQUE PARA JOGAR" }, new Texto { Tex = "TAP TO PLAY" }, new Texto { Tex = "OYNAMAK İÇİN DOKUN" } };
        Text version = Label("Version", main);
        version.gameObject.AddComponent<GameVersion>().Texto = version;
        version.GetComponent<GameVersion>().Prefix = "v";
        // The second coin display is the shop's label, filled in once the shop menu exists.
        control.MoneyDisplay = new[] { Label("Coins", main), null };
        control.ScoreInDeathMenu = Label("Score", death);
        control.PercentageTextDeathMenu = Label("Completed", death);
        // With no sprite set, Items shows this image's fill amount, such as 0.50 when half full.
        control.TimerImage = Add<Image>("Restart timer", death);
        // The retry command clicks this button.
        control.RealodS = Add<ReloadScene>("Retry", death);
        control.FinalScoreText = Label("Final score", win);
        control.ReceiveMoneyText = Label("Coins earned", win);
        control.WinChange = Add<WinChangeScene>("Next level", win);
        control.ThisLevel = Label("This level", game);
        control.NextLevel = Label("Next level", game);
        control.ScoreText = Label("Score", game, "0");
        control.ProgressBar = Add<Slider>("Progress", game);
        ShopScript shopScript = Add<ShopScript>("Shop", shop, "Shop");
        shopScript.DisplayImage = Add<Image>("Showcase", shop);
        shopScript.DisplayImage.gameObject.AddComponent<Animator>();
        shopScript.CustomName = Label("Skin", shop);
        shopScript.CustomName.gameObject.AddComponent<ContentSizeFitter>();
        shopScript.PriceDisplay = Label("Price", shop);
        control.MoneyDisplay[1] = Label("Coins", shop);
        language.LanguageSelector = Add<Dropdown>("Language", settings);
        language.Languages = new[] { new Language { LanguageName = "Português" }, new Language { LanguageName = "English" }, new Language { LanguageName = "Türkçe" } };
        language.LanguageTextScript = new List<LanguageText>();
        control.GraphicsSelector = Add<Dropdown>("Graphics", settings);
        control.SensivityTitle = Label("Sensitivity title", settings);
        control.SensivitySlider = Add<Slider>("Sensitivity", settings);
        (control.SensivitySlider.minValue, control.SensivitySlider.maxValue) = (5, 50);
        // The rate menu is a canvas child outside MenuNames; Screen lists its items only while its
        // CanvasGroup alpha is above 0.
        control.RateMenu = Make("Rate menu", canvas);
        control.RateMenu.AddComponent<CanvasGroup>();
        Label("Question", control.RateMenu.transform, "Enjoying the game? Rate it!");

        (control.Level, control.Styles, control.DeathScreenMenu, control.LevelPassedMenu) = (1, Styles, 1, 2);
        (control.Select, control.Purchased) = (Select, Purchased);
        control.BackGround = Make("Background");
        control.BackGround.AddComponent<Renderer>().material = new Material { name = "background" };
        custom.CustomP = Skins;

        // The tower is its own rotation pivot; Screen prints its y angle in whole degrees.
        GameObject tower = Make("Tower", null, "BuildingRotation");
        tower.AddComponent<Collider>();
        tower.AddComponent<BuildingRotation>().RotatePivot = tower.transform;
        // The builder sits at the tower's origin, so with the default spacing of 3, layer i is
        // made at y = -3i: layer 0 at 0, layer 1 at -3.
        GameObject builder = Make("TestBuilder", tower.transform, "TestBuilder");
        builder.AddComponent<AudioSource>();
        TestBuilder testBuilder = builder.AddComponent<TestBuilder>();
        (testBuilder.LayerPrefab, testBuilder.FinalLayerPrefab, testBuilder.PassSound) = (Layer, FinalLayer, Pass);

        // The ball starts at y 1, above layer 0's safe part, whose top is at 0.2.
        GameObject ball = Make("Player", null, "Player");
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<CapsuleCollider>();
        ball.AddComponent<AudioSource>();
        PlayerScript player = ball.AddComponent<PlayerScript>();
        // The hit command reaches this hitbox by its HitBox tag.
        Add<Collider>("HitBox", ball.transform, "HitBox");
        player.GroundChecker = Make("Ground checker", ball.transform).transform;
        // When Land rests the ball 0.5 above a part's top, this point lies 0.2 below that top.
        player.GroundChecker.localPosition = new Vector3(0, -.7f, 0);
        player.CustomSlot = Make("Custom slot", ball.transform).transform;
        player.Anim = Add<Animator>("Ball animation", ball.transform).gameObject;
        (player.Particle, player.InvuParticle2, player.Particle2) = (Add<ParticleSystem>("Invulnerable", ball.transform), Add<ParticleSystem>("Invulnerable 2", ball.transform), Add<ParticleSystem>("Fire", ball.transform));
        (player.SplashPrefab, player.DestroyParticle, player.SplashParticle, player.SquishSound, player.Layers) = (Splash, Splash, Splash, Squish, 1 << Platforms);
        ball.transform.position = new Vector3(0, 1, 0);

        Add<CamerShake>("Main Camera", null, "MainCamera").transform.position = new Vector3(0, 4, -10);
        Add<AdsManager>("AdsManager", null, "AdsManager").Times = 1;

        // The block is on the Platforms layer but at x 6, spanning 5 to 7, off the tower's axis,
        // so Below never hits it; the block command lands on it directly.
        GameObject block = Make("Destructive block", null, "Destructive");
        block.layer = Platforms;
        block.AddComponent<Collider>();
        DestructiveBehaviour life = block.AddComponent<DestructiveBehaviour>();
        (life.Life, life.Texto) = (3, Label("Life", block.transform));
        (block.transform.position, block.transform.localScale) = (new Vector3(6, 0, 0), new Vector3(2, .4f, 2));
        // The power-up's collider is a trigger on layer 0, outside the ball's mask; the powerup
        // command sends it OnTriggerEnter itself.
        GameObject powerUp = Make("Power-up");
        powerUp.AddComponent<Collider>().isTrigger = true;
        powerUp.AddComponent<PowerUpScript>();
    }

    /// <summary>The first live T in the scene, or null.</summary>
    public static T Find<T>() => EngineHost.Live<T>().FirstOrDefault();

    /// <summary>Runs one command, then 0.6 s of frames (or the wait), and tells what the screen shows.</summary>
    public static string Command(string line)
    {
        // Two empty words are appended so words[1] and words[2] always exist: "drag 40" gives
        // drag, 40, "" and "", and the failed parse of "" leaves second at 0.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").Append("").ToArray();
        int.TryParse(words[1], out int number);
        int.TryParse(words[2], out int second);
        // Commands that step frames themselves take their frames off this, so each command runs 30
        // frames in all: escape runs 1 then 29, drag 3 then 27.
        float seconds = .6f;
        // Looked up afresh each time, since a reload replaces every scene object; ball is null
        // once the ball has been destroyed.
        ControladorGeral control = Find<ControladorGeral>();
        PlayerScript ball = Find<PlayerScript>();
        switch (words[0])
        {
            case "menu":
                Find<PauseMenuManager>().ChangeMenu(number);
                break;
            case "escape":
                // The key is down for exactly one frame, so GetKeyDown is true in that frame only.
                Input.keyDown = KeyCode.Escape;
                EngineHost.Frame();
                Input.keyDown = KeyCode.None;
                seconds -= .02f;
                break;
            case "drag":
                // The touch begins at (0, 0), moves to (number, second) and ends there; "drag 40
                // 0" swipes 40 along x.
                foreach ((TouchPhase phase, float x) in new[] { (TouchPhase.Began, 0f), (TouchPhase.Moved, 1f), (TouchPhase.Ended, 1f) })
                {
                    Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x * number, x * second) } };
                    EngineHost.Frame();
                }
                // Emptied so the frames after the drag see no touch.
                Input.touches = new Touch[0];
                seconds -= .06f;
                break;
            case "fall":
                // The ball is put 1 below the part it would land on, under that layer's height,
                // which TestBuilder counts as a pass when it is the current layer: over layer 0 at
                // y 0 it goes to y -1.
                if (Below(ball) is RaycastHit layer)
                    ball.transform.position = new Vector3(0, layer.transform.position.y - 1, 0);
                break;
            case "bounce":
                // Rests the ball on the safe part below and sends the collision to both sides.
                if (Below(ball) is RaycastHit platform)
                    Land(ball, platform.transform, ball.GetComponent<CapsuleCollider>(), false);
                break;
            case "block":
                // The ball goes on top of the block at x 6, because Below cannot reach the block
                // from the axis.
                if (ball != null && Find<DestructiveBehaviour>() is DestructiveBehaviour block)
                    Land(ball, block.transform, ball.GetComponent<CapsuleCollider>(), false);
                break;
            case "hit":
                // The ray hits the safe part; the unsafe part is found among its siblings under
                // the same layer, and the final platform, which has none, gets no hit.
                if (Below(ball) is RaycastHit next && next.transform.parent != null)
                    for (int i = 0; i < next.transform.parent.childCount; i++)
                        if (next.transform.parent.GetChild(i).GetComponent<DamageAreBehaviour>() is DamageAreBehaviour unsafePart)
                            Land(ball, unsafePart.transform, GameObject.FindGameObjectWithTag("HitBox").GetComponent<Collider>(), true);
                break;
            case "powerup":
                // Same rule as Land: no contact unless both colliders are enabled.
                if (ball != null && Find<PowerUpScript>() is PowerUpScript powerUp && powerUp.GetComponent<Collider>().enabled && ball.GetComponent<CapsuleCollider>().enabled)
                    powerUp.SendMessage("OnTriggerEnter", ball.GetComponent<CapsuleCollider>());
                break;
            case "wait":
                // "wait 2.5" runs 125 frames instead of 30.
                seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            // Must stay above the plain shop case; any word other than buy or prev, or none at
            // all, moves one forward.
            case "shop" when words[1] == "buy":
                Find<ShopScript>().BuyAction();
                break;
            case "shop":
                Find<ShopScript>().ChangeInShopDisplay(words[1] == "prev" ? -1 : 1);
                break;
            case "language":
                LanguageSystemBehaviour language = Find<LanguageSystemBehaviour>();
                language.LanguageSelector.value = number;
                language.UpdateLanguage();
                break;
            case "graphics":
                control.GraphicsSelector.value = number;
                control.ChangeGraphics();
                break;
            case "sensitivity":
                control.SensivitySlider.value = number;
                control.ChangedSensivity();
                break;
            case "rate":
                control.RateUs();
                break;
            case "later":
                control.CancelRate();
                break;
            case "retry":
                control.RealodS.Click();
                break;
            default:
                // No frames run for an unknown command.
                return "unknown command: " + line;
        }
        EngineHost.Frames(seconds);
        return Screen();
    }

    /// <summary>Puts the ball back over the tower's axis and tells what it would fall onto.</summary>
    static RaycastHit? Below(PlayerScript ball)
    {
        if (ball == null)
            return null;
        // Back onto x = 0, z = 0, so the ray meets the safe part (x from -2 to 2) and not the
        // unsafe part or the block.
        ball.transform.position = new Vector3(0, ball.transform.position.y, 0);
        // The nearest hit wins: from y 1 over layer 0 the ray stops on the top of its safe part at
        // y 0.2.
        return Physics.Raycast(ball.transform.position, Vector3.down, out RaycastHit hit, 1000, ball.Layers) ? hit : null;
    }

    /// <summary>The ball comes to rest on top of a part. The contact goes to both sides, and only
    /// between enabled colliders.</summary>
    static void Land(PlayerScript ball, Transform part, Collider contact, bool trigger)
    {
        // Centre 0.5 above the part's top, using localScale as thickness: a 0.4 part at y 0 puts
        // the ball at 0.7. The ball moves even when the contact is then skipped.
        ball.transform.position = part.position + new Vector3(0, part.localScale.y / 2 + .5f, 0);
        Collider partCollider = part.GetComponent<Collider>();
        if (!partCollider.enabled || !contact.enabled)
            return;
        if (trigger)
        {
            // Trigger contacts pass each side the other's collider; the hit command passes the
            // ball's hitbox here.
            part.SendMessage("OnTriggerEnter", contact);
            ball.SendMessage("OnTriggerEnter", partCollider);
        }
        else
        {
            // Collision contacts carry an empty Collision.
            part.SendMessage("OnCollisionEnter", new Collision());
            ball.SendMessage("OnCollisionEnter", new Collision());
        }
    }

    /// <summary>The menu, level texts, score, best-score panel, coins, progress, tower angle and
    /// ball, the Destructive block, then the texts of the open menu and of the rate menu while it shows.</summary>
    public static string Screen()
    {
        ControladorGeral control = Find<ControladorGeral>();
        PauseMenuManager menus = Find<PauseMenuManager>();
        PlayerScript ball = Find<PlayerScript>();
        StringBuilder screen = new StringBuilder();
        // The tower angle is the pivot's y Euler angle, from 0 to 360, printed without decimals.
        screen.AppendLine($"menu {menus.MenuSelected} ({MenuNames[menus.MenuSelected]}) | level {control.ThisLevel.text} -> {control.NextLevel.text} | score {control.ScoreText.text} | coins {control.Money} | progress {control.ProgressBar.value}/{control.ProgressBar.maxValue} | tower {Find<BuildingRotation>().RotatePivot.eulerAngles.y:0}°, {Whole(Find<TestBuilder>().transform)} layers whole");
        if (control.BestScoreC.alpha > 0)
            screen.AppendLine("best-score panel: " + control.BestScoreC.GetComponent<Text>().text.Replace("\n", " "));
        // A destroyed ball compares equal to null, so it shows as gone; otherwise the line reads
        // live state off the ball and the builder.
        screen.AppendLine(ball == null ? "ball: gone" : $"ball: {(control.PlayerIsAlive ? "alive" : "dead")}, invulnerable {ball.Invu}, power-up {ball.WithPowerUp}, passes in a row {Find<TestBuilder>().PlayerPasedWithoutTouch}, fire {ball.Particle2.isPlaying}, velocity {ball.GetComponent<Rigidbody>().velocity}");
        DestructiveBehaviour block = Find<DestructiveBehaviour>();
        screen.AppendLine("Destructive block: " + (block == null ? "gone" : "life " + block.Texto.text));
        // Only the open menu's items are listed.
        Items(menus.Menus[menus.MenuSelected].MenuGameObject.transform, screen);
        if (control.RateMenu.GetComponent<CanvasGroup>().alpha > 0)
            Items(control.RateMenu.transform, screen);
        return screen.ToString().TrimEnd();
    }

    /// <summary>A broken layer has let its pieces go; a splash has none.</summary>
    static int Whole(Transform tower) => Enumerable.Range(0, tower.childCount).Count(i => tower.GetChild(i).childCount > 0);

    /// <summary>
    /// For each direct child, the first of its Text, Slider value, Dropdown value or Image (sprite
    /// name, else fill amount to two decimals) is printed; children with none of these are left
    /// out.
    /// </summary>
    static void Items(Transform menu, StringBuilder screen)
    {
        for (int i = 0; i < menu.childCount; i++)
        {
            GameObject item = menu.GetChild(i).gameObject;
            // Newlines are flattened so each item stays on one line.
            string shown = item.GetComponent<Text>()?.text.Replace("\n", " ") ?? item.GetComponent<Slider>()?.value.ToString()
                ?? item.GetComponent<Dropdown>()?.value.ToString() ?? (item.GetComponent<Image>() is Image image ? image.sprite?.name ?? $"{image.fillAmount:0.00}" : null);
            if (shown != null)
                screen.AppendLine($"  {item.name}: {shown}");
        }
    }
}

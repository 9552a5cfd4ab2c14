/*
 * Tests the shared layer around the minigames: boot and the save file, money, sound channels,
 * level scoring and card rewards, menu scenes, ads, translations, the more-apps panel, and several
 * reusable UI and animation components. Each test builds only the objects it needs inside host
 * scenes, advances host time, and then reads scene roots, saved data or the sources still playing.
 * Playing lists clip names per channel from the scene that holds Main. TestLevel opens Level's
 * protected End, Next and Answer so a test can play a game's part.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProgramTests : GameTest
{
    /// <summary>
    /// Clip names of the sources still playing on a channel (they live in the kept scene).
    /// </summary>
    internal static string[] Playing(SoundType type)
    {
        // A source counts only if its channel matches and its own reference list still contains
        // it, and the names keep root order.
        return Main.Instance.gameObject.scene.GetRootGameObjects().Select(g => g.GetComponent<ManagerSoundSource>())
            .Where(s => s != null && s.channel == (int)type && s.reference.Contains(s)).Select(s => s.clip.name).ToArray();
    }

    static string[] Roots()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.name).ToArray();
    }

    /// <summary>
    /// Builds the tree MoreAppsButton uses: an App template under Panel whose Body holds Icon and
    /// then Title. The inflate test reaches them as GetChild(0).GetChild(0) and GetChild(1).
    /// </summary>
    static MoreAppsButton MoreApps()
    {
        var go = new GameObject("MoreApps");
        var apps = go.AddComponent<MoreAppsButton>();
        apps.moreAppsPanel = Child(go, "Panel");
        apps.appHolderTemplate = Child(apps.moreAppsPanel, "App", typeof(Button));
        var body = Child(apps.appHolderTemplate, "Body");
        Child(body, "Icon", typeof(Image));
        Child(body, "Title", typeof(Text));
        apps.showObject = Child(go, "Show");
        apps.bannerObject = Child(go, "Banner", typeof(Button));
        return apps;
    }

    [Fact]
    public void BootCreatesTheSaveSeedsMoneyAndLoadsTheMenu()
    {
        // With no save yet, the German system language becomes de, money starts at InitialMoney
        // and the saved ad flag is false.
        Host.SystemLanguage = SystemLanguage.German;
        Main.AdvertismentEnabled = false;

        Boot();
        Host.Step();

        // The save file is created under the Saves folder of persistentDataPath.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Saves", "UserInfoOctonauts.binary")));
        Assert.Equal("de", ManagerUser.UserInfo.Language);
        Assert.Equal(Main.InitialMoney, ManagerMoney.Money);
        Assert.False(ManagerUser.UserInfo.Advertisment);
        Assert.NotNull(Desplegable2.Instance);
        Assert.Equal("Main", ManagerScenes.activeScene);
    }

    [Fact]
    public void BootReadsTheSaveForcesAdsOffAndMutes()
    {
        // The save is written before boot with money 50, muted and ads on. Boot keeps the money
        // and mute but turns ads off.
        var user = ManagerUser.DataLoad();
        user.Money = 50;
        user.Muted = true;
        user.Advertisment = true;
        ManagerUser.DataSave();

        Boot();

        Assert.Equal(50, ManagerMoney.Money);
        Assert.False(ManagerUser.UserInfo.Advertisment);
        // A new effect is played on a muted source.
        Assert.True(ManagerSound.PlayEffect(Clip("e")).source.mute);
    }

    [Fact]
    public void LevelStartScoreAndAnswersGoThroughMain()
    {
        Boot();
        // Loading the level starts its background sound and hides the menu's card button.
        var level = TestLevel.Load(l =>
        {
            l.backgroundSound = Clip("music");
            l.instructionSound = Clip("intro");
        });
        Assert.False(Desplegable2.Instance.cardButton.activeSelf);
        Assert.Equal(new[] { "music" }, Playing(SoundType.Background));

        for (var i = 0; i < 4; i++)
            level.AddScore(10);
        level.Reply(true);
        Assert.Equal(new[] { "score", "score", "score", "score", "good" }, Playing(SoundType.Effect));
        Assert.Equal(new[] { "intro", "congrats" }, Playing(SoundType.Narration));

        // A wrong answer plays wrong and flashes the fade image, near full alpha after 0.05 s and
        // transparent red 0.1 s later.
        level.Reply(false);
        Assert.Equal("wrong", Playing(SoundType.Effect).Last());
        var image = Fade.Instance.image;
        Host.Run(0.05f);
        Assert.Equal(1, image.color.a, 2);
        Host.Run(0.1f);
        Assert.Equal(new Color(1, 0, 0, 0), image.color);
    }

    [Fact]
    public void FirstWinGivesAGoldenCardAndTheNewCardLeadsToLoading()
    {
        Boot();
        NewCardPanel panel = null;
        // NewCard is registered so the scene loaded by the finished level can be seen. redirect is
        // cleared first so the assert shows that finishing sets it.
        Host.RegisterScene("NewCard", () => panel = new GameObject("NewCard").AddComponent<NewCardPanel>());
        var level = TestLevel.Load(l => l.backgroundSound = Clip("music"));
        Menu.Controller.redirect = false;

        // The first win counts one completion of level Game, grants golden card 0 as pending,
        // moves progress to 1 and plays the end narration.
        level.Finish();

        var saved = ManagerUser.DataLoad();
        Assert.Equal(1, saved.Scores.Single(s => s.level == "Game").counter);
        Assert.Equal(new[] { 0 }, saved.cardsGolden);
        Assert.Equal(new[] { 0 }, saved.givenPendingGolden);
        Assert.Equal(1, saved.progress);
        Assert.True(Menu.Controller.redirect);
        Assert.Equal(new[] { "end" }, Playing(SoundType.Narration));
        // After 1.1 s the background sound is gone and the active scene holds both Level and
        // NewCard.
        Host.Run(1.1f);
        Assert.Empty(Playing(SoundType.Background));
        Assert.Equal(new[] { "Level", "NewCard" }, Roots());

        // Closing the card panel reaches Loading within 0.6 s and clears the pending card.
        panel.Close();
        Host.Run(0.6f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.False(ManagerUser.HasPendingCard());
    }

    [Fact]
    public void MenuClicksLoadTheirScenesAndBackGoesToLoading()
    {
        Boot();
        foreach (var name in new[] { "Lenguage", "Shop", "Cards" })
            Host.RegisterScene(name, () => new GameObject(name));
        var menu = Desplegable2.Instance;

        // Each click loads its scene, and all three roots end up together in the active scene.
        menu.OnClickLanguage();
        menu.OnClickShop();
        menu.OnClickCards();
        Assert.Equal(new[] { "Lenguage", "Shop", "Cards" }, Roots());

        var music = ManagerSound.PlayBackground(Clip("music"));
        // Back stops the background music, then leads to the Loading scene, which has no roots.
        menu.OnClickBack();
        Host.Run(1.1f);
        Assert.True(music == null);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Empty(Roots());
    }

    [Fact]
    public void AdsLoadGamesAndNeverShowAnything()
    {
        Boot();
        Host.Step();
        ManagerUser.UserInfo.progress = 5;

        // LoadGame switches to Maze within 0.6 s, and DataLoad still reports progress 5.
        ManagerAds.LoadGame("Maze");
        Host.Run(0.6f);
        Assert.Equal("Maze", ManagerScenes.activeScene);
        Assert.Equal(5, ManagerUser.DataLoad().progress);

        // ShowInterstitial returns false both ways. With ads off it sends no analytics event; with
        // ads on it sends one AdStart event and logs the ready warning within 3.1 s.
        Assert.False(ManagerAds.ShowInterstitial());
        Assert.Empty(Host.AnalyticsEvents);
        ManagerUser.UserInfo.Advertisment = true;
        Assert.False(ManagerAds.ShowInterstitial());
        Assert.Equal(new[] { "AdStart rewarded=False" }, Host.AnalyticsEvents);
        Host.Run(3.1f);
        Assert.Contains("Warning: Interstitial READY!", Host.Log);
        // Rewarded video also returns false.
        Assert.False(ManagerAds.ShowRewardedVideo());
    }

    [Fact]
    public void MenuShowsTheBannerOnlyAfterTheCooldown()
    {
        Boot();
        Host.RegisterScene("Menu", () =>
        {
            new GameObject("Menu").AddComponent<Menu.Controller>();
            ManagerAds.instance.moreApps = MoreApps();
        });

        // The menu is loaded once, 10 s pass, and it is reloaded twice. Across all three loads the
        // cross promotion is logged exactly once.
        SceneManager.LoadScene("Menu");
        Host.Run(10.1f);
        for (var i = 0; i < 2; i++)
        {
            SceneManager.LoadScene("Menu");
            Host.Step();
        }
        Assert.Equal(1, Host.Log.Count(l => l == "SHOW CROSS PROMOTION"));
    }

    [Fact]
    public void SoundSourcesPlayPauseFadeAndStopAtTheirEnd()
    {
        Boot();
        // The 0.5 s effect is gone after the scene change and 0.6 s. The music survives, loops,
        // and pauses and resumes.
        var effect = ManagerSound.PlayEffect(Clip("effect", 0.5f));
        var music = ManagerSound.PlayBackground(Clip("music", 0.5f));
        Host.LoadScene("Other", () => { });

        Host.Run(0.6f);
        Assert.True(effect == null);
        Assert.True(music.source.isPlaying && music.source.loop);
        music.Pause(true);
        Assert.False(music.source.isPlaying);
        music.Pause(false);
        Assert.True(music.source.isPlaying);

        // Stop(1) fades the volume, near 0.5 halfway, and the source is destroyed once the second
        // is over.
        music.Stop(1);
        Host.Run(0.5f);
        Assert.Equal(0.5f, music.source.volume, 1);
        Host.Run(0.6f);
        Assert.True(music == null);
    }

    [Fact]
    public void AnimationSoundEventsPlayOnTheirChannel()
    {
        Boot();
        var events = new GameObject("Anim").AddComponent<AnimationSoundEvent>();
        events.sound = Clip("a");
        events.sound2 = Clip("b");

        // PlaySound plays sound and PlaySound2 plays sound2, each on the channel chosen by type at
        // the moment of the call.
        events.type = AnimationSoundEvent.Type.Narration;
        events.PlaySound();
        events.PlaySound2();
        events.type = AnimationSoundEvent.Type.Background;
        events.PlaySound();
        events.type = AnimationSoundEvent.Type.Effect;
        events.PlaySound2();
        Assert.Equal(new[] { "a", "b" }, Playing(SoundType.Narration));
        Assert.Equal(new[] { "a" }, Playing(SoundType.Background));
        Assert.Equal(new[] { "b" }, Playing(SoundType.Effect));

        // StopType clears narration only; the background source keeps playing.
        ManagerSound.StopType(SoundType.Narration);
        Assert.Empty(Playing(SoundType.Narration));
        Assert.Single(Playing(SoundType.Background));
    }

    [Fact]
    public void TranslationsWaitForTheUserAndPickTheirLanguage()
    {
        Host.SystemLanguage = SystemLanguage.French;
        Sprite en = Sprite(), fr = Sprite();
        Image image = null;
        Text text = null;
        TextMeshProUGUI mesh = null;
        Host.LoadScene("UI", () =>
        {
            var i = new GameObject("Image").AddComponent<AutotranslatedImage>();
            i.translations = new[] { new AutotranslatedImage.Translation { Language = "en", sprite = en }, new AutotranslatedImage.Translation { Language = "fr", sprite = fr } };
            image = i.GetComponent<Image>();
            var t = new GameObject("Text").AddComponent<AutotranslatedText>();
            t.translations = new[] { new AutotranslatedText.Translation { Language = "fr", Text = "Bonjour" } };
            text = t.GetComponent<Text>();
            mesh = new GameObject("Mesh").AddComponent<TextMeshProUGUI>();
            mesh.text = "Hi";
            mesh.gameObject.AddComponent<AutotranslatedTextMeshPro>().translations = new[] { new AutotranslatedTextMeshPro.Translation { Language = "de", Text = "Hallo" } };
        });

        // Translated components wait for user data. Before DataLoad the image has no sprite and
        // the text is empty, and one step after it the French entries are applied.
        Host.Run(0.05f);
        Assert.Null(image.sprite);
        Assert.Equal("", text.text);
        ManagerUser.DataLoad();
        Host.Step();
        Assert.Same(fr, image.sprite);
        Assert.Equal("Bonjour", text.text);
        // The TextMeshPro text has no French entry, so it keeps Hi.
        Assert.Equal("Hi", mesh.text);
    }

    [Fact]
    public void MoreAppsPanelBlocksTheMenuAndInflatesApps()
    {
        Boot();
        Menu.Controller menu = null;
        MoreAppsButton apps = null;
        // With no menu instance, opening and closing the panel in the Game scene still leaves it
        // hidden.
        Menu.Controller.instance = null;
        Host.LoadScene("Game", () => apps = MoreApps());
        apps.OpenPanel();
        apps.ClosePanel();
        Assert.False(apps.moreAppsPanel.activeSelf);
        Host.LoadScene("Menu", () =>
        {
            menu = new GameObject("Menu").AddComponent<Menu.Controller>();
            apps = MoreApps();
        });
        Host.Run(0.05f);
        // In the menu scene the panel starts hidden. Opening it blocks menu movement and closing
        // it unblocks it.
        Assert.False(apps.moreAppsPanel.activeSelf);
        apps.OpenPanel();
        Assert.True(apps.moreAppsPanel.activeSelf && menu.movementBlocked);
        apps.ClosePanel();
        Assert.False(apps.moreAppsPanel.activeSelf || menu.movementBlocked);

        ManagerUser.UserInfo.Language = "fr";
        var icon = Sprite();
        var one = new PanelApp { id = "one", icon = icon };
        one.title["fr"] = "Un";
        one.title["en"] = "One";
        var two = new PanelApp { id = "two", googleplayurl = "url-two" };
        two.title["en"] = "Two";
        // Each app is cloned from the template under the template's parent and named by id. The
        // title uses the user's language and falls back to en. The app whose bundle id is this
        // application's identifier is left out, and the template is hidden.
        foreach (var app in new[] { one, two, new PanelApp { id = "self", appbundleid = Application.identifier } })
            app.Inflate(apps.appHolderTemplate);

        var list = apps.appHolderTemplate.transform.parent;
        Assert.Equal(new[] { "App", "one", "two" }, Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).name));
        Assert.False(apps.appHolderTemplate.activeSelf);
        Assert.Same(icon, list.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal("Un", list.GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("Two", list.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text);
        // Clicking an app's button opens its googleplayurl.
        list.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "url-two" }, Host.OpenedUrls);
    }

    [Fact]
    public void GridResizesToItsChildrenAfterTheFirstFrame()
    {
        GridLayoutResize grid = null;
        Host.LoadScene("UI", () =>
        {
            var go = new GameObject("Grid", typeof(RectTransform));
            go.AddComponent<GridLayoutGroup>().spacing = new Vector2(10, 10);
            for (var i = 0; i < 7; i++)
                Child(go, "Cell", typeof(RectTransform));
            grid = go.AddComponent<GridLayoutResize>();
            grid.resizeWidthChildren = grid.vertical = grid.horizontal = true;
            grid.cols = 2;
        });
        // The grid is not resized at load, only on the first step, giving 770 by 440 for seven
        // cells in two columns with 10 spacing.
        Assert.False(grid.finished);

        Host.Step();
        Assert.True(grid.finished);
        Assert.Equal(new Vector2(770, 440), grid.rt.rect.size);
    }

    [Fact]
    public void ParallaxLayersLeapfrogTheirClones()
    {
        Host.LoadScene("Game", () =>
        {
            var back = new GameObject("Back").AddComponent<Parallax>();
            back.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(1000, 100);
            var front = new GameObject("Front").AddComponent<Parallax>();
            front.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(1000, 100);
            front.type = Parallax.Type.Relative;
            front.relativeTo = back;
            front.relativeSpeed = 1.5f;
        });
        // Reads the x of the root object with the given name; Single fails if the name is missing
        // or repeated.
        Func<string, float> x = name => SceneManager.GetActiveScene().GetRootGameObjects().Single(g => g.name == name).transform.position.x;

        Host.Step();
        // Both layers start at the origin. After this second back is at 2 and front at 3, 1.5
        // times as far, and back's clone trails by 10.
        Host.Run(1);
        Assert.Equal(2, x("Back"), 2);
        Assert.Equal(-8, x("Back(Clone)"), 2);
        Assert.Equal(3, x("Front"), 2);
        // By now back has jumped ahead of its clone, to -9.8 against 0.2, still 10 apart. Four
        // roots remain in the scene.
        Host.Run(4.1f);
        Assert.Equal(-9.8f, x("Back"), 1);
        Assert.Equal(0.2f, x("Back(Clone)"), 1);
        Assert.Equal(4, Roots().Length);
    }

    [Fact]
    public void MaskAnimatorShowsEachFrameThenDestroysItsRoot()
    {
        var frames = new[] { Sprite(), Sprite(), Sprite() };
        MaskAnimator animator = null;
        Host.LoadScene("Game", () =>
        {
            var root = new GameObject("Root");
            animator = Child(root, "Mask").AddComponent<MaskAnimator>();
            animator.sprites = frames;
            animator.selfDestroy = true;
            animator.rootObject = root;
        });
        Host.Step();
        var mask = animator.GetComponent<SpriteMask>();

        // StartAnimation shows frame 0 at once and frame 1 after 0.11 s. With selfDestroy set,
        // rootObject and the mask inside it are gone within 0.36 s.
        animator.StartAnimation();
        Assert.Same(frames[0], mask.sprite);
        Host.Run(0.11f);
        Assert.Same(frames[1], mask.sprite);
        Host.Run(0.25f);
        Assert.True(animator == null);
    }

    [Fact]
    public void EnableAnimationPlaysEachTimeItsObjectIsEnabled()
    {
        Animator animator = null;
        Host.LoadScene("Game", () =>
        {
            var go = new GameObject("Pop");
            go.AddComponent<OnEnableAnimation>().animationName = "Pop";
            animator = go.GetComponent<Animator>();
        });
        // Adding OnEnableAnimation alone leaves an Animator on the object. Pop plays on the first
        // enable and again after disabling and re-enabling from Idle.
        Assert.Equal("Pop", animator.state);
        animator.Play("Idle");
        animator.gameObject.SetActive(false);
        animator.gameObject.SetActive(true);
        Assert.Equal("Pop", animator.state);
    }
}

/// <summary>
/// A bare level: the test plays the game's part through the protected calls.
/// </summary>
public class TestLevel : Level
{
    /// <summary>
    /// won defaults to true, so Finish with no argument ends the level as a win.
    /// </summary>
    public void Finish(bool won = true)
    {
        End(won);
    }

    public void Forward()
    {
        Next();
    }

    public void Reply(bool good)
    {
        Answer(good);
    }

    /// <summary>
    /// Loads the "Game" scene holding the level and runs its first frame (Level.Start).
    /// </summary>
    public static TestLevel Load(Action<TestLevel> setup = null)
    {
        TestLevel level = null;
        Host.LoadScene("Game", () =>
        {
            level = new GameObject("Level").AddComponent<TestLevel>();
            // setup runs right after AddComponent and before the first step, so sounds assigned
            // there are in place when the level starts.
            if (setup != null) setup(level);
        });
        Host.Step();
        return level;
    }
}

/*
 * Checks the shared game rules outside any single minigame through the static managers and a
 * TestLevel built by the GameTest base. It covers the user record's save, load and erase cycle,
 * language switching, scores, purchases and card draws, money bounds, colour conversion, and the
 * integer grid's access and shuffles. It also covers a level's end, timer, scoring and finish
 * flow. The managers keep state between calls within a test, so the order of calls in each fact is
 * part of what is checked.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void NewUserIsSavedLoadedAndErased()
    {
        // Loading with nothing saved yields a fresh user whose language is en.
        var user = ManagerUser.DataLoad();
        Assert.Equal("en", user.Language);
        // AddItem returns true only for an id not yet held, so the repeat of 3 is refused and
        // Items keeps a single 3.
        Assert.True(ManagerUser.AddItem(3));
        Assert.False(ManagerUser.AddItem(3));

        // The reload shows the item was saved, and a new user starts with 104 bronze cards
        // pending.
        var loaded = ManagerUser.DataLoad();
        Assert.Equal(new[] { 3 }, loaded.Items);
        Assert.Equal(104, loaded.cardsBronzePending.Count);

        // After DataErase the next load builds a fresh user again, so Items is empty.
        ManagerUser.DataErase();
        Assert.Empty(ManagerUser.DataLoad().Items);
    }

    [Fact]
    public void LanguageChangesOnlyToKnownCodesAndReloadsNarrations()
    {
        Boot();
        var hello = Clip("hello");
        var bonjour = Clip("hello", 2);
        // The French clip is registered under the fr narration path, so PlayNarration returns it
        // in place of the English clip only after the language switch.
        Host.AddResource("Narrations/fr/hello", bonjour);

        // xx is not a known code, so the language stays en and the narration still resolves to the
        // English clip.
        ManagerUser.ChangeLanguage("xx");
        Assert.Equal("en", ManagerUser.UserInfo.Language);
        Assert.Same(hello, ManagerSound.PlayNarration(hello).clip);

        ManagerUser.ChangeLanguage("fr");
        Assert.Same(bonjour, ManagerSound.PlayNarration(hello).clip);
        // The switch is saved as well: a fresh load reads fr.
        Assert.Equal("fr", ManagerUser.DataLoad().Language);
    }

    [Fact]
    public void ScoresPurchasesAndCards()
    {
        var user = ManagerUser.DataLoad();
        // A level has no score object until ScoreLevel is first called for it.
        Assert.Null(ManagerUser.GetScoreLevel("Maze"));
        ManagerUser.ScoreLevel(5, "Maze");
        // ScoreLevel keeps the best score and counts every call: after 5 then 3 the score stays 5
        // with counter 2, and a later 8 gives score 8 with counter 3. The same object is updated
        // in place, which is why the earlier reference sees the new values.
        var score = ManagerUser.ScoreLevel(3, "Maze");
        Assert.Equal(new[] { 5, 2 }, new[] { score.score, score.counter });
        ManagerUser.ScoreLevel(8, "Maze");
        Assert.Equal(new[] { 8, 3 }, new[] { score.score, score.counter });
        Assert.Same(score, ManagerUser.GetScoreLevel("Maze"));

        // BuyLevel succeeds only once per level, and unlocking applies only to the level bought,
        // so Bricks stays locked.
        Assert.True(ManagerUser.BuyLevel("Maze"));
        Assert.False(ManagerUser.BuyLevel("Maze"));
        Assert.True(ManagerUser.IsLevelUnlocked("Maze"));
        Assert.False(ManagerUser.IsLevelUnlocked("Bricks"));

        Assert.False(ManagerUser.HasPendingCard());
        // Drawing a silver card gives card 0 and leaves 18 silver cards pending.
        Assert.True(ManagerUser.AddCard(ManagerUser.CardType.Silver));
        Assert.True(ManagerUser.HasPendingCard());
        Assert.Equal(new[] { 0 }, user.cardsSilver);
        Assert.Equal(18, user.cardsSilverPending.Count);
        // With the golden pool emptied AddCard has nothing to give and returns false.
        // HasMissingCard stays true while the silver and bronze pools still hold cards, and turns
        // false once they are empty too.
        user.cardsGoldenPending.Clear();
        Assert.False(ManagerUser.AddCard(ManagerUser.CardType.Golden));
        Assert.True(ManagerUser.HasMissingCard());
        user.cardsSilverPending.Clear();
        user.cardsBronzePending.Clear();
        Assert.False(ManagerUser.HasMissingCard());
    }

    [Fact]
    public void MoneyStaysWithinItsBoundsAndIsSaved()
    {
        ManagerUser.DataLoad();
        // Money is kept between 0 and MaximumMoney and saved on each change: 95 + 10 stops at 99,
        // 99 - 5 gives 94, and 5 - 8 floors at 0.
        ManagerMoney.MaximumMoney = 99;
        ManagerMoney.Money = 95;

        ManagerMoney.Add(10);
        Assert.Equal(99, ManagerUser.DataLoad().Money);
        ManagerMoney.substract(5);
        Assert.Equal(94, ManagerUser.DataLoad().Money);
        ManagerMoney.Money = 5;
        ManagerMoney.substract(8);
        Assert.Equal(0, ManagerUser.UserInfo.Money);
        // With 0 money only a zero cost can be paid.
        Assert.True(ManagerMoney.canPay(0));
        Assert.False(ManagerMoney.canPay(1));

        ManagerUser.UserInfo.Advertisment = true;
        ManagerMoney.buyFreeAd();
        Assert.False(ManagerUser.UserInfo.Advertisment);
    }

    [Fact]
    public void PaletteConvertsBetweenFormats()
    {
        // CMYK percentages map as 255 × (1 − c) × (1 − k): red 255 × 0.8 = 204 (CC), green 255 ×
        // 0.5 × 0.8 = 102 (66), and blue 0.
        Assert.Equal("#CC6600", ManagerPalette.Color2Hex(ManagerPalette.CMYK2Color(0, 50, 100, 20)));
        // Only the low 24 bits become the colour, so 0x7F336699 gives #336699, while alpha comes
        // from the 0.5 argument.
        var color = ManagerPalette.Hex2Color(0x7F336699, 0.5f);
        Assert.Equal("#336699", ManagerPalette.Color2Hex(color));
        Assert.Equal(0.5f, color.a);
        // The string form takes six hex digits without a hash and yields full alpha.
        Assert.Equal(new Color32(255, 128, 0, 255), (Color32)ManagerPalette.Hex2Color("FF8000"));
    }

    [Fact]
    public void GridReadsAndWritesByRowColumnRectAndDiagonal()
    {
        // The grid is 4 columns by 3 rows and ends up holding 0..11 in row-major order. Indexing
        // is [row, column], so [1, 2] is 1 × 4 + 2 = 6.
        var a = new Int2dArray(4, 3, 0, (ref int v) => v++);
        Assert.Equal(6, a[1, 2]);
        Assert.Equal(new[] { 4, 5, 6, 7 }, a.GetRow(1));
        Assert.Equal(new[] { 1, 5, 9 }, a.GetCol(1));
        Assert.Equal(new[] { 5, 6, 9, 10 }, a.GetRect1d(1, 1, 2, 2));
        Assert.Equal(9, a.GetRect2d(1, 1, 2, 2)[1, 0]);
        // The default diagonal runs down and right and stops at the edge: [0,2] = 2, then [1,3] =
        // 7.
        Assert.Equal(new[] { 2, 7 }, a.GetDiagonal(0, 2, 0));
        // Up-left from [2,3] reads 11, 6, 1. Down-left from [0,1] reads 1, then 4 at [1,0].
        Assert.Equal(new[] { 11, 6, 1 }, a.GetDiagonal(2, 3, 0, Int2dArray.Direction.Up, Int2dArray.Direction.Left));
        Assert.Equal(new[] { 1, 4 }, a.GetDiagonal(0, 1, 0, Int2dArray.Direction.Down, Int2dArray.Direction.Left));

        // Trace on a 3×3 grid of zeros. Row 0 becomes 1s, then column 2 becomes 2s. SetRect(0, 1,
        // ...) takes column 0 and row 1 first, so the 3s fill rows 1–2 and columns 0–1. The main
        // diagonal becomes 4s, and the down-left diagonal from [0,1] writes 5 at [0,1] and [1,0].
        var b = new Int2dArray(3, 3);
        b.SetRow(0, 1);
        b.SetCol(2, 2);
        b.SetRect(0, 1, 2, 2, 3);
        b.SetDiagonal(0, 0, 4);
        b.SetDiagonal(0, 1, 5, Int2dArray.Direction.Down, Int2dArray.Direction.Left);
        // Stringify writes each value followed by a space and ends each row with a newline.
        Assert.Equal("4 5 2 " + Environment.NewLine + "5 4 2 " + Environment.NewLine + "3 3 4 " + Environment.NewLine, b.Stringify());
    }

    [Fact]
    public void ShufflesKeepTheCellsOfTheirPart()
    {
        var a = new Int2dArray(4, 4, 0, (ref int v) => v++);
        void Keeps(Func<int[]> part, Action shuffle)
        {
            // Sorting the values before and after lets the shuffle reorder cells while forbidding
            // it to lose or bring in any value.
            var before = part().OrderBy(v => v).ToArray();
            shuffle();
            Assert.Equal(before, part().OrderBy(v => v));
        }

        Keeps(() => a.GetRow(1), () => a.ShuffleRow(1));
        Keeps(() => a.GetCol(2), () => a.ShuffleCol(2));
        // The same rectangle is given to GetRect1d and ShuffleRect with their argument pairs
        // swapped.
        Keeps(() => a.GetRect1d(1, 2, 3, 2), () => a.ShuffleRect(2, 1, 2, 3));
        Keeps(() => a.GetDiagonal(0, 1, 0), () => a.ShuffleDiagonal(0, 1));
        // ShuffleAll must change the order of the whole backing array m while keeping exactly the
        // values 0..15.
        a.ShuffleAll();
        Assert.NotEqual(Enumerable.Range(0, 16), a.m);
        Assert.Equal(Enumerable.Range(0, 16), a.m.OrderBy(v => v));
    }

    [Fact]
    public void LevelEndsAfterItsIterationsAndScoreFloorsAtZero()
    {
        // With iterations = 2, the first two Forward calls raise no end. The third reaches
        // currentLevel 2, fires OnEnd once and finishes with a victory.
        var level = TestLevel.Load(l => l.iterations = 2);
        int ends = 0, seen = 0;
        Level.OnEnd += l => ends++;
        Level.OnScore += l => seen = l.score;

        level.Forward();
        level.Forward();
        Assert.Equal(0, ends);
        level.Forward();
        Assert.Equal(2, level.currentLevel);
        Assert.True(ends == 1 && level.gameFinished && level.victory);

        // OnScore and currentGap receive the raw -50, but score itself floors at 0.
        level.AddScore(-50);
        Assert.Equal(-50, seen);
        Assert.Equal(0, level.score);
        Assert.Equal(-50, level.currentGap);
    }

    [Fact]
    public void LevelTimeRunsOutAndRestartsAndEscapeLoadsLoading()
    {
        var level = TestLevel.Load(l =>
        {
            l.gameTimeMode = true;
            l.gameTime = 1;
        });
        // A one-second timer has not expired after 0.9 s, and another 0.2 s ends it. Running out
        // counts as a victory and leaves gameTime at 0. After Restart the level is still running
        // half a second later.
        Host.Run(0.9f);
        Assert.False(level.gameFinished);
        Host.Run(0.2f);
        Assert.True(level.gameFinished && level.victory);
        Assert.Equal(0, level.gameTime);
        level.Restart();
        Host.Run(0.5f);
        Assert.False(level.gameFinished);

        // Escape takes effect on the next step and loads the scene named Loading.
        Host.KeyDown(KeyCode.Escape);
        Host.Step();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LaterWinsGiveBronzeAndALossChangesNothing()
    {
        Boot();
        NewCardPanel panel = null;
        Menu.FinishScreen finish = null;
        Host.RegisterScene("NewCard", () => panel = new GameObject("NewCard").AddComponent<NewCardPanel>());
        Host.RegisterScene("FinishScreen", () => finish = new GameObject("Finish").AddComponent<Menu.FinishScreen>());
        var level = TestLevel.Load(l => l.backgroundSound = Clip("music"));
        var user = ManagerUser.UserInfo;
        // A score already recorded for Game makes the following finish a later win.
        ManagerUser.ScoreLevel(1, "Game");

        // The win gives bronze card 0, records it as given, and leaves 18 golden cards pending
        // with progress 0. The NewCard scene opens first, and the finish screen appears only once
        // the panel is closed, with FinishScreen.level set to this level.
        level.Finish();
        Assert.Equal(new[] { 0 }, user.cardsBronze);
        Assert.Equal(new[] { 0 }, user.givenPendingBronze);
        Assert.Equal(18, user.cardsGoldenPending.Count);
        Assert.Equal(0, user.progress);
        Assert.Null(finish);
        panel.Close();
        Assert.Same(level, Menu.FinishScreen.level);
        Assert.NotNull(finish);

        var saves = 0;
        ManagerUser.OnDataSave += () => saves++;
        finish = null;
        // A loss still raises the score counter to 2, but it triggers no save and gives no card,
        // and it opens the finish screen directly.
        level.Finish(false);
        Assert.Equal(0, saves);
        Assert.Equal(2, ManagerUser.GetScoreLevel("Game").counter);
        Assert.Equal(new[] { 0 }, user.cardsBronze);
        Assert.NotNull(finish);

        // The background music has stopped 1.1 s after the finish. Restart on the finish screen
        // unfinishes the level, hides the Desplegable2 panel and plays the music clip again.
        Host.Run(1.1f);
        Assert.Empty(ProgramTests.Playing(SoundType.Background));
        finish.Restart();
        Assert.False(level.gameFinished);
        Assert.False(Desplegable2.Instance.panel.activeSelf);
        Assert.Equal(new[] { "music" }, ProgramTests.Playing(SoundType.Background));
    }
}

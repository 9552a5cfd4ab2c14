/*
 * Plays the Maze minigame and checks its Maze data class. Level builds a 10×10 maze with every
 * wall set except the listed ones and the exit at (1, 3), then serialises it into a TextAsset
 * named 0. Play sets the saved progress, a Line prefab, three level buttons and the maze creator
 * before loading. Press and Swipe feed keyboard and touch input through the host, and each is
 * followed by a second of host time before AssertAt checks both the grid cell and the world
 * position of the player.
 */
using System.IO;
using System.Linq;
using Maze;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using MazeData = Maze.Maze;

public class MazeTests : GameTest
{
    Controller game;
    Transform lines;
    ActionOnClickUI[] buttons = new ActionOnClickUI[3];

    static TextAsset Level(params (bool vertical, int x, int y)[] open)
    {
        var maze = new MazeData(10, 10) { endX = 1, endY = 3 };
        foreach (var o in open)
            if (o.vertical) maze.SetVertical(o.x, o.y, false); else maze.SetHorizontal(o.x, o.y, false);
        return new TextAsset(JsonUtility.ToJson(maze)) { name = "0" };
    }

    void Play(int progress = 0)
    {
        Boot();
        ManagerUser.UserInfo.maze_completed_levels = progress;
        var line = Host.Prefab("Line", go => go.AddComponent<Line>(), typeof(SpriteRenderer));
        Host.LoadScene("Maze", () =>
        {
            MainCamera();
            Wallet();
            var go = new GameObject("Maze");
            game = go.AddComponent<Controller>();
            game.hand = Hand();
            game.player = new GameObject("Player").transform;
            game.playerSpeed = 5;
            game.maxSwipeTime = 0.5f;
            game.minSwipeDist = 50;
            game.adventureNarration = Clip("adventure");
            // Start (0,0), a junction at (1,0) with a dead end at (2,0), a corridor up from it to the exit (1,3).
            game.levels = new[] { Level((true, 0, 0), (true, 1, 0), (false, 1, 1), (false, 1, 2), (false, 1, 3)) };
            game.selectLevelParent = Child(go, "Select");
            game.selectLevelAnimator = game.selectLevelParent.AddComponent<Animator>();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = Child(game.selectLevelParent, "Button" + i, typeof(Image)).AddComponent<ActionOnClickUI>();
                buttons[i].image = buttons[i].GetComponent<Image>();
                buttons[i].text = Child(buttons[i].gameObject, "Text").AddComponent<Text>();
            }
            game.selectLevelButtons = buttons;
            game.mazeCreator = Child(go, "Creator").AddComponent<MazeCreator>();
            game.mazeCreator.controller = game;
            game.mazeCreator.linePrefab = line;
            lines = game.mazeCreator.linesParent = Child(go, "Lines").transform;
        });
        Host.Step();
    }

    static void Press(KeyCode key)
    {
        Host.KeyDown(key);
        Host.Step();
        Host.KeyUp(key);
        Host.Run(1);
    }

    static void Swipe(Vector2 from, Vector2 to, float seconds)
    {
        // A touch begins at from, stays there for the given seconds, then moves to to in one frame
        // before all touches end. The slow-swipe test pushes that hold past maxSwipeTime 0.5.
        Host.Touches(new Touch { phase = TouchPhase.Began, position = from });
        Host.Step();
        Host.Touches(new Touch { phase = TouchPhase.Stationary, position = from });
        Host.Run(seconds);
        Host.Touches(new Touch { phase = TouchPhase.Moved, position = to });
        Host.Step();
        Host.Touches();
        Host.Run(1);
    }

    void AssertAt(int x, int y)
    {
        Assert.Equal((x, y), (game.playerX, game.playerY));
        // Cells map to world space by x - 5 and y - 4.5, so (0, 0) is at (-5, -4.5) and the exit
        // (1, 3) is at (-4, -1.5).
        Assert.Equal(new Vector3(x - 5, y - 4.5f, 0), game.player.position);
    }

    [Fact]
    public void FirstPlayOpensLevelZeroMovesByKeyAndSwipeAndWinsSaved()
    {
        Play();

        Assert.False(game.selectLevelParent.activeSelf);
        // 220 lines means 11 wall positions by 10 cells in each of the two orientations. Exactly
        // the five opened walls are hidden, leaving 215.
        Assert.Equal(220, lines.childCount);
        Assert.Equal(215, Enumerable.Range(0, 220).Count(i => lines.GetChild(i).GetComponent<SpriteRenderer>().enabled));
        AssertAt(0, 0);

        Press(KeyCode.RightArrow);
        AssertAt(1, 0);
        // The first move removes the hand hint.
        Assert.True(game.hand == null);

        // One swipe up slides along the corridor to the exit.
        Swipe(new Vector2(900, 500), new Vector2(900, 700), 0);
        AssertAt(1, 3);
        // Reaching the exit saves progress 1 at once, but gameFinished waits for the further 1.5
        // s.
        Assert.Equal(1, ManagerUser.UserInfo.maze_completed_levels);
        Assert.False(game.gameFinished);

        Host.Run(1.5f);
        Assert.True(game.gameFinished && game.victory);
        Assert.Equal(1, ManagerUser.DataLoad().maze_completed_levels);
    }

    [Fact]
    public void LaterProgressShowsSelectionOfOpenLevelsAndReplaysKeepProgress()
    {
        Play(1);

        // With progress 1 the buttons read 1 to 3 and only the third shows its image. Clicking
        // that one leaves the game unblocked.
        Assert.Equal(new[] { "1", "2", "3" }, buttons.Select(b => b.text.text));
        Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.image.enabled));
        Assert.Equal(Color.black, buttons[0].text.color);
        Assert.NotEqual(Color.black, buttons[1].text.color);
        Assert.True(game.selectLevelParent.activeSelf);

        ((IPointerClickHandler)buttons[2]).OnPointerClick(new PointerEventData());
        Assert.False(game.blocked);
        ((IPointerClickHandler)buttons[0]).OnPointerClick(new PointerEventData());
        ((IPointerClickHandler)buttons[1]).OnPointerClick(new PointerEventData());
        // Of the two later clicks only the first takes effect: level 0 is selected and the panel
        // animates to Exit, then hides after 1.1 s.
        Assert.Equal("Exit", game.selectLevelAnimator.state);
        Host.Run(1.1f);
        Assert.False(game.selectLevelParent.activeSelf);
        Assert.Equal(0, game.selectedLevel);
        AssertAt(0, 0);

        Press(KeyCode.RightArrow);
        Press(KeyCode.UpArrow);
        Host.Run(1);
        // Replaying level 0 leaves completed levels at 1.
        Assert.Equal(1, ManagerUser.UserInfo.maze_completed_levels);
        Assert.True(game.gameFinished && game.victory);

        game.Restart();
        Host.Step();
        // Restart with progress brings the selection panel back in its Enter state.
        Assert.True(game.selectLevelParent.activeSelf);
        Assert.Equal("Enter", game.selectLevelAnimator.state);
    }

    [Fact]
    public void WallsEdgesDeadEndsAndSlowSwipesStopThePlayer()
    {
        Play();

        // Left and down would leave the grid, and up meets the wall above (0, 0). The right swipe
        // is held 0.6 s, over maxSwipeTime, so none of these moves the player.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.UpArrow);
        Swipe(new Vector2(900, 500), new Vector2(1300, 500), 0.6f);
        AssertAt(0, 0);

        // Right from the junction goes one cell into the dead end and stops there.
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        // At the dead end a further right press and a mostly horizontal swipe, 400 px across and
        // 20 up, do not pass its wall.
        Swipe(new Vector2(900, 500), new Vector2(1300, 520), 0);
        AssertAt(2, 0);
    }

    [Fact]
    public void RestartRebuildsTheLevelOnceAndPutsThePlayerBack()
    {
        Play();
        Press(KeyCode.RightArrow);

        game.Restart();
        Host.Step();

        // Restart rebuilds the 220 lines without doubling them and returns the player to the
        // start.
        Assert.Equal(220, lines.childCount);
        Assert.True(game.mazeLoaded);
        AssertAt(0, 0);
    }

    [Fact]
    public void MazesOfAnyShapeAreSavedAndLoadedByName()
    {
        var maze = new MazeData(3, 2);
        // A new maze has every wall set, including the far edges at index width and height, such
        // as vertical (3, 1) on a 3×2 maze.
        Assert.True(maze.GetHorizontal(2, 2) && maze.GetVertical(3, 1));
        Directory.CreateDirectory(MazeData.SAVE_PATH);
        maze.Save("wide");
        // Save writes wide.json under SAVE_PATH. Its text is registered as the resource Maze/wide,
        // and Load finds it by name with its width kept.
        Host.AddResource("Maze/wide", new TextAsset(File.ReadAllText(MazeData.SAVE_PATH + "/wide.json")));
        Assert.Equal(3, MazeData.Load("wide").width);
    }
}

/*
 * Tests for Bubbles. Level builds a Config from a row-major cell array with an optional fixed
 * shooting order. Play loads a scene whose grid starts at (-1, 3) with the cannon below it. Placed
 * bubbles make up the board, and the one unplaced bubble is the loaded shot. Tests aim the shot by
 * clicking a board bubble or the cannon, and fake impacts with OnCollisionEnter2D. They check
 * snapping, popping, dropping loose bubbles, win and loss, restart, and choosing a level from
 * stored progress.
 */
using System.Linq;
using Bubbles;
using UnityEngine;
using Xunit;

public class BubblesTests : GameTest
{
    Controller game;
    Ceiling ceiling;

    // Cells row by row from the top, -1 empty; an order makes it fixed.
    static Config Level(int width, int[] cells, params int[] order)
    {
        var config = ScriptableObject.CreateInstance<Config>();
        // The height is cells.Length / width, so 6 cells at width 3 make 2 rows.
        config.grid = new Int2dArray(width, cells.Length / width) { m = cells };
        // An empty order array means the order is not fixed.
        config.fixedOrder = order.Length > 0;
        config.order = order;
        return config;
    }

    // The grid's top-left cell is at (-1, 3), one unit a cell; the cannon at (0, -4).
    void Play(params Config[] levels)
    {
        Boot();
        var effect = Host.Prefab("Explosion", null, typeof(ParticleSystem));
        var prefab = Host.Prefab("Bubble", go =>
        {
            var bubble = go.AddComponent<Bubble>();
            bubble.animator = go.AddComponent<Animator>();
            bubble.spriteRenderer = go.AddComponent<SpriteRenderer>();
            bubble.pivot = go.transform;
            bubble.shinePrefab = bubble.explosionPrefab = effect;
            go.AddComponent<BoxCollider2D>();
        });
        Host.LoadScene("Bubbles", () =>
        {
            MainCamera();
            Wallet();
            ceiling = new GameObject("Ceiling").AddComponent<Ceiling>();
            var go = new GameObject("Bubbles");
            game = go.AddComponent<Controller>();
            game.levels = levels;
            game.sprites = new[] { Sprite(), Sprite(), Sprite() };
            game.bubblePrefab = prefab;
            game.bubblesParent = Child(go, "Grid").transform;
            game.bubblesParent.position = new Vector3(-1, 3);
            game.canon = new GameObject("Canon").AddComponent<Canon>();
            game.canon.transform.position = new Vector3(0, -4);
        });
    }

    Bubble[] Board => game.bubblesParent.GetComponentsInChildren<Bubble>().Where(b => b.placed).ToArray();
    /// <summary>
    /// Single requires exactly one unplaced bubble, the loaded shot.
    /// </summary>
    Bubble Loaded => game.bubblesParent.GetComponentsInChildren<Bubble>().Single(b => !b.placed);
    Bubble At(int x, int y) => Board.Single(b => b.x == x && b.y == y);

    static void Hit(Bubble shot, Component what)
    {
        shot.SendMessage("OnCollisionEnter2D", new Collision2D(what.gameObject));
    }

    [Fact]
    public void ShotSnapsPopsItsGroupDropsTheLooseAndTheEmptyBoardWins()
    {
        // Row 0 holds colour-0 bubbles at x 0 and 1, row 1 holds a colour-1 bubble under x 1, and
        // the order is just colour 0.
        Play(Level(3, new[] { 0, 0, -1, -1, 1, -1 }, 0));
        Host.Step();
        var hanging = At(1, 1);
        Assert.Equal(3, Board.Length);
        // Cell (1, 1) sits one unit right of and one unit below the grid origin.
        Assert.Equal(new Vector3(0, 2), hanging.transform.position);
        Assert.Same(game.sprites[1], hanging.spriteRenderer.sprite);
        var shot = Loaded;
        Assert.Equal(0, shot.id);
        Assert.Equal(new Vector3(0, -4), shot.transform.position);

        var target = At(0, 0);
        // Clicking the target fires the shot toward it, up and to the left of the cannon.
        target.SendMessage("OnMouseUp");
        Host.Run(0.2f);
        Assert.True(shot.transform.position.y > -4 && shot.transform.position.x < 0);
        Hit(shot, target);
        // The shot snaps to the empty cell (0, 1) at (-1, 2) and joins the two colour-0 bubbles,
        // so three pop.
        Assert.Equal(new Vector3(-1, 2), shot.transform.position);
        Assert.Equal(30, game.score);
        Assert.Equal(42, global::Wallet.instance.stars.particleCount);
        Host.Run(0.5f);
        Assert.True(target == null && shot == null);
        // With its row-0 neighbours gone, the colour-1 bubble falls instead of staying on the
        // board.
        Assert.True(hanging != null && hanging.transform.position.y < 1.5f);
        // Progress is saved before gameFinished is set; the win follows after a further delay.
        Assert.Equal(1, ManagerUser.DataLoad().bubble_completed_levels);
        Assert.False(game.gameFinished);
        Host.Run(0.6f);
        Assert.True(game.gameFinished && game.victory);
    }

    [Fact]
    public void CannonShootsUpToTheCeilingTwoDoNotPopAndAnEmptiedOrderLosesUntilRestart()
    {
        // One row with colour 1 at x 2; clicking the cannon shoots straight up at speed 10, and
        // the ceiling snaps the shot to (0, 3), which is row-0 cell x 1.
        Play(Level(3, new[] { -1, -1, 1 }, 1));
        Host.Step();
        var shot = Loaded;
        game.canon.SendMessage("OnMouseUp");
        Assert.Equal(new Vector2(0, 10), shot.GetComponent<Rigidbody2D>().velocity);
        Hit(shot, ceiling);
        Assert.Equal(new Vector3(0, 3), shot.transform.position);
        // Two bubbles of the same colour do not pop, and with the single-entry order used up the
        // game is lost.
        Assert.Equal(0, game.score);
        Assert.True(game.gameFinished);
        Assert.False(game.victory);
        Assert.Equal(0, ManagerUser.UserInfo.bubble_completed_levels);

        game.Restart();
        Host.Step();
        // Restart rebuilds the board and the order, so the loaded bubble is colour 1 again.
        Assert.Single(Board);
        Assert.Equal(1, Loaded.id);
    }

    [Fact]
    public void OnlyBoardBubblesAreTargetsWallsBounceAndNoRoomLoses()
    {
        // No order is given; the row is full of colour 2, and the loaded bubble is colour 2 as
        // well.
        Play(Level(2, new[] { 2, 2 }));
        Host.Step();
        var shot = Loaded;
        Assert.Equal(2, shot.id);
        shot.SendMessage("OnMouseUp");
        // Clicking the shot itself does not fire it: no Rigidbody2D is added.
        Assert.Null(shot.GetComponent<Rigidbody2D>());

        At(1, 0).SendMessage("OnMouseUp");
        Hit(shot, new GameObject("Wall").transform);
        Host.Step();
        Assert.NotEqual(Vector2.zero, shot.GetComponent<Rigidbody2D>().velocity);
        Hit(shot, At(0, 0));
        Assert.True(game.gameFinished);
        // Hitting a bubble when the row has no free cell loses, and the shot is never placed.
        Assert.False(game.victory || shot.placed);
    }

    [Fact]
    public void ProgressPicksTheLevelAndReplaysOfTheLastDoNotAdvanceIt()
    {
        Play(Level(1, new[] { 1 }, 1), Level(3, new[] { 0, 0, -1 }, 0));
        // With stored progress at 2, the second level (index 1) is chosen.
        ManagerUser.UserInfo.bubble_completed_levels = 2;
        Host.Step();
        Assert.Equal(1, game.selectedLevel);
        Assert.Equal(2, Board.Length);

        var shot = Loaded;
        At(1, 0).SendMessage("OnMouseUp");
        Hit(shot, At(1, 0));
        Host.Run(1.1f);
        Assert.True(game.victory);
        // Winning that last level again leaves stored progress at 2.
        Assert.Equal(2, ManagerUser.UserInfo.bubble_completed_levels);
    }
}

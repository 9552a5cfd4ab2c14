/*
 * Tests for Battleships. Scene seeds Unity's random generator so enemy fleets repeat, builds cell,
 * ship and placement-button prefabs, and wires two 500-unit grids at fixed screen points. Point
 * turns grid coordinates into pointer positions, so Shoot and Drag can set Host.Pointer before
 * calling the controller's callbacks. The tests cover Solo play with limited tries, Match play
 * where the player drags ships onto their own grid and turns alternate, and checks that enemy
 * ships lie on the cells they mark.
 */
using System.Linq;
using Battleships;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BattleshipsTests : GameTest
{
    /// <summary>
    /// Top-left corners of the player and enemy grids in screen space.
    /// </summary>
    static readonly Vector2 Player = new Vector2(200, 800), Enemy = new Vector2(1000, 800);

    static Controller Scene(int seed, params int[] sizes)
    {
        Boot();
        // Seeding before the scene loads fixes the enemy layout, and later tests depend on it, for
        // example seed 144 in the last test.
        Random.InitState(seed);
        var cell = Host.Prefab("Cell", go =>
        {
            var c = go.AddComponent<Cell>();
            (c.rect, c.image) = ((RectTransform)go.transform, go.AddComponent<Image>());
        }, typeof(RectTransform));
        var ship = Host.Prefab("Ship", go => go.AddComponent<Ship>().image = go.AddComponent<Image>(), typeof(RectTransform));
        var button = Host.Prefab("PanelShip", go =>
        {
            var p = go.AddComponent<PanelShip>();
            p.image = go.AddComponent<Image>();
            p.counter = Child(go, "Counter", typeof(Text)).GetComponent<Text>();
        });
        Controller c = null;
        Host.LoadScene("Battleships", () =>
        {
            c = new GameObject("Battleships").AddComponent<Controller>();
            // Each given size becomes one ship model with amount 1, so Scene(0, 3, 2) builds one
            // 3-cell ship and one 2-cell ship.
            c.shipModels = sizes.Select(s => new Controller.ShipModel { sprite = Sprite(), size = s, amount = 1 }).ToArray();
            c.shipPrefab = ship;
            c.cellPrefab = cell;
            c.placementButtonPrefab = button;
            c.placementParent = (c.placementPanel = new GameObject("Placement")).transform;
            c.placementFinishPanel = new GameObject("Finish");
            c.playerClickDetection = new GameObject("PlayerClicks");
            c.enemyClickDetection = new GameObject("EnemyClicks");
            c.playerGridRectTransform = Grid(Player, out c.playerShipsParentTransform, out c.playerBoardGridLayout);
            c.enemyGridRectTransform = Grid(Enemy, out c.enemyShipsParentTransform, out c.enemyBoardGridLayout);
        });
        Host.Step();
        return c;
    }

    static RectTransform Grid(Vector2 topLeft, out RectTransform ships, out GridLayoutGroup layout)
    {
        var go = new GameObject("Grid", typeof(RectTransform));
        var rect = (RectTransform)go.transform;
        // At 500 across with 5 cells per side, each cell is 100 units, which is the spacing Point
        // assumes.
        rect.sizeDelta = new Vector2(500, 500);
        // The code moves the pivot to this corner.
        rect.position = topLeft;
        layout = go.AddComponent<GridLayoutGroup>();
        ships = (RectTransform)new GameObject("Ships", typeof(RectTransform)).transform;
        return rect;
    }

    static Cell[] Cells(RectTransform grid) => grid.GetComponentsInChildren<Cell>();

    /// <summary>
    /// Centre of cell (x, y), with x growing right and y growing down from the corner; (1, 2) on
    /// the player grid is (350, 550).
    /// </summary>
    static Vector2 Point(Vector2 grid, int x, int y) => grid + new Vector2(100 * x + 50, -100 * y - 50);

    static Cell[] EnemyCells(Controller c) => Cells(c.enemyGridRectTransform);

    static Cell At(RectTransform grid, int x, int y) => Cells(grid).Single(c => c.x == x && c.y == y);

    static void Shoot(Controller c, Cell cell)
    {
        // The controller reads the pointer position, so the pointer must be set before the
        // callback.
        Host.Pointer(Point(Enemy, cell.x, cell.y));
        c.CallbackEnemyDetection();
    }

    static void Drag<T>(T item, params Vector2[] path) where T : IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        // The press takes its position from the first path point; every point, the first included,
        // is then sent through Host.Pointer and OnDrag, and the release carries no event data.
        item.OnPointerDown(new PointerEventData { position = path[0] });
        foreach (var p in path)
        {
            Host.Pointer(p);
            item.OnDrag(null);
        }
        item.OnPointerUp(null);
    }

    [Fact]
    public void SoloShotsOnShipCellsHitAndTheLastHitWins()
    {
        var c = Scene(0, 3, 2);
        Host.Run(1);
        // One second in, the enemy grid is still being filled (8 to 12 cells), and a shot at that
        // moment does not mark the cell hit.
        Assert.InRange(EnemyCells(c).Length, 8, 12);
        Shoot(c, EnemyCells(c)[0]);
        Assert.False(EnemyCells(c)[0].hit);

        Host.Run(1.7f);
        var cells = EnemyCells(c);
        // Once fully built there are 25 cells, and the 3-cell and 2-cell ships cover 5 of them.
        Assert.Equal(25, cells.Length);
        Assert.True(c.enemyClickDetection.activeSelf);
        var ships = cells.Where(x => x.hasShip).ToArray();
        Assert.Equal(5, ships.Length);

        var miss = cells.First(x => !x.hasShip);
        Shoot(c, miss);
        Assert.True(miss.hit);
        // A miss adds no player hit; each ship cell adds one, and the fifth hit wins.
        Assert.Equal(0, c.playerHits);
        foreach (var cell in ships)
        {
            Assert.False(c.gameFinished);
            Shoot(c, cell);
        }
        Assert.Equal(5, c.playerHits);
        Assert.True(c.gameFinished && c.victory);
    }

    [Fact]
    public void MissesUseTriesAndRunningOutLoses()
    {
        var c = Scene(0, 2);
        // With 3 tries, the repeated shot at misses[0] uses no try, so only the third distinct
        // miss ends the game in a loss.
        c.soloTries = 3;
        Host.Run(2.7f);
        var misses = EnemyCells(c).Where(x => !x.hasShip).Take(3).ToArray();
        Shoot(c, misses[0]);
        Shoot(c, misses[0]);
        Shoot(c, misses[1]);
        Assert.False(c.gameFinished);
        Shoot(c, misses[2]);
        Assert.True(c.gameFinished);
        Assert.False(c.victory);

        // The finish screen's restart starts the scene over, with no tries used and no cell hit.
        c.Restart();
        Host.Step();
        // Restart reloads the scene, so after one step the old controller has been destroyed.
        Assert.True(c == null);
    }

    [Fact]
    public void MatchPlacesShipsByDragAndTurnsAlternate()
    {
        var c = Scene(0, 3, 2);
        Host.Run(2.7f);
        c.CallbackSelectMode(Controller.Mode.Match);
        Host.Run(2.7f);
        Assert.True(c.placingShips && c.placementPanel.activeSelf);
        var grid = c.playerGridRectTransform;
        var buttons = c.placementParent.GetComponentsInChildren<PanelShip>();

        // The ship stays at the last cell where it fits.
        Drag(buttons[0], Vector2.zero, Point(Player, 1, 2), Point(Player, 4, 2));
        Assert.Equal("0", buttons[0].counter.text);
        Assert.True(Enumerable.Range(1, 3).All(x => At(grid, x, 2).hasShip));
        // A drop off the grid, or where the ship never fit, is discarded; finishing waits for every ship.
        Drag(buttons[1], Vector2.zero, new Vector2(100, 100));
        Drag(buttons[1], Vector2.zero, Point(Player, 4, 2));
        c.CallbackFinishShipPlacement();
        Assert.True(c.placingShips);
        // Placing the last ship at (0, 0) swaps the placement panel for the finish panel.
        Drag(buttons[1], Vector2.zero, Point(Player, 0, 0));
        Assert.False(c.placementPanel.activeSelf);
        Assert.True(c.placementFinishPanel.activeSelf);

        var ship = c.playerShipsParentTransform.GetComponentsInChildren<Ship>().Single(s => s.size == 3);
        // A placed ship can be dragged again; moved to (2, 4), it frees (1..3, 2) and covers
        // (2..4, 4), leaving 5 ship cells in all.
        Drag(ship, Point(Player, 2, 4));
        Assert.Equal(5, Cells(grid).Count(x => x.hasShip));
        Assert.True(At(grid, 4, 4).hasShip && !At(grid, 1, 2).hasShip);

        c.CallbackFinishShipPlacement();
        Assert.False(c.placingShips);
        // In Match, the player's shot is answered by one enemy shot on the player grid, and the
        // turn then returns to the player.
        Shoot(c, EnemyCells(c).First(x => !x.hasShip));
        Assert.Single(Cells(grid), x => x.hit);
        Assert.True(c.playerTurn);
    }

    [Fact]
    public void EnemyShipsLieOnTheCellsTheyMark()
    {
        // With seed 9 and six ships, walking each ship's cells from (x, y) along its orientation
        // must reach cells that reference that ship; vertical ships are rotated -90 degrees.
        var c = Scene(9, 3, 3, 3, 3, 2, 2);
        Host.Run(2.7f);
        var ships = c.enemyShipsParentTransform.GetComponentsInChildren<Ship>();
        Assert.Equal(6, ships.Length);
        Assert.Equal(c.totalHits, EnemyCells(c).Count(x => x.hasShip));
        foreach (var s in ships)
            for (int i = 0; i < s.size; i++)
                Assert.Same(s, At(c.enemyGridRectTransform, s.horizontal ? s.x + i : s.x, s.horizontal ? s.y : s.y + i).ship);
        Assert.Contains(ships, s => !s.horizontal && s.rect.localRotation == Quaternion.Euler(0, 0, -90));
        // A ship may start at the last place where it fits, so it can end on the corner cell.
        Assert.True(At(c.enemyGridRectTransform, 4, 4).hasShip);
    }

    [Fact]
    public void EnemyTurnEndsWhenItsDrawsFindNoFreeCell()
    {
        // A single 1-cell ship, placed at (0, 0) below.
        var c = Scene(144, 1);
        Host.Run(2.7f);
        c.CallbackSelectMode(Controller.Mode.Match);
        Host.Run(2.7f);
        Drag(c.placementParent.GetComponentInChildren<PanelShip>(), Vector2.zero, Point(Player, 0, 0));
        c.CallbackFinishShipPlacement();
        // Late game: every player cell but the ship's is hit, and this seed's 100 draws miss it.
        foreach (var cell in Cells(c.playerGridRectTransform).Where(x => !x.hasShip)) cell.Hit(false);
        // Match's enemy cells follow Solo's in the grid.
        Shoot(c, EnemyCells(c).Skip(25).First(x => !x.hasShip));
        // Even though the enemy found no free cell, the turn still returns to the player.
        Assert.True(c.playerTurn);
    }
}

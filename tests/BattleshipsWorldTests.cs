/*
 * Tests for the world-space Battleships variant, in which rectangular pieces are placed on a 10 by
 * 10 board. Scene builds a cell prefab that answers mouse events, a board whose play-area sprite
 * sets the cell size, coordinate labels, and a panel of three entries. Place sends OnMouseDown and
 * OnMouseUp to grid children by index, so a press and a release on different cells can also be
 * simulated. The tests check board geometry, panel counts, blocked cells, refused placements and
 * the win after the last piece.
 */
using System.Linq;
using BattleshipsWorld;
using TMPro;
using UnityEngine;
using Xunit;

public class BattleshipsWorldTests : GameTest
{
    static ControllerWorld Scene(params (int x, int y, int amount)[] pieces)
    {
        Boot();
        var cell = Host.Prefab("Cell", go => go.AddComponent<ActionOnMouse>(), typeof(BoxCollider2D));
        var placed = Host.Prefab("Placed", go => go.AddComponent<Placed>().sprite = go.AddComponent<SpriteRenderer>());
        ControllerWorld c = null;
        Host.LoadScene("BattleshipsWorld", () =>
        {
            Wallet();
            c = new GameObject("Controller").AddComponent<ControllerWorld>();
            // Each tuple gives a piece's size in cells and how many of that piece are available.
            c.pieces = pieces.Select(p => new ControllerWorld.Piece { sprite = Sprite(), size = new Vector2Int(p.x, p.y), amount = p.amount }).ToArray();
            c.placedPrefab = placed;

            var board = c.board = new GameObject("Board").AddComponent<Board>();
            var b = board.gameObject;
            board.cellPrefab = cell;
            board.gridTransform = Child(b, "Grid").transform;
            board.placementTransform = Child(b, "Placement").transform;
            // A 10 x 5 play area with a 10 x 10 board: cells are 1 wide and 0.5 high.
            board.playarea = Child(b, "Playarea", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            board.playarea.sprite = Sprite(1000, 500);
            board.offsetHorizontal = Vector3.right;
            board.coordinatesHorizontal = Child(b, "H", typeof(TextMeshPro), typeof(Coordinates)).GetComponent<Coordinates>();
            board.coordinatesVertical = Child(b, "V", typeof(TextMeshPro), typeof(Coordinates)).GetComponent<Coordinates>();

            var panel = c.panel = new GameObject("Panel").AddComponent<Panel>();
            panel.adventureObj = Child(panel.gameObject, "Adventure");
            panel.normalObj = Child(panel.gameObject, "Normal");
            panel.normalEntries = new PanelEntry[3];
            for (int i = 0; i < 3; i++)
            {
                var entry = panel.normalEntries[i] = Child(panel.normalObj, "Entry", typeof(PanelEntry)).GetComponent<PanelEntry>();
                entry.text = entry.gameObject.AddComponent<TextMeshPro>();
                entry.sprite = entry.gameObject.AddComponent<SpriteRenderer>();
                // Entries beyond the pieces get no sprite; the test expects the unused third entry
                // to be hidden.
                entry.sprite.sprite = i < c.pieces.Length ? c.pieces[i].sprite : null;
                entry.selection = Child(entry.gameObject, "Selection");
            }
        });
        Host.Step();
        return c;
    }

    /// <summary>
    /// Grid children are in row-major order, so (2, 1) on a 10-wide board is child 12.
    /// </summary>
    static GameObject Cell(ControllerWorld c, int x, int y) => c.board.gridTransform.GetChild(y * c.boardSize.x + x).gameObject;

    static void Place(ControllerWorld c, int x, int y, int upX = -1)
    {
        Cell(c, x, y).SendMessage("OnMouseDown");
        Cell(c, upX < 0 ? x : upX, y).SendMessage("OnMouseUp");
    }

    static void Select(ControllerWorld c, int entry) => c.panel.normalEntries[entry].SendMessage("OnMouseDown");

    /// <summary>
    /// The panel wraps the x in a size tag; removing the tag lets counts compare as "2x".
    /// </summary>
    static string Count(ControllerWorld c, int entry) => c.panel.normalEntries[entry].text.text.Replace("<size=2>x</size>", "x");

    [Fact]
    public void PlacingEveryPieceFromThePanelOnTheBoardWins()
    {
        var c = Scene((2, 1, 2), (1, 3, 1));
        var board = c.board;
        Assert.Equal(100, board.gridTransform.childCount);
        // Cells of 1 by 0.5 are centred on the play area, so (0, 0) lies at (-5 + 0.5, 2.5 - 0.25)
        // and (9, 9) at the mirrored corner.
        Assert.Equal(new Vector3(-4.5f, 2.25f), board.GetCellPosition(0, 0));
        Assert.Equal(new Vector3(4.5f, -2.25f), board.GetCellPosition(9, 9));
        // Label 9 is the clone inside holder "Placeholder9".
        var holder = board.coordinatesHorizontal.transform.GetChild(8);
        var label = holder.GetChild(0).GetComponent<TextMeshPro>();
        Assert.Equal("J", label.text);
        Assert.Equal(new Vector3(9, 0), holder.localPosition);
        // Ten horizontal labels are expected in all.
        Assert.Equal(10, board.coordinatesHorizontal.GetComponentsInChildren<TextMeshPro>().Length);
        Host.Run(2.6f);
        // After the intro the labels are shown in white.
        Assert.Equal(Color.white, label.color);

        Assert.True(c.panel.normalObj.activeSelf && !c.panel.adventureObj.activeSelf);
        Assert.Equal("2x", Count(c, 0));
        Assert.Equal("1x", Count(c, 1));
        Assert.False(c.panel.normalEntries[2].gameObject.activeSelf);

        Select(c, 0);
        Assert.True(c.panel.normalEntries[0].selection.activeSelf);
        // A 2 by 1 piece placed at (0, 0) blocks cell (1, 0) by disabling its collider, while (2,
        // 0) stays free, and its count falls from 2 to 1.
        Place(c, 0, 0);
        var placed = board.placementTransform.GetComponentInChildren<Placed>();
        Assert.Equal(board.GetCellPosition(0, 0) + new Vector3(0.35f, 0), placed.transform.position);
        Assert.False(Cell(c, 1, 0).GetComponent<Collider2D>().enabled);
        Assert.True(Cell(c, 2, 0).GetComponent<Collider2D>().enabled);
        Assert.Equal("1x", Count(c, 0));

        Place(c, 0, 1);
        Select(c, 1);
        Assert.False(c.panel.normalEntries[0].selection.activeSelf);
        // The 1 by 3 piece at (9, 7) covers rows 7 to 9; it is the last piece, and the win follows
        // only after a delay.
        Place(c, 9, 7);
        Assert.False(c.gameFinished);
        Host.Run(1.1f);
        Assert.True(c.gameFinished && c.victory);
        c.Restart();
        Host.Step();
        Assert.True(c == null);
    }

    [Fact]
    public void RefusedPlacementsChangeNothing()
    {
        var c = Scene((2, 2, 2), (1, 1, 1));
        // No entry is selected yet, so this press places nothing.
        Place(c, 0, 0);
        Select(c, 0);
        // With the 2 by 2 piece selected, a release on a different cell is refused, and so are (9,
        // 0) and (0, 9), where the piece would run off the board.
        Place(c, 0, 0, upX: 1);
        Place(c, 9, 0);
        Place(c, 0, 9);
        Assert.Equal(0, c.board.placementTransform.childCount);
        Place(c, 4, 4);
        // (4, 4) is accepted, but (3, 3) would overlap it and is refused.
        Place(c, 3, 3);
        Select(c, 1);
        Place(c, 0, 0);
        // The single 1 by 1 piece goes to (0, 0); a second try at (1, 1) is refused because its
        // amount is used up.
        Place(c, 1, 1);
        Assert.Equal(2, c.board.placementTransform.childCount);
        Assert.Equal("1x", Count(c, 0));
    }
}

/*
 * Tests for the colouring game. Drawing builds prefabs whose child areas each carry a colour id.
 * Scene loads the Areas scene with a controller wired to three colour buttons, texts and selection
 * markers. PaintAll then selects each area's colour and presses that area. The tests advance time
 * through Host and check three things: painting every area moves on to the next drawing, the last
 * drawing ends the level in victory, and selection and painting refuse wrong or invalid colours.
 */
using System.Linq;
using Areas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AreasTests : GameTest
{
    // A drawing with two colours (blue, near-black); a negative id makes an unpaintable area.
    static GameObject Drawing(string name, params int[] ids)
    {
        return Host.Prefab(name, go =>
        {
            var draw = go.AddComponent<Draw>();
            draw.colors = new[] { Color.blue, new Color(0.1f, 0.1f, 0.1f) };
            draw.sound = Clip(name);
            foreach (var id in ids)
            {
                var area = Child(go, "Area", typeof(Image), typeof(Area)).GetComponent<Area>();
                // Mathf.Abs keeps the colour index usable while the sign alone decides paintable,
                // so an id of -1 gives colour 1 on an unpaintable area.
                area.colorId = Mathf.Abs(id);
                area.paintable = id >= 0;
                area.button = Child(area.gameObject, "Button");
                area.text = Child(area.gameObject, "Text", typeof(Text)).GetComponent<Text>();
            }
        });
    }

    static Controller Scene(params GameObject[] items)
    {
        Boot();
        Controller c = null;
        // The scene's objects are built inside the load callback, and one Host.Step is taken
        // before the controller is returned.
        Host.LoadScene("Areas", () =>
        {
            Wallet();
            var go = new GameObject("Areas");
            c = go.AddComponent<Controller>();
            c.items = items;
            c.hand = Hand();
            c.areaAnimator = go.AddComponent<Animator>();
            c.itemParent = Child(go, "Items").transform;
            // Three colour slots exist although drawings use two colours; the first test expects
            // the third button to be hidden.
            c.colorsButtons = new GameObject[3];
            c.textButtons = new Text[3];
            c.colorsAreas = new Image[3];
            c.colorsSelection = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var b = c.colorsButtons[i] = Child(go, "Color" + i, typeof(Image));
                c.colorsAreas[i] = b.GetComponent<Image>();
                c.textButtons[i] = Child(b, "Text", typeof(Text)).GetComponent<Text>();
                c.colorsSelection[i] = Child(b, "Selected");
            }
        });
        Host.Step();
        return c;
    }

    static void PaintAll(Controller c)
    {
        // SelectColor comes before every press because an area pressed with a different colour
        // selected stays unpainted; ordering by colorId groups each colour's areas.
        foreach (var area in c.currentDraw.GetComponentsInChildren<Area>().OrderBy(a => a.colorId))
        {
            c.SelectColor(area.colorId);
            area.OnButtonDown();
        }
    }

    [Fact]
    public void DrawingsArePaintedInTurnAndTheLevelEndsAfterTheLast()
    {
        // Drawing A needs colours 0, 1, 0 and B needs 1, 0, so both drawings use both colours.
        var c = Scene(Drawing("A", 0, 1, 0), Drawing("B", 1, 0));
        Host.Run(1.1f);
        Assert.True(c.hand.gameObject.activeSelf);
        Assert.False(c.colorsButtons[2].activeSelf);

        var first = c.currentDraw;
        var areas = first.GetComponentsInChildren<Area>();
        // Each area's label must equal the label on the button of its own colour.
        Assert.All(areas, a => Assert.Equal(c.textButtons[a.colorId].text, a.text.text));
        // No letter stands twice, so no two colours can share one.
        Assert.Equal(c.alphabet.Length, c.alphabet.Distinct().Count());

        PaintAll(c);
        Assert.All(areas, a => Assert.True(a.painted && a.text.text == "" && !a.button.activeSelf));
        Host.Step();
        // One frame after painting, the hand hint has been destroyed.
        Assert.True(c.hand == null);
        Host.Run(3.1f);
        Assert.True(first == null);
        Assert.NotEqual(first.name, c.currentDraw.name);
        Assert.False(c.gameFinished);

        PaintAll(c);
        Host.Run(3.1f);
        Assert.True(c.gameFinished && c.victory);
        // Restart clears gameFinished and a drawing is current again at once.
        c.Restart();
        Assert.False(c.gameFinished);
        Assert.True(c.currentDraw != null);
    }

    [Fact]
    public void SelectionAndPaintingRules()
    {
        // The third area uses colour 1 but cannot be painted, so it starts painted and totalAreas
        // counts only 2.
        var c = Scene(Drawing("A", 0, 1, -1));
        Host.Run(1.1f);
        var draw = c.currentDraw;
        var areas = draw.GetComponentsInChildren<Area>();
        Assert.Equal(2, draw.totalAreas);
        Assert.True(areas[2].painted);
        // Button text is black on the blue colour and white on the near-black one.
        Assert.Equal(Color.black, c.textButtons[0].color);
        Assert.Equal(Color.white, c.textButtons[1].color);

        // A press with no colour selected paints nothing.
        areas[0].OnButtonDown();
        Assert.False(areas[0].painted);
        // Selecting 2, beyond the drawing's two colours, and then -1 leaves selectedColor at -1.
        c.SelectColor(2);
        c.SelectColor(-1);
        Assert.Equal(-1, draw.selectedColor);
        c.SelectColor(1);
        // Area 0 has colour 0, so pressing it with colour 1 selected leaves it unpainted.
        areas[0].OnButtonDown();
        Assert.False(areas[0].painted);
        c.SelectColor(0);
        Assert.False(c.colorsSelection[1].activeSelf);
        Assert.True(c.colorsSelection[0].activeSelf);
        areas[0].OnButtonDown();
        // A second press on an area that is already painted is not counted again, so currentAreas
        // stays 1.
        areas[0].OnButtonDown();
        Assert.Equal(1, draw.currentAreas);
    }
}

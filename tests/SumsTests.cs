/*
 * Plays the Sums whale minigame with real rope hierarchies. Chain builds a rope as a chain of
 * sprite segments and Segments walks it back; Play wires a controller with a whale rope of a given
 * length and two answer ropes. Drag moves a rope by pointer from where it is to a world point over
 * half a second. The tests check that each rope's length matches its sum, that a drop on an equal
 * sum colours part of the whale and hides the rope, that other drops spring back, and that Restart
 * restores every rope.
 */
using System.Linq;
using Sums;
using TMPro;
using UnityEngine;
using Xunit;

public class SumsTests : GameTest
{
    Controller game;
    Camera cam;

    // A rope as the scene holds it: each segment the first child of the one before, half a unit apart.
    static Rope Chain(string name, Vector3 position, int segments)
    {
        var root = new GameObject(name, typeof(SpriteRenderer));
        root.transform.position = position;
        // The root starts with a collider one segment wide, 0.5; the game is expected to widen it
        // to 0.5 per segment.
        root.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var last = root;
        for (int i = 1; i < segments; i++)
        {
            last = Child(last, "Segment", typeof(SpriteRenderer));
            last.transform.localPosition = new Vector3(0.5f, 0);
        }
        return root.AddComponent<Rope>();
    }

    static SpriteRenderer[] Segments(Component rope)
    {
        var list = new System.Collections.Generic.List<SpriteRenderer>();
        // The walk follows first children only, so a rope of n segments yields n renderers.
        for (var t = rope.transform; t != null; t = t.childCount > 0 ? t.GetChild(0) : null)
            list.Add(t.GetComponent<SpriteRenderer>());
        return list.ToArray();
    }

    /// <summary>
    /// whale is the whale's segment count; with the default 13, the two answer values must add up
    /// to 13.
    /// </summary>
    void Play(int whale = 13)
    {
        Boot();
        Host.LoadScene("Sums", () =>
        {
            cam = MainCamera();
            Wallet();
            game = new GameObject("Sums").AddComponent<Controller>();
            game.iterations = 1;
            game.cam = cam;
            game.hand = Hand();
            game.grayMat = new Material();
            game.defMat = new Material();
            game.whaleRope = Chain("Whale", new Vector3(-4, 2), whale);
            game.answerRopes = new[] { Chain("A", new Vector3(-4, -2), 2), Chain("B", Vector3.zero, 2) };
            game.answerDrags = game.answerRopes.Select(r => r.gameObject.AddComponent<Dragable>()).ToArray();
            game.answerTexts = game.answerRopes.Select(r => new GameObject("Value").AddComponent<TextMesh>()).ToArray();
            game.whaleTexts = game.answerRopes.Select(r => new GameObject("Sum").AddComponent<TextMeshPro>()).ToArray();
            // The drop area is the sprite made by Sprite(900, 200), placed at (-1.25, 2); drops
            // outside it are expected to send the rope home.
            game.dragUpArea = new GameObject("DropArea").AddComponent<SpriteRenderer>();
            game.dragUpArea.sprite = Sprite(900, 200);
            game.dragUpArea.transform.position = new Vector3(-1.25f, 2);
        });
        Host.Step();
    }

    void Drag(Dragable rope, Vector3 to)
    {
        // The pointer is moved before each mouse message, so the grab and release points come from
        // the pointer.
        Host.Pointer(cam.WorldToScreenPoint(rope.transform.position));
        rope.SendMessage("OnMouseDown");
        Host.Step();
        Host.Pointer(cam.WorldToScreenPoint(to));
        Host.Run(0.5f);
        rope.SendMessage("OnMouseUp");
        Host.Step();
    }

    int Value(int slot)
    {
        return int.Parse(game.answerTexts[slot].text);
    }

    [Fact]
    public void RopesDraggedOntoTheirEqualSumsFillTheWhaleThenTheNextRoundAndTheEnd()
    {
        Play();
        for (int round = 0; round < 2; round++)
        {
            Assert.Equal(13, game.answerDrags.Sum(d => d.value));
            var whale = Segments(game.whaleRope);
            Assert.All(whale, s => Assert.Same(game.grayMat, s.material));
            for (int slot = 0; slot < 2; slot++)
            {
                // Each sum label reads "x + y", and x + y must equal the value on the slot's rope,
                // its segment count, and a collider width of 0.5 per segment. A value of 7, for
                // example, means 7 segments and a width of 3.5.
                var xy = game.whaleTexts[slot].text.Split(" + ").Select(int.Parse).ToArray();
                Assert.Equal(Value(slot), xy[0] + xy[1]);
                Assert.Equal(Value(slot), game.answerDrags[slot].value);
                Assert.Equal(Value(slot), Segments(game.answerDrags[slot]).Length);
                Assert.Equal(0.5f * Value(slot), game.answerDrags[slot].GetComponent<BoxCollider2D>().size.x);
            }

            var drag = game.answerDrags[0];
            Drag(drag, game.whaleTexts[0].transform.position);
            Assert.True(drag.transform.position != drag.fixedPosition);
            Assert.False(drag.gameObject.activeSelf || game.answerTexts[0].gameObject.activeSelf || game.hand.gameObject.activeSelf);
            // Ropes fill the whale in index order. If the rope with index 0 has value 5, a rope
            // with index 1 colours whale segments 5 up to 5 + its value − 1 with defMat, and the
            // rest stay grayMat.
            int start = game.answerDrags.Where(d => d.index < drag.index).Sum(d => d.value);
            for (int i = 0; i < 13; i++)
                Assert.Same(i >= start && i < start + drag.value ? game.defMat : game.grayMat, whale[i].material);

            Drag(game.answerDrags[1], game.whaleTexts[1].transform.position);
            // Filling both sums ends a round. With iterations = 1, the first round returns every
            // rope home and the second finishes the level with a win.
            Assert.Equal(round == 0, !game.gameFinished);
            Assert.All(game.answerDrags, d => Assert.Equal(round == 0, d.gameObject.activeSelf && d.transform.position == d.fixedPosition));
        }
        Assert.True(game.victory);
    }

    [Fact]
    public void AnEqualRopeDroppedOnTheLastSumHidesItsOwnLabel()
    {
        // Two sums of 5.
        Random.InitState(0);
        Play(10);
        // The rope with index 0 is dropped on the other slot's sum. Because the values are equal,
        // it is accepted: that rope and its own label hide, while the other rope and its label
        // stay shown.
        int first = game.answerDrags.ToList().FindIndex(d => d.index == 0), last = 1 - first;
        Assert.Equal(game.answerDrags[first].value, game.answerDrags[last].value);

        Drag(game.answerDrags[first], game.whaleTexts[last].transform.position);
        Assert.False(game.answerDrags[first].gameObject.activeSelf || game.answerTexts[first].gameObject.activeSelf);
        Assert.True(game.answerDrags[last].gameObject.activeSelf && game.answerTexts[last].gameObject.activeSelf);
    }

    [Fact]
    public void WrongRopesAndDropsOutsideTheAreaSpringBackHome()
    {
        Play();
        var drag = game.answerDrags[0];
        var other = game.whaleTexts[1].transform.position;
        Assert.NotEqual(drag.value, game.answerDrags[1].value);

        // A drop on a different sum and a drop 2 units above it, outside the area, both fail. A
        // second later the rope is back at fixedPosition, with its label and the hand shown.
        Drag(drag, other);
        Drag(drag, other + new Vector3(0, 2));
        Host.Run(1);

        Assert.Equal(drag.fixedPosition, drag.transform.position);
        Assert.True(drag.gameObject.activeSelf && game.answerTexts[0].gameObject.activeSelf);
        Assert.True(game.hand.gameObject.activeSelf);
    }

    [Fact]
    public void RestartBringsBackEveryRopeWithNewSums()
    {
        Play();
        Drag(game.answerDrags[0], game.whaleTexts[0].transform.position);

        // After Restart following one correct drop, every rope and label is back, a new drop still
        // works, and currentLevel remains 0.
        game.Restart();
        Host.Step();

        Assert.All(game.answerDrags, d => Assert.True(d.gameObject.activeSelf && d.transform.position == d.fixedPosition));
        Assert.All(game.answerTexts, t => Assert.True(t.gameObject.activeSelf));
        Drag(game.answerDrags[1], game.whaleTexts[1].transform.position);
        Assert.Equal(0, game.currentLevel);
    }
}

/*
 * Plays the Sums2 eel minigame. Build wires a controller with a camera, a hand, the operation
 * text, the eel animation and a given number of answer bubbles, and the tests read the eel's
 * queued animations and each bubble's Animator state. The main test answers every round by tapping
 * the bubble that shows the sum of the operation text, checks that wrong taps change nothing, and
 * waits for the eel to leave and the level to end. A second test checks that Restart reloads the
 * scene.
 */
using System.Linq;
using Spine.Unity;
using Sums2;
using TMPro;
using UnityEngine;
using Xunit;

public class Sums2Tests : GameTest
{
    Controller game;
    AnswerButton[] buttons;

    void Build(int count)
    {
        var cam = MainCamera();
        Wallet();
        game = new GameObject("Sums2").AddComponent<Controller>();
        game.cam = cam;
        game.hand = Hand();
        game.operationText = new GameObject("Operation").AddComponent<TextMeshProUGUI>();
        game.eel = new GameObject("Eel").AddComponent<SkeletonAnimation>();
        buttons = game.answerButtons = Enumerable.Range(0, count).Select(i =>
        {
            var button = new GameObject("Bubble" + i).AddComponent<AnswerButton>();
            button.buttonValue = button.gameObject.AddComponent<TextMeshPro>();
            button.anim = button.gameObject.AddComponent<Animator>();
            return button;
        }).ToArray();
    }

    static string[] Anims(SkeletonAnimation eel)
    {
        // Returns the animation names queued on the eel, in order.
        return eel.AnimationState.Queue.Select(e => e.Animation).ToArray();
    }

    [Fact]
    public void TappingTheBubbleWithTheSumRemovesItUntilTheEelSwimsAwayAndTheLevelEnds()
    {
        Boot();
        Host.LoadScene("Sums2", () => Build(8));
        Host.Step();
        Assert.Equal(new[] { "spawn", "escupir", "idle" }, Anims(game.eel));
        // By 2.7 s every bubble has reached its entry state.
        Host.Run(2.7f);
        Assert.All(buttons, b => Assert.Equal("Moco_in", b.anim.state));

        for (int left = 8; left > 0; left--)
        {
            var alive = buttons.Where(b => b != null && b.anim.state != "Moco_out").ToArray();
            Assert.Equal(left, alive.Length);
            // The operation text holds terms joined by +, and their sum must appear on exactly one
            // bubble, whose id is 0. All live bubble values must be distinct.
            int sum = game.operationText.text.Split('+').Select(int.Parse).Sum();
            var values = alive.Select(b => int.Parse(b.buttonValue.text)).ToArray();
            Assert.Equal(left, values.Distinct().Count());
            var right = alive.Single(b => b.buttonValue.text == sum.ToString());
            Assert.Equal(0, right.id);

            var wrong = alive.FirstOrDefault(b => b != right);
            if (wrong != null)
            {
                // A wrong tap must leave every value where it was.
                wrong.SendMessage("OnMouseDown");
                Assert.Equal(values, alive.Select(b => int.Parse(b.buttonValue.text)));
            }
            // The repeat tap leaves the bubble in Moco_out, and it is destroyed within 1.1 s.
            right.SendMessage("OnMouseDown");
            right.SendMessage("OnMouseDown");
            Assert.Equal("Moco_out", right.anim.state);
            Host.Run(1.1f);
            Assert.True(right == null);
        }
        Assert.Equal(new[] { "run away", "swim" }, Anims(game.eel));
        Assert.False(game.gameFinished);

        // Two seconds after the last bubble, the eel is near x = -20 and the level is won.
        Host.Run(2);
        Assert.Equal(-20, game.eel.transform.position.x, 0.5f);
        Assert.True(game.gameFinished && game.victory);
    }

    [Fact]
    public void RestartLoadsTheSceneAgain()
    {
        Boot();
        Host.LoadScene("Sums2", () => Build(2));
        Host.Run(1.1f);
        var first = game;
        // One step after Restart the old controller is destroyed and a new one runs in the
        // reloaded Sums2 scene.
        first.Restart();
        Host.Step();

        Assert.True(first == null);
        Assert.NotSame(first, game);
        Assert.Equal("Sums2", ManagerScenes.activeScene);
    }
}

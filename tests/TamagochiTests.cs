/*
 * Plays the Tamagochi vet minigame through its five steps (ear, heart, thermometer, rays, hands).
 * Each step has an icon, a fill, a target, a hold time and a hint, and all but the hands step have
 * a tool. Play wires these fields by reflection from the step names, Hold presses and hovers a
 * step's target for a time before leaving, and Skip passes a step with the N key. The tests check
 * the turn order, the icons, kept and decaying progress, tool and target placement, restart, and
 * the log for an unknown first step.
 */
using System.Linq;
using Tamagochi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TamagochiTests : GameTest
{
    static readonly string[] steps = { "Ear", "Heart", "Termometer", "Rays", "Hands" };
    Controller game;
    Target[] targets = new Target[5];
    GameObject[] tools = new GameObject[4];
    Image[] icons = new Image[5];

    // The inspector's wiring; the five steps' fields share a naming pattern.
    void Set(string field, object value)
    {
        // GetField returns null for a name that matches no public field, so a misspelt name makes
        // SetValue throw.
        typeof(Controller).GetField(field).SetValue(game, value);
    }

    void Play(string firstStep = "ear")
    {
        Boot();
        Host.LoadScene("Tamagochi", () =>
        {
            MainCamera();
            Wallet();
            game = new GameObject("Vet").AddComponent<Controller>();
            game.anim = game.gameObject.AddComponent<Animator>();
            game.hand = Hand();
            game.firstStep = firstStep;
            for (int i = 0; i < 5; i++)
            {
                string step = steps[i];
                Set("icon" + step, icons[i] = new GameObject(step, typeof(Image)).GetComponent<Image>());
                Child(icons[i].gameObject, "Back");
                Child(icons[i].gameObject, "Front", typeof(Image));
                Set("icon" + step + "Fill", new GameObject("Fill", typeof(Image)).GetComponent<Image>());
                Set("target" + step, targets[i] = Child(new GameObject("Spot"), step, typeof(Target)).GetComponent<Target>());
                // Every step must be held for one second in total.
                Set("target" + step + "Time", 1f);
                Set("hand" + step, new GameObject("Hint").transform);
                // The hands step has no tool, so tools holds only four entries.
                if (i < 4)
                    Set("tool" + step, tools[i] = new GameObject("Tool", typeof(SpriteRenderer)));
            }
            foreach (var clip in new[] { "otoscopeSound", "heartbeatSound", "termometerSound", "raysSound", "cosquillasSound", "earNarration" })
                Set(clip, Clip(clip));
            game.toolEarHighlight = new GameObject("Highlight");
            game.heartBeatObject = new GameObject("Beat");
            game.heartBeatLine = game.heartBeatObject.AddComponent<Image>();
            game.termometerMercury = new GameObject("Mercury").transform;
            game.termometerMinSize = 0.1f;
            game.termometerMaxSize = 1;
            game.minPitch = 1;
            game.maxPitch = 2;
            game.p1 = new GameObject("P1").AddComponent<SpriteRenderer>();
            game.p2 = new GameObject("P2").AddComponent<SpriteRenderer>();
            game.p3 = new GameObject("P3").AddComponent<SpriteRenderer>();
            game.raysMaskObject = new GameObject("Mask");
        });
        Host.Step();
    }

    // Holds the pointer with the tool over the target for the given time, then off it.
    void Hold(int step, float seconds, float off = 0)
    {
        Host.MouseDown();
        Host.Step();
        targets[step].SendMessage("OnMouseEnter");
        Host.Run(seconds);
        // A step can complete mid-hold and hide its target, so the exit message is sent only while
        // the target is still active.
        if (targets[step].gameObject.activeSelf)
            targets[step].SendMessage("OnMouseExit");
        Host.Run(off);
        Host.MouseUp();
    }

    static void Skip()
    {
        // N is pressed for one step and then released, followed by a 1.1 s wait; the tests use
        // this to move past one step.
        Host.KeyDown(KeyCode.N);
        Host.Step();
        Host.KeyUp(KeyCode.N);
        Host.Run(1.1f);
    }

    [Fact]
    public void TheFiveStepsRunInTurnWhileTheToolIsHeldOverTheTargetThenTheLevelEnds()
    {
        Play();
        // The tool's loop plays on the effect channel, which the level start leaves alone.
        Assert.Contains("otoscopeSound", ProgramTests.Playing(SoundType.Effect));
        for (int i = 0; i < 5; i++)
        {
            // Only the current step's target and tool are active, and its icon stays fully opaque
            // until the step is done, after which it dims to 0.5.
            Assert.Equal(Enumerable.Range(0, 5).Select(k => k == i), targets.Select(t => t.gameObject.activeSelf));
            Assert.Equal(Enumerable.Range(0, 4).Select(k => k == i), tools.Select(t => t.activeSelf));
            Assert.Equal(1, icons[i].color.a);
            Assert.Equal("Idle", game.anim.state);

            Hold(i, 1.1f);
            Assert.False(targets[i].gameObject.activeSelf);
            Assert.Equal("Happy", game.anim.state);
            Host.Run(1.1f);
            Assert.Equal(0.5f, icons[i].color.a);
        }
        Host.Run(1);
        Assert.True(game.gameFinished && game.victory);
        Assert.Equal(5 * 42, global::Wallet.instance.stars.particleCount);
    }

    [Fact]
    public void TimeCountsOnlyWhileHeldOverTheTargetAndIsKeptWhenLeaving()
    {
        Play();
        // After 0.6 s of holding, the pointer re-enters with the button up and a second passes
        // without counting, so the fill shows the remaining 0.4. The next 0.5 s hold brings the
        // total to 1.1 and completes the step.
        Hold(0, 0.6f);
        targets[0].SendMessage("OnMouseEnter");
        Host.Run(1);
        Assert.Equal(0.4f, game.iconEarFill.fillAmount, 0.05f);
        Assert.True(targets[0].gameObject.activeSelf);

        Hold(0, 0.5f);
        Assert.False(targets[0].gameObject.activeSelf);
    }

    [Fact]
    public void ThermometerProgressDecaysAtHalfSpeedOffTheTarget()
    {
        Play();
        Skip();
        Skip();
        Assert.True(targets[2].gameObject.activeSelf);

        // Trace: 0.5 s of hold, then 0.4 s off the target decaying at half speed, loses 0.2,
        // leaving progress 0.3. The fill therefore shows 0.7 and the mercury sits at Lerp(0.1, 1,
        // 0.3). The remaining 0.3 decays within the next second, taking the mercury back to its
        // 0.1 minimum.
        Hold(2, 0.5f, 0.2f);
        Host.Run(0.2f);
        Assert.Equal(0.7f, game.iconTermometerFill.fillAmount, 0.05f);
        Assert.Equal(Mathf.Lerp(0.1f, 1, 0.3f), game.termometerMercury.localScale.y, 0.05f);
        Host.Run(1);
        Assert.Equal(0.1f, game.termometerMercury.localScale.y, 0.01f);
    }

    [Fact]
    public void ToolsFollowThePointerWithinTheScreenAndTheTargetMeetsThePointerOverItsSpot()
    {
        Play();
        var tool = tools[0].transform;
        tool.position = new Vector3(5, 0);
        targets[0].transform.parent.position = new Vector3(2, 1);
        Host.Pointer(new Vector2(960, 540));
        Host.MouseDown();
        Host.Step();
        // With the button down the target is placed at (-3, 1), which is the spot (2, 1) minus the
        // tool's position (5, 0), for a pointer at the screen centre.
        Assert.Equal(new Vector3(-3, 1), targets[0].transform.position);

        // The expected values fit a camera half-height of 5: the right edge gives x = aspect × 5,
        // and a pointer three quarters of the way up gives y = 2.5.
        Host.Pointer(new Vector2(1920, 810));
        Host.Step();
        Assert.Equal(Camera.main.aspect * 5, tool.position.x, 4);
        Assert.Equal(2.5f, tool.position.y, 4);
    }

    [Fact]
    public void RestartGoesBackToTheFirstStep()
    {
        Play();
        Skip();
        // Restart after one skipped step brings back the ear target and hides the heart target and
        // its beat object.
        game.Restart();
        Host.Step();
        Assert.True(targets[0].gameObject.activeSelf);
        Assert.False(targets[1].gameObject.activeSelf || game.heartBeatObject.activeSelf);
    }

    [Fact]
    public void AnUnknownStepIsReported()
    {
        // An unknown firstStep is written to the log together with its name.
        Play("x");
        Assert.Contains("Error: WTF is this step? x", Host.Log);
    }
}

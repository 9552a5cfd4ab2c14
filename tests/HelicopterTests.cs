/*
 * Plays the Helicopter minigame, where the level moves while area prefabs are loaded one after
 * another into levelAreasParent. Play boots, optionally scores level 1 beforehand, and builds
 * three 20-wide areas. Each area holds a loading wall, a rock, a shark and a coin that is
 * destroyed on hit. Play wires every controller field and then takes one step. Touch fakes a
 * collision by sending OnTriggerEnter2D, with the helicopter's collider, to a prop of the i-th
 * loaded area. The tests cover the first-flight adventure, the three-area window, lives,
 * invincibility, speed, distance and the press-to-climb control.
 */
using Helicopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelicopterTests : GameTest
{
    Controller game;

    static GameObject Area(string name)
    {
        return Host.Prefab(name, go =>
        {
            go.AddComponent<Area>().width = 20;
            Child(go, "Wall").AddComponent<LoadingWall>();
            Child(go, "Rock").AddComponent<Terrain>();
            Child(go, "Shark").AddComponent<Enemy>();
            Child(go, "Coin").AddComponent<Coin>().destroyOnHit = true;
            // Touch constrains its type to Prop and is used with all four components, so each of
            // them is found here and given a sound setup.
            foreach (var prop in go.GetComponentsInChildren<Prop>())
                prop.hitSound = new ManagerSound.Setup();
        });
    }

    // The helicopter rides on the level, which moves right; areas stay where they are put.
    void Play(bool played = false)
    {
        Boot();
        // A prior score for level 1 means the run is not the first flight, so tests passing true
        // start outside adventure mode.
        if (played) ManagerUser.ScoreLevel(1, "Helicopter");
        var areas = new[] { Area("A"), Area("B"), Area("Final") };
        Host.LoadScene("Helicopter", () =>
        {
            MainCamera();
            var go = new GameObject("Helicopter");
            game = go.AddComponent<Controller>();
            game.hand = Hand();
            game.lifes = 3;
            game.heliInvencibility = 0.5f;
            game.totalDistance = 5;
            game.lifesText = Child(go, "Lifes").AddComponent<Text>();
            game.distanceText = Child(go, "Distance").AddComponent<Text>();
            game.lifePanel = Child(go, "LifePanel");
            game.levelTrans = Child(go, "Level").transform;
            game.levelAreasParent = Child(go, "Areas").transform;
            game.levelAreas = areas;
            game.heliTrans = Child(game.levelTrans.gameObject, "Heli", typeof(Rigidbody2D), typeof(BoxCollider2D)).transform;
            game.bubblesParticle = Child(go, "Bubbles");
            game.touchDetection = Child(go, "Touch");
            game.nailRect = Child(go, "Nail", typeof(RectTransform)).GetComponent<RectTransform>();
            game.progressSlider = Child(go, "Progress").AddComponent<Slider>();
            game.canvasAnimator = go.AddComponent<Animator>();
        });
        Host.Step();
    }

    Transform Areas => game.levelAreasParent;

    // What the helicopter flies into in the i-th area loaded.
    void Touch<T>(int i) where T : Prop
    {
        Areas.GetChild(i).GetComponentInChildren<T>().SendMessage("OnTriggerEnter2D", game.heliTrans.GetComponent<Collider2D>());
    }

    [Fact]
    public void FirstFlightIsAnAdventureToTheLastWallAndTheNextCostsLives()
    {
        Play();
        Host.Step();
        Assert.True(game.adventure);
        // The assert uses == rather than Assert.Null because Unity's equality treats a destroyed
        // object as null; in adventure the life panel is gone.
        Assert.True(game.lifePanel == null);
        Assert.False(game.heliTrans.GetComponent<Collider2D>().enabled);
        // After 1.5 s only one area is loaded and touch input is still off. By 3 s both the touch
        // object and the helicopter collider are on and the canvas is in In.
        Host.Run(1.5f);
        Assert.Equal(1, Areas.childCount);
        Assert.False(game.touchDetection.activeSelf);
        Host.Run(1.5f);
        Assert.True(game.touchDetection.activeSelf && game.heliTrans.GetComponent<Collider2D>().enabled);
        Assert.Equal("In", game.canvasAnimator.state);

        Host.Run(2);
        Assert.True(game.finished);
        // In adventure a rock hit costs no life but vibrates once. The first loading wall brings
        // Final in as the second area and sends the canvas Out, and only Final's wall ends the
        // game with victory.
        Touch<Terrain>(0);
        Assert.Equal(3, game.lifes);
        Assert.Equal(1, Host.Vibrations);
        Touch<LoadingWall>(0);
        Assert.Equal("Final(Clone)", Areas.GetChild(1).name);
        Assert.Equal("Out", game.canvasAnimator.state);
        Assert.False(game.gameFinished);
        Host.Step();
        Touch<LoadingWall>(1);
        Assert.True(game.gameFinished && game.victory);

        Host.Run(1);
        // Loading the scene again after the first flight gives a normal run with a life panel.
        // Hits 0.6 s apart, just past the 0.5 s invincibility, count the label down 2, 1, 0 and
        // end the game lost.
        ManagerScenes.LoadScene("Helicopter");
        Host.Run(3.1f);
        Assert.False(game.adventure);
        Assert.NotNull(game.lifePanel);
        for (int lifes = 2; lifes >= 0; lifes--)
        {
            Touch<Terrain>(0);
            Assert.Equal(lifes.ToString(), game.lifesText.text);
            Host.Run(0.6f);
        }
        Assert.True(game.gameFinished);
        Assert.False(game.victory);

        var over = game;
        over.Restart();
        Host.Step();
        // Restart destroys the old controller, so the kept reference compares equal to null while
        // game is a new one with its panel.
        Assert.True(over == null && game != over && game.lifePanel != null);
    }

    [Fact]
    public void LoadingWallsChainTheAreasKeepThreeAndNeverBringTheLastOutsideAdventure()
    {
        Play(true);
        Host.Run(3.1f);
        float x = Areas.GetChild(0).position.x;
        Assert.Equal(9.389, x, 2);
        // Each wall touch loads one more area, but only three children remain. The newest lies 60
        // past the first position, three widths of 20, and Final never appears among the names.
        for (int i = 0; i < 3; i++)
        {
            Touch<LoadingWall>(i);
            Host.Step();
        }
        Assert.Equal(3, Areas.childCount);
        Assert.Equal(x + 60, Areas.GetChild(2).position.x, 3);
        Assert.Equal(new[] { "A(Clone)", "B(Clone)", "A(Clone)" }, new[] { Areas.GetChild(0).name, Areas.GetChild(1).name, Areas.GetChild(2).name });
        // The distance label shows the whole part of distance.
        Assert.Equal(((int)game.distance).ToString(), game.distanceText.text);
    }

    [Fact]
    public void CountdownAndInvincibilitySpareHitsCoinsCostNothingAndSpeedKeepsItsFloor()
    {
        Play(true);
        // The rock hit at 1.6 s is spared, before the countdown ends. At 3.1 s a coin, a shark and
        // a rock in one frame cost a single life, and the coin's removal leaves 3 of the area's 4
        // children.
        Host.Run(1.6f);
        Touch<Terrain>(0);
        Host.Run(1.5f);
        Touch<Coin>(0);
        Touch<Enemy>(0);
        Touch<Terrain>(0);
        Host.Step();
        Assert.Equal(2, game.lifes);
        Assert.Equal(1, game.speed, 3);
        Assert.Equal(3, Areas.GetChild(0).childCount);
        Host.Run(1);
        // One second later invincibility has lapsed, so another rock costs a life.
        Touch<Terrain>(0);
        Assert.Equal(1, game.lifes);
    }

    [Fact]
    public void SpeedAndDistanceGrowBySecondsAsTheLevelMovesAtAnyFrameRate()
    {
        Play(true);
        Host.Run(3.1f);
        // Stepping at 1/30 s, speed is 4 after 0.6 s. Over the next 0.5 s distance grows exactly
        // as far as the level's x moves.
        Host.Run(0.6f, 1 / 30f);
        Assert.Equal(4, game.speed);
        float x = game.levelTrans.position.x, d = game.distance;
        Host.Run(0.5f, 1 / 30f);
        Assert.Equal(game.levelTrans.position.x - x, game.distance - d, 3);
    }

    [Fact]
    public void PressingClimbsUntilReleasedAndIsIgnoredAtTheLastWall()
    {
        Play();
        Host.Run(3.1f);
        // The first press removes the hint and lifts the body faster than 1. Released, it falls
        // faster than 5 within 0.5 s, and a new press sets vertical velocity to exactly 2.
        game.StartUp();
        Host.Step();
        Assert.Null(game.hand);
        Assert.True(game.heliTrans.GetComponent<Rigidbody2D>().velocity.y > 1);
        game.EndUp();
        Host.Run(0.5f);
        Assert.True(game.heliTrans.GetComponent<Rigidbody2D>().velocity.y < -5);
        game.StartUp();
        Assert.Equal(2, game.heliTrans.GetComponent<Rigidbody2D>().velocity.y);
        game.EndUp();

        // After the end of the distance and the wall that brings in Final, a press is ignored. 2.1
        // s later the body is still, at local y 0.
        Host.Run(2);
        Touch<LoadingWall>(0);
        game.StartUp();
        Host.Run(2.1f);
        Assert.Equal(Vector2.zero, game.heliTrans.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(0, game.heliTrans.localPosition.y, 3);
    }
}

/*
 * Drives the Safari minigame end to end. Play builds a scene with three animals, three photo slots
 * and a request image, and every spawned Target registers itself in Spawned.all so the tests can
 * reach it. A photo is taken by hovering a target and then clicking. The tests check that only
 * photos of the requested animal fill a slot, that clicks away from animals move the frame within
 * its area, and that animals cross the screen and leave.
 */
using System.Collections.Generic;
using System.Linq;
using Safari;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SafariTests : GameTest
{
    /// <summary>
    /// Lets the test find the animals the game spawns, as the engine's picking would.
    /// </summary>
    public class Spawned : MonoBehaviour
    {
        /// <summary>
        /// The list is static, so Play clears it before each load; otherwise animals from an
        /// earlier test would be counted.
        /// </summary>
        public static List<Target> all = new List<Target>();

        void Awake()
        {
            all.Add(GetComponent<Target>());
        }
    }

    Controller game;
    Image[] slots;

    /// <summary>
    /// correctChance is passed on as correctAnswerChance; with the default of 1 the first animal
    /// spawned is the one requested, as the first test expects.
    /// </summary>
    void Play(float correctChance = 1)
    {
        Spawned.all.Clear();
        Boot();
        var prefab = Host.Prefab("Animal", go =>
        {
            go.AddComponent<Target>();
            go.AddComponent<Spawned>();
        }, typeof(SkeletonAnimation));
        Host.LoadScene("Safari", () =>
        {
            MainCamera();
            Wallet();
            game = new GameObject("Safari").AddComponent<Controller>();
            game.flashTime = 0.1f;
            game.flashAlpha = 1;
            game.correctAnswerChance = correctChance;
            game.targetSpeed = 4;
            game.minSpawnTime = 1;
            game.maxSpawnTime = 2;
            game.minScale = 1;
            game.maxScale = 2;
            game.animals = Enumerable.Range(0, 3).Select(i => new SafariAnimal
            {
                sprite = Sprite(), spine = ScriptableObject.CreateInstance<SkeletonDataAsset>()
            }).ToArray();
            game.objectiveTransform = new GameObject("Frame").transform;
            game.flash = new GameObject("Flash").AddComponent<SpriteRenderer>();
            slots = game.completedTargetImages = Enumerable.Range(0, 3).Select(i =>
            {
                var slot = new GameObject("Slot" + i).AddComponent<Image>();
                Child(slot.gameObject, "Photo", typeof(Image));
                return slot;
            }).ToArray();
            game.TargetPrefab = prefab;
            game.targetShower = new GameObject("Request").AddComponent<Image>();
            game.cameraSound = Clip("camera");
        });
        // After this one step exactly one animal has spawned, which is what the tests that read
        // Spawned.all.Single() rely on.
        Host.Step();
    }

    /// <summary>
    /// Press and release happen on separate steps, so the game sees the button go down and then
    /// come up.
    /// </summary>
    static void Click(Vector2 screen)
    {
        Host.Pointer(screen);
        Host.MouseDown();
        Host.Step();
        Host.MouseUp();
        Host.Step();
    }

    static void Photo(Target target)
    {
        // The hover message is what selects the animal; the click position itself is the screen
        // centre whether or not an animal is there.
        target.SendMessage("OnMouseEnter");
        Click(new Vector2(960, 540));
    }

    [Fact]
    public void PhotosOfTheRequestedAnimalsFillTheSlotsAndEnd()
    {
        Play();
        Target first = Spawned.all.Single();
        Assert.Equal(game.animals[first.id].sprite, game.targetShower.sprite);
        Assert.Equal(game.animals[first.id].spine, first.GetComponent<SkeletonAnimation>().skeletonDataAsset);
        Assert.All(slots, s => Assert.False(s.gameObject.activeSelf));

        Photo(first);
        var taken = slots.Single(s => s.gameObject.activeSelf);
        Assert.Equal(game.animals[first.id].sprite, taken.transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.NotEqual(game.animals[first.id].sprite, game.targetShower.sprite);

        // The same animal is no longer the one asked for: the screen flashes red and nothing counts.
        Photo(first);
        Host.Step();
        Assert.True(Fade.Instance.image.color.a > 0);
        Assert.Single(slots, s => s.gameObject.activeSelf);

        // Each pass waits for a new spawn and photographs it. The whole spawn sequence, including
        // the first animal, must come out as ids 1, 2, 0.
        while (slots.Any(s => !s.gameObject.activeSelf))
        {
            int before = Spawned.all.Count;
            while (Spawned.all.Count == before)
                Host.Step();
            Photo(Spawned.all.Last());
        }
        Assert.Equal(new[] { 1, 2, 0 }, Spawned.all.Select(t => t.id));
        Assert.False(game.gameFinished);
        // The level does not end at once; the end comes within a second of filling the last slot.
        Host.Run(1);
        Assert.True(game.gameFinished && game.victory);
    }

    [Fact]
    public void ClicksAwayFromAnimalsOnlyMoveTheFrameWhichStaysInItsArea()
    {
        Play();
        Target animal = Spawned.all.Single();
        // Entering and then leaving clears the hover, so the centre click only moves the frame,
        // which stays at the world origin.
        animal.SendMessage("OnMouseEnter");
        animal.SendMessage("OnMouseExit");

        Click(new Vector2(960, 540));
        Assert.All(slots, s => Assert.False(s.gameObject.activeSelf));
        Assert.Equal(Vector3.zero, game.objectiveTransform.position);

        // While the button is held at pointer (1440, 1080), the frame's x follows the pointer but
        // its y is held at 3, keeping the frame inside its area.
        Host.MouseDown();
        Host.Step();
        Host.Pointer(new Vector2(1440, 1080));
        Host.Run(0.1f);
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(1440, 0)).x, game.objectiveTransform.position.x, 4);
        Assert.Equal(3, game.objectiveTransform.position.y, 4);
    }

    [Fact]
    public void AnimalsCrossFromOneSideToTheOtherGrowingRightwardsAndLeave()
    {
        // Animals start 10.8 to 10.9 units off centre and move toward the far side. After one
        // second at speed 4, an animal that came from the left has a scale near minScale 1, and
        // one from the right a scale near maxScale 2.
        Play(0);
        Host.Step();
        Target animal = Spawned.all[0];
        Vector3 start = animal.transform.position;
        Assert.InRange(Mathf.Abs(start.x), 10.8f, 10.9f);

        Host.Run(1);
        Vector3 moved = animal.transform.position;
        Assert.True(Mathf.Sign(moved.x - start.x) == -Mathf.Sign(start.x));
        Assert.Equal(start.x < 0 ? 1 : 2, animal.transform.localScale.x, 0.2f);

        // Twelve more seconds at speed 4 carry the animal well past the other side, by which time
        // it has been destroyed.
        Host.Run(12);
        Assert.True(animal == null);
    }
}

/*
 * Plays the Build minigame in a hosted scene. Play boots and wires a camera, a wallet, a hand hint
 * and two four-piece ship prefabs. Each test then taps loose pieces through Pick and checks where
 * they land, the completed-ship list in the user data, the star burst and the end flags. The tests
 * step twice after loading, and three times after Restart, before reading the ship instantiated
 * under puzzleParent.
 */
using System.Linq;
using Build;
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    Controller game;

    // A ship whose two fixed pieces sit at (id, 2), with the loose ones at (id, -3).
    static GameObject Ship(string name)
    {
        return Host.Prefab(name, go =>
        {
            go.AddComponent<Puzzle>();
            // Pieces 0 and 1 are fixed and pieces 2 and 3 are pickable, and i % 2 pairs each loose
            // piece with the fixed piece of the same id. So piece 3 (id 1) starts at (1, -3) and
            // belongs at (1, 2).
            for (int i = 0; i < 4; i++)
            {
                var piece = Child(go, "Piece").AddComponent<Piece>();
                piece.id = i % 2;
                piece.pickable = i >= 2;
                piece.transform.position = new Vector3(piece.id, piece.pickable ? -3 : 2);
            }
        });
    }

    void Play()
    {
        Boot();
        Host.LoadScene("Build", () =>
        {
            MainCamera();
            Wallet();
            game = new GameObject("Build").AddComponent<Controller>();
            game.hand = Hand();
            game.puzzles = new[] { Ship("Ship0"), Ship("Ship1") };
            game.puzzleParent = new GameObject("Puzzles").transform;
        });
    }

    /// <summary>
    /// Only pickable pieces are returned, in hierarchy order, so index 0 is the id-0 loose piece
    /// and index 1 is the id-1 one.
    /// </summary>
    Piece[] Loose => game.puzzleParent.GetComponentsInChildren<Piece>().Where(p => p.pickable).ToArray();

    void Pick(Piece piece)
    {
        piece.SendMessage("OnMouseDown");
        // The asserts read positions right after Pick, so the glide is expected to be over within
        // these 0.4 s.
        Host.Run(0.4f);
    }

    [Fact]
    public void TappedPiecesGlideOntoTheirPlaceAndTheLastCompletesTheShip()
    {
        Play();
        Host.Step();
        Host.Step();
        Assert.Equal("Ship0(Clone)", game.puzzleParent.GetChild(0).name);
        Assert.Equal(2, game.pieces);
        Assert.True(game.hand.gameObject.activeSelf);
        // The hint sits over the id-1 loose piece, whose world position (1, -3) is projected to
        // screen space.
        Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(1, -3)), game.hand.transform.position);

        var pieces = Loose;
        Pick(pieces[1]);
        Assert.False(game.hand.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2), pieces[1].transform.position);
        // Tapping an already placed piece again must not complete the ship.
        Pick(pieces[1]);
        Assert.Empty(ManagerUser.UserInfo.build_completed_ships);

        Pick(pieces[0]);
        Assert.Equal(new Vector3(0, 2), pieces[0].transform.position);
        Assert.Equal(new[] { 0 }, ManagerUser.DataLoad().build_completed_ships);
        Assert.Equal(42, global::Wallet.instance.stars.particleCount);
        Host.Run(1);
        Assert.True(game.gameFinished && game.victory);
    }

    [Fact]
    public void TheFirstUnbuiltShipIsChosenAndRestartStartsItAfresh()
    {
        Play();
        // Ship 0 is marked built before the first steps, so index 1 is selected.
        ManagerUser.UserInfo.build_completed_ships.Add(0);
        Host.Step();
        Host.Step();
        Assert.Equal(1, game.selectedPuzzle);
        Pick(Loose[0]);

        // Restart brings back the same unbuilt ship with both loose pieces. One placed piece
        // leaves the list at [0], and the second appends 1.
        game.Restart();
        Host.Step();
        Host.Step();
        Host.Step();
        Assert.Equal("Ship1(Clone)", game.puzzleParent.GetChild(0).name);
        Assert.Equal(2, Loose.Length);
        Pick(Loose[0]);
        Assert.Equal(new[] { 0 }, ManagerUser.UserInfo.build_completed_ships);
        Pick(Loose[0]);
        Assert.Equal(new[] { 0, 1 }, ManagerUser.UserInfo.build_completed_ships);
    }
}

/*
 * Plays the MatchRotation minigame, which cuts a textured model into cols × rows tiles that start
 * turned by quarter turns and turn a quarter on each tap. Play sets up a 3×2 grid over two levels.
 * Tiles gathers the active Division objects at scene root, Turns reads a tile's rotation in
 * quarter turns, and Solve taps every tile back to zero. The tests check tile layout and texture
 * offsets, scoring and the progress bar per solved puzzle, a burst of final taps, and padding of
 * textures whose shape differs from the model.
 */
using System.Linq;
using MatchRotation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchRotationTests : GameTest
{
    Controller game;

    // A 3x2 model quad of scale (3, 2) at (0, 1), cut in 3 columns and 2 rows.
    void Play(params Sprite[] textures)
    {
        Boot();
        Host.LoadScene("MatchRotation", () =>
        {
            MainCamera();
            Wallet();
            var go = new GameObject("MatchRotation");
            game = go.AddComponent<Controller>();
            game.hand = Hand();
            game.hand.transform.SetParent(Child(go, "HandCanvas").transform);
            game.bar = go.AddComponent<ProgressBar>();
            game.bar.fill = go.AddComponent<Image>();
            game.backgroundSprite = go.AddComponent<SpriteRenderer>();
            game.model = new GameObject("Model", typeof(Division), typeof(BoxCollider2D));
            game.model.AddComponent<Renderer>().material = new Material();
            game.model.transform.position = new Vector3(0, 1);
            game.model.transform.localScale = new Vector3(3, 2, 1);
            game.textures = textures;
            game.levels = 2;
            game.cols = 3;
            game.rows = 2;
            game.levelCompletedTime = 0.5f;
        });
        Host.Step();
    }

    static Division[] Tiles => SceneManager.GetActiveScene().GetRootGameObjects()
        .Where(go => go.activeSelf).Select(go => go.GetComponent<Division>()).Where(d => d != null).ToArray();

    /// <summary>
    /// Euler z is rounded to the nearest multiple of 90 and wrapped, so 270.2 gives 3 and 359.9
    /// gives 4 % 4 = 0.
    /// </summary>
    static int Turns(Division tile) => Mathf.RoundToInt(tile.transform.rotation.eulerAngles.z / 90) % 4;

    static void Fill(Texture2D texture, bool fill, params int[] xy)
    {
        // Coordinates come as x, y pairs, and each listed pixel must be yellow exactly when fill
        // is true.
        for (int i = 0; i < xy.Length; i += 2)
            Assert.Equal(fill, texture.GetPixel(xy[i], xy[i + 1]) == Color.yellow);
    }

    static void Tap(Division tile)
    {
        tile.SendMessage("OnMouseDown");
        // Every tap is followed by 0.15 s of host time before the tile is read or tapped again.
        Host.Run(0.15f);
    }

    static void Solve()
    {
        foreach (var tile in Tiles)
            while (Turns(tile) != 0)
                Tap(tile);
    }

    [Fact]
    public void TheImageIsCutInTurnedTilesAndEachSolvedPuzzleScoresUntilTheLevelsEnd()
    {
        var texture = new Texture2D(30, 20);
        texture.SetPixel(29, 19, Color.red);
        Play(UnityEngine.Sprite.Create(texture, new Rect(0, 0, 30, 20), new Vector2(0.5f, 0.5f)));
        var tiles = Tiles;
        Assert.Equal(6, tiles.Length);
        Assert.True(tiles.Count(t => Turns(t) != 0) >= 3);
        var last = tiles[5].GetComponent<Renderer>().material;
        // Tiles run row by row from the top left. Tile 5 is the right column of the bottom row,
        // centred at x = 1 within -1.5..1.5 and y = 0.5 within 0..2. It shows a third by a half of
        // the texture at UV offset (2/3, 0), while tile 0 starts at (0, 0.5).
        Assert.Equal(new Vector3(1, 0.5f), tiles[5].transform.position);
        Assert.Equal(new Vector3(1, 1, 0), tiles[5].transform.localScale);
        Assert.Equal(new Vector2(1 / 3f, 0.5f), last.mainTextureScale);
        Assert.Equal(new Vector2(2 / 3f, 0), last.mainTextureOffset);
        Assert.Equal(new Vector2(0, 0.5f), tiles[0].GetComponent<Renderer>().material.mainTextureOffset);
        // Each material keeps the whole texture, so the red pixel set at (29, 19) is still read
        // through tile 5.
        Assert.Equal(Color.red, ((Texture2D)last.mainTexture).GetPixel(29, 19));
        var first = tiles.First(t => Turns(t) != 0);
        Assert.Equal(Camera.main.WorldToScreenPoint(first.transform.position), game.hand.transform.position);

        int turns = Turns(first);
        Tap(first);
        Assert.Equal((turns + 1) % 4, Turns(first));
        Solve();
        // A tap after solving leaves tile 0 unturned. The solve scores 30, adds 30 to money and
        // removes the hint.
        Tap(tiles[0]);
        Assert.Equal(0, Turns(tiles[0]));
        Assert.Equal(30, game.score);
        Assert.Equal(Main.InitialMoney + 30, ManagerMoney.Money);
        Assert.True(game.hand == null);
        // After levelCompletedTime, six new tiles replace the destroyed ones and the bar shows one
        // of two levels done.
        Host.Run(0.5f);
        Assert.Equal(6, Tiles.Length);
        Assert.All(tiles, t => Assert.True(t == null));
        Assert.Equal(0.5f, game.bar.fill.fillAmount);

        Solve();
        Host.Run(0.5f);
        Assert.Equal(1, game.bar.fill.fillAmount);
        Assert.True(game.gameFinished && game.victory);
    }

    [Fact]
    public void QuickLastTapsSolveThePuzzleOnce()
    {
        Play(Sprite(30, 20));
        foreach (var tile in Tiles)
            for (int turns = Turns(tile); turns % 4 != 0; turns++)
                tile.SendMessage("OnMouseDown");
        Host.Run(0.7f);
        Assert.Equal(30, game.score);
        Assert.Equal(0.5f, game.bar.fill.fillAmount);
    }

    [Fact]
    public void TexturesOfAnotherShapeArePaddedWithTheFillColour()
    {
        Play(Sprite(20, 20), Sprite(60, 10));
        var texture = (Texture2D)Tiles[0].GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((30, 20), (texture.width, texture.height));
        Fill(texture, true, 0, 0, 4, 19, 25, 0, 29, 19);
        Fill(texture, false, 5, 0, 24, 19);

        Solve();
        Host.Run(0.5f);
        var other = (Texture2D)Tiles[0].GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((60, 40), (other.width, other.height));
        Fill(other, true, 0, 0, 59, 14, 0, 25, 59, 39);
        Fill(other, false, 0, 15, 59, 24);
    }
}

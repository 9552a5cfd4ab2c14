/*
 * Tests for Bricks on a tiny 4 by 2 texture map, where each pixel colour picks a brick prefab
 * through colorMappings. Scene sets up a paddle, ball and powerup prefabs, a countdown, and three
 * level-select buttons. The stored completed-level count decides whether level selection is shown.
 * Input goes through Host.Pointer and Host.MouseDown, and collisions are faked by sending
 * OnCollisionEnter2D or OnTriggerEnter2D to the ball or powerup. The tests cover where the map
 * places bricks, bouncing, lives, powerups, and how a win records progress.
 */
using System.Linq;
using Bricks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BricksTests : GameTest
{
    // A 4 x 2 map: breakable bricks at pixels (0,0) and (3,1), a wall at (1,1), the rest empty.
    static Controller Scene(int progress = 0)
    {
        Boot();
        // Progress is set before the scene loads, so the scene reads it at start.
        ManagerUser.UserInfo.bricks_completed_levels = progress;
        var map = new Texture2D(4, 2);
        map.SetPixel(0, 0, Color.red);
        map.SetPixel(3, 1, Color.red);
        map.SetPixel(1, 1, Color.grey);
        GameObject Brick(bool breakable) => Host.Prefab("Brick", go =>
        {
            var b = go.AddComponent<Brick>();
            b.breakable = breakable;
            b.ps = Child(go, "Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }, typeof(SpriteRenderer));
        Controller c = null;
        Host.LoadScene("Bricks", () =>
        {
            MainCamera();
            var paddle = new GameObject("Paddle", typeof(BoxCollider2D)) { tag = "Player" }.AddComponent<Player>();
            paddle.transform.position = new Vector3(0, -4);
            // The paddle's position limit and its grown size are both 3.
            paddle.maxPosition = paddle.growSize = 3;
            c = new GameObject("Bricks").AddComponent<Controller>();
            c.pixelsPerUnit = 2;
            // One life, so the second ball loss ends the game.
            c.lives = 1;
            c.countdownTime = 0.5f;
            c.ballSpeed = c.powerupSpeed = 5;
            c.maps = new[] { map };
            c.colorMappings = new[] { new ColorToPrefab { color = Color.red, prefab = Brick(true) }, new ColorToPrefab { color = Color.grey, prefab = Brick(false) } };
            c.spawnBall = Child(c.gameObject, "Spawn").transform;
            c.ballPrefab = Host.Prefab("Ball", go => go.tag = "Ball", typeof(Rigidbody2D), typeof(Ball));
            c.powerupPrefab = Host.Prefab("Powerup", go => go.tag = "Powerup", typeof(Powerup));
            c.hpText = Child(c.gameObject, "Lives", typeof(Text)).GetComponent<Text>();
            c.bricksParent = Child(c.gameObject, "BricksParent").transform;
            c.countdownText = Child(c.gameObject, "Countdown", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            c.ballBounce = c.brickBreak = c.playerBounce = new ManagerSound.Setup { clip = Clip("bounce") };
            c.selectLevelParent = Child(c.gameObject, "Select");
            c.selectLevelAnimator = c.selectLevelParent.AddComponent<Animator>();
            c.selectLevelButtons = Enumerable.Range(0, 3).Select(i =>
            {
                var b = Child(c.selectLevelParent, "Level", typeof(Image), typeof(ActionOnClickUI)).GetComponent<ActionOnClickUI>();
                b.image = b.GetComponent<Image>();
                b.text = Child(b.gameObject, "Text", typeof(Text)).GetComponent<Text>();
                return b;
            }).ToArray();
        });
        Host.Step();
        return c;
    }

    static GameObject Ball => GameObject.FindWithTag("Ball");
    static Transform Paddle => GameObject.FindWithTag("Player").transform;
    static GameObject[] Bricks(Controller c, bool breakable) =>
        c.bricksParent.GetComponentsInChildren<Brick>().Where(b => b.breakable == breakable).Select(b => b.gameObject).ToArray();

    static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 0.01f);

    static void Hit(GameObject other, Vector2 normal)
    {
        Ball.SendMessage("OnCollisionEnter2D", new Collision2D(other, new ContactPoint2D(normal)));
    }

    [Fact]
    public void FirstPlayBuildsLevelZeroFromTheMapAndTheLastBrickWins()
    {
        var c = Scene();
        Assert.False(c.selectLevelParent.activeSelf);
        Host.Run(1.1f);
        // Bricks are expected 2 units apart per pixel step: pixel (0,0) at (-4,-2), the wall (1,1)
        // at (-2,0), and (3,1) at (2,0).
        Assert.Equal(new[] { new Vector3(-4, -2), new Vector3(-2, 0), new Vector3(2, 0) },
            c.bricksParent.GetComponentsInChildren<Brick>().Select(b => b.transform.position).OrderBy(p => p.x));
        // pieces counts only the two breakable bricks, not the wall.
        Assert.Equal(2, c.pieces);
        // The countdown starts at "3", and no ball exists until it ends.
        Assert.Equal("3", c.countdownText.text);
        Assert.Null(Ball);
        Host.Run(2);
        Assert.False(c.countdownText.gameObject.activeSelf);
        var y = Ball.transform.position.y;
        Host.Step();
        // On the next frame the ball has moved upward.
        Assert.True(Ball.transform.position.y > y);

        Host.Pointer(new Vector2(960, 100));
        Host.MouseDown();
        Host.Step();
        Host.Pointer(new Vector2(1152, 100));
        Host.Step();
        // While the mouse is held the paddle follows the pointer; a far-left pointer stops it at
        // -3, the limit set in Scene.
        Near(new Vector2(1.78f, -4), Paddle.position);
        Host.Pointer(new Vector2(0, 100));
        Host.Step();
        Near(new Vector2(-3, -4), Paddle.position);
        // Moving left flips the paddle's x scale negative.
        Assert.True(Paddle.localScale.x < 0);

        var ball = Ball.GetComponent<Ball>();
        var d = ball.direction;
        // A downward normal reflects the y direction; a sideways normal then reflects x.
        Hit(Bricks(c, false)[0], Vector2.down);
        Near(new Vector2(d.x, -d.y), ball.direction);
        Hit(Paddle.gameObject, Vector2.right);
        Near(new Vector2(-d.x, d.y), ball.direction);

        var bricks = Bricks(c, true);
        Hit(bricks[0], Vector2.up);
        Host.Step();
        // The brick is gone one frame later, and pieces drops to 1.
        Assert.True(bricks[0] == null);
        Assert.Equal(1, c.pieces);
        Hit(bricks[1], Vector2.up);
        // Breaking the last breakable brick wins at once and stores one completed level.
        Assert.True(c.victory);
        Assert.Equal(1, ManagerUser.DataLoad().bricks_completed_levels);
        Host.Step();
        Assert.Null(Ball);
        // Restart restores camera size 5 and 3 lives, although Scene set lives to 1.
        c.Restart();
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.Equal(3, c.lives);
    }

    [Fact]
    public void BallDeathsCostLivesAndBelowZeroLoses()
    {
        var c = Scene();
        Host.Run(3.1f);
        // A trigger tagged Respawn stands for the floor; the first loss shows 0 lives and removes
        // the ball, and a new ball appears after the wait.
        var bottom = new GameObject("Bottom", typeof(BoxCollider2D)) { tag = "Respawn" }.GetComponent<Collider2D>();
        Ball.SendMessage("OnTriggerEnter2D", bottom);
        Host.Step();
        Assert.Equal("0", c.hpText.text);
        Assert.Null(Ball);
        Host.Run(2);
        Ball.SendMessage("OnTriggerEnter2D", bottom);
        // The second loss ends the game with no progress saved.
        Assert.True(c.gameFinished && !c.victory);
        Assert.Equal(0, ManagerUser.UserInfo.bricks_completed_levels);
    }

    [Fact]
    public void CaughtPowerupGrowsThePaddleFacingItsSide()
    {
        var c = Scene();
        // A chance of 1 makes the broken brick always drop a powerup, starting at the brick's
        // position and then falling.
        c.powerupChance = 1;
        Host.Run(3.1f);
        var brick = Bricks(c, true)[0];
        Hit(brick, Vector2.up);
        var powerup = GameObject.FindWithTag("Powerup");
        Assert.Equal(brick.transform.position, powerup.transform.position);
        Host.Step();
        Assert.True(powerup.transform.position.y < brick.transform.position.y);
        Host.Pointer(new Vector2(960, 100));
        Host.MouseDown();
        Host.Step();
        Host.Pointer(new Vector2(0, 100));
        Host.Step();
        // Caught while the paddle faces left, the powerup grows it to x scale -3 and is destroyed.
        powerup.SendMessage("OnTriggerEnter2D", Paddle.GetComponent<Collider2D>());
        Host.Step();
        Assert.Equal(-3, Paddle.localScale.x);
        Assert.True(powerup == null);
    }

    [Fact]
    public void LaterProgressShowsLevelSelectionAndReplayKeepsProgress()
    {
        // With one level done, selection shows at start; the second button reads "2", and only the
        // third button's image is enabled.
        var c = Scene(progress: 1);
        var buttons = c.selectLevelButtons;
        Assert.True(c.selectLevelParent.activeSelf);
        Assert.Equal("2", buttons[1].text.text);
        Assert.Equal(Color.black, buttons[0].text.color);
        Assert.NotEqual(Color.black, buttons[1].text.color);
        Assert.True(buttons[2].image.enabled && !buttons[1].image.enabled);

        // Clicking the third button starts nothing: selection is still shown a second later.
        buttons[2].OnPointerClick(null);
        Host.Run(1.1f);
        Assert.True(c.selectLevelParent.activeSelf);
        // Clicking 0 and then 1 starts a level and hides selection; winning that replay leaves
        // stored progress at 1.
        buttons[0].OnPointerClick(null);
        buttons[1].OnPointerClick(null);
        Host.Run(3.1f);
        Assert.False(c.selectLevelParent.activeSelf);
        foreach (var brick in Bricks(c, true))
            Hit(brick, Vector2.up);
        Assert.True(c.victory);
        Assert.Equal(1, ManagerUser.UserInfo.bricks_completed_levels);
    }
}

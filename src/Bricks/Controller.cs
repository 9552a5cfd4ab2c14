/*
 * Runs a brick-breaking level on top of the Level base. Awake points Ball, Brick and Powerup at
 * this controller and finds the Player. Start2 reads the saved count of completed levels: with
 * none it enters level 0 directly, otherwise it labels and locks the selection buttons and shows
 * the selection screen. SelectLevel plays an exit animation, then after 1 s assigns the chosen map
 * texture and calls _Start2, which starts the engine sound, builds bricks from map pixels, starts
 * the countdown and the tutorial hand. Ball deaths spend lives. End2 saves, cleans up, and unlocks
 * the next level when the newest one is won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using TMPro;
using EvraTro;

/// <summary>
/// Pairs a map pixel color with the prefab spawned for it. GenerateTile compares them by exact
/// color equality.
/// </summary>
[System.Serializable]
public class ColorToPrefab
{
    public Color color;
    public GameObject prefab;
}

namespace Bricks
{
    public class Controller : Level
    {
        [Header("Variables")]
        public int pixelsPerUnit;
        public int lives;
        /// <summary>
        /// countdownTime is the length of each of the four countdown steps. ballSpeed is read by
        /// Ball.Start, powerupChance is compared with Random.value in Brick.Hit, and powerupSpeed
        /// is read by Powerup.
        /// </summary>
        public float countdownTime, ballSpeed, powerupChance, powerupSpeed;
        /// <summary>
        /// Live breakable bricks. GenerateLevel resets it to 0, each Brick.Start increments it and
        /// Brick.Hit decrements it.
        /// </summary>
        public int pieces;

        [Header("References")]
        public Texture2D[] maps;
        public ColorToPrefab[] colorMappings;
        public Transform spawnBall;
        public GameObject ballPrefab;
        public GameObject powerupPrefab;
        public Text hpText;

        Texture2D map;
        Player player;
        public Transform bricksParent;
        public TMP_Text countdownText;

        public Hand hand; //Tutorial hand

        [Header("Sounds")]
        public AudioClip ballDeath;
        public ManagerSound.Setup ballBounce, brickBreak, playerBounce;
        public AudioClip gupEngine;

        ManagerSoundSource engineSource;

        GameObject ballObject;

        /// <summary>
        /// Cached in Awake and restored in Restart2, because End2 sets the size to 6 on victory.
        /// </summary>
        float cacheOrtographicSize;
        bool won;

        /// <summary>
        /// Level selection
        /// </summary>
        Color newLevelColor = new Color(0xE7 / 255f, 0x53 / 255f, 0x00 / 255f);
        public GameObject levelSelectionCanvas;
        [Header("Level select")]
        public GameObject selectLevelParent;
        public Animator selectLevelAnimator;
        public ActionOnClickUI[] selectLevelButtons;
        /// <summary>
        /// The completed-level count when selection was last built. Levels with index up to this
        /// value are selectable.
        /// </summary>
        public int lastProgress;
        public int selectedLevel;
        /// <summary>
        /// True from a selection until the delay in EnterLevelSelection ends. SelectLevel is
        /// ignored meanwhile.
        /// </summary>
        public bool blocked;

        private void Awake()
        {
            Ball.controller = this;
            Brick.controller = this;
            Powerup.controller = this;

            // Requires a Player-tagged object that has a Player component.
            player = GameObject.FindWithTag("Player").GetComponent<Player>();

            cacheOrtographicSize = Camera.main.orthographicSize;
        }

        protected override void Start2()
        {
            // Levels are zero-based, so the completed count is also the index of the first
            // unfinished level.
            int progress = ManagerUser.UserInfo.bricks_completed_levels;

            blocked = false;
            lastProgress = progress;
            if (progress == 0)
            {
                // Works on first play because blocked was just cleared and 0 <= lastProgress.
                SelectLevel(0);
                selectLevelParent.SetActive(false);
            }
            else
            {
                for (int i = 0; i < selectLevelButtons.Length; i++)
                {
                    ActionOnClickUI aocui = selectLevelButtons[i];
                    aocui.text.text = (i+1).ToString();
                    // Copied so each lambda captures its own index. Capturing i would give every
                    // button the loop's final value.
                    int index = i;
                    aocui.function = () => SelectLevel(index);

                    // With progress 2, indices 0 and 1 show black text, index 2 uses
                    // newLevelColor, and higher indices enable the lock image.
                    if (i <= progress)
                    {
                        aocui.image.enabled = false;
                        aocui.text.color = (i == progress ? newLevelColor : Color.black);
                    }
                    else
                        aocui.image.enabled = true;
                }
                EnterLevelSelection();
            }
        }

        public void _Start2()
        {
            // Looped, with the handle kept so End2 can stop it.
            engineSource = ManagerSound.PlaySound(gupEngine, true, 1, (int)SoundType.Narration, priority: 2);
            GenerateLevel();
            UpdateLives();
            if (hand != null && hand.isActiveAndEnabled)
            {
                Hand.Pair p1 = new Hand.Pair(), p2 = new Hand.Pair();
                p1.pos = hand.transform.position;
                p2.pos = hand.transform.position;
                // Scales from the world origin. At x = 2 the second point is 2.84, and the trace
                // returns to the start.
                p2.pos.x *= 1.42f;
                hand.HoldAndTrace(new Hand.Pair[] { p1, p2, p1 }, 28 * 15, 0f);
            }
            won = false;
        }

        public void SelectLevel(int level)
        {
            if (blocked)
                return;

            // Locked levels are ignored without setting blocked.
            if (level <= lastProgress)
            {
                blocked = true;
                selectLevelAnimator.Play("Exit");
                selectedLevel = level;
                StartCoroutine(Routines.Do(1f, ()=> {
                    // The map is assigned inside the delayed callback, before _Start2, so
                    // GenerateLevel reads the chosen texture.
                    map = maps[level];
                    selectLevelParent.SetActive(false);
                    _Start2();
                }));
            }
        }

        void UpdateLevelSelection()
        {
            // Re-reads the saved count, which End2 may just have incremented.
            int progress = lastProgress = ManagerUser.UserInfo.bricks_completed_levels;

            for (int i = 0; i < selectLevelButtons.Length; i++)
            {
                ActionOnClickUI aocui = selectLevelButtons[i];

                if (i <= progress)
                {
                    aocui.image.enabled = false;
                    aocui.text.color = (i == progress ? newLevelColor : Color.black);
                }
                else
                    aocui.image.enabled = true;
            }
        }

        void EnterLevelSelection()
        {
            selectLevelParent.SetActive(true);
            selectLevelAnimator.Play("Enter");
            // Input stays blocked for 1 s after the Enter animation starts.
            StartCoroutine(Routines.Do(1f, () => blocked = false));
        }

        protected override void Restart2()
        {
            Camera.main.orthographicSize = cacheOrtographicSize;
            // Always resets to 3, whatever the inspector value.
            lives = 3;
            Start2();
        }

        protected override void Next2()
        {

        }

        protected override void Update2()
        {
            
        }

        protected override void End2()
        {
            ManagerUser.UserInfo.bricksCompleted = true;
            ManagerUser.DataSave();

            if(hand != null)
               hand.gameObject.SetActive(false);

            if (ballObject != null)
            {
                Destroy(ballObject);
                ballObject = null;
            }
            if (engineSource != null)
                ManagerSound.StopSound(engineSource);

            if (victory)
            {
                //Check if completed the current max level... yes? +1 to the total levels completed
                if (selectedLevel == lastProgress)
                {
                    print("Okay fine");
                    ManagerUser.UserInfo.bricks_completed_levels ++;
                    ManagerUser.DataSave();
                }
                UpdateLevelSelection();
                Camera.main.orthographicSize = 6;
            }
        }

        public void BallDeath()
        {
            Debug.Log("Controller: Ball hit!");
            lives--;
            ManagerSound.PlayEffect(ballDeath);
            // Lives are spares. Starting from 3, the fourth death takes lives to -1 and ends the
            // game.
            if (lives < 0)
            {
                Debug.Log("Game Over!");
                End(false);
            }
            else
            {
                UpdateLives();
                StartCoroutine(NewGame());
            }
        }

        public void PickupPowerup()
        {
            player.ActivatePowerUp(Player.POWER_UP_TYPE.GROW_HITS);
        }



        public void SpawnPowerup(Vector3 position)
        {
            Instantiate(powerupPrefab, position, Quaternion.identity);
        }

        public void LevelComplete()
        {
            Debug.Log("Level complete!");
            End(true);
        }

        void UpdateLives()
        {
            hpText.text = lives.ToString();
        }

        IEnumerator NewGame()
        {
            countdownText.gameObject.SetActive(true);
            countdownText.text = "3";
            // Four steps of countdownTime each pass before the ball spawns.
            yield return new WaitForSeconds(countdownTime);
            countdownText.text = "2";
            yield return new WaitForSeconds(countdownTime);
            countdownText.text = "1";
            yield return new WaitForSeconds(countdownTime);
            countdownText.text = "GO!";
            yield return new WaitForSeconds(countdownTime);
            countdownText.gameObject.SetActive(false);

            // Removes any previous ball so only one exists.
            if(ballObject != null)
                Destroy(ballObject);

            ballObject = Instantiate(ballPrefab, spawnBall.position, Quaternion.identity);

            //Game start
        }

        /// <summary>
        /// Level generation
        /// </summary>
        void GenerateLevel()
        {
            // The countdown starts before the bricks are built. The ball only spawns after the
            // waits.
            StartCoroutine(NewGame());

            for (int i = 0; i < bricksParent.childCount; i++)
                Destroy(bricksParent.GetChild(i).gameObject);

            // Reset before the new bricks' Start calls add to it.
            pieces = 0;

            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    GenerateTile(x, y);
                }
            }
        }

        void GenerateTile(int x, int y)
        {
            Color pixelColor = map.GetPixel(x, y);
            if (pixelColor.a == 0)
                return; //Transparent block

            foreach (ColorToPrefab ctp in colorMappings)
            {
                // Needs an exact color match. If several mappings match, each spawns a prefab at
                // the same spot.
                if (ctp.color.Equals(pixelColor))
                {
                    Vector2 pos = pixel2Position(x, y);
                    Instantiate(ctp.prefab, pos, Quaternion.identity, bricksParent);
                }
            }
        }
        Vector2 pixel2Position(int x, int y)
        {
            // Integer division centers the map. With width 9, x = 0 maps to -4 × pixelsPerUnit and
            // x = 8 to 4 × pixelsPerUnit. With width 8 the range is -4 to 3.
            return new Vector2((x - (map.width / 2)) * pixelsPerUnit, (y - (map.height / 2)) * pixelsPerUnit);
        }
    }
}

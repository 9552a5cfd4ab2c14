/*
 * Runs the maze minigame. On a first play Start2 loads level 0 directly; otherwise it shows level
 * buttons unlocked up to the saved count of completed levels. Once a maze is loaded, _Start2 puts
 * the player on its start cell. Arrow keys or swipes, polled by CheckSwipes from Awake on, then
 * move it one cell at a time through PlayerMove, which keeps going along corridors. Walls come
 * from the static maze through CanMove, and reaching the end cell saves progress when the newest
 * level was played, then ends the level.
 */
using System.Collections;
using System.Collections.Generic;
using EvraTro;
using UnityEngine;

namespace Maze
{
    public class Controller : Level
    {
        private enum Direction
        {
            RIGHT, LEFT, UP, DOWN
        }

        /// <summary>
        /// Current cell in grid coordinates; the sprite position is derived from it.
        /// </summary>
        public int playerX, playerY;
        public float playerSpeed;

        public Transform player;

        public TextAsset[] levels;

        /// <summary>
        /// A touch becomes a swipe only if it covers minSwipeDist pixels within maxSwipeTime
        /// seconds.
        /// </summary>
        public float maxSwipeTime, minSwipeDist;

        /// <summary>
        /// Walls and start and end cells, read by CanMove and by the placement math.
        /// </summary>
        public static Maze maze;

        [Header("Sounds")]
        public AudioClip adventureNarration;
        public AudioClip playerMovement;
        public AudioClip win;

        public MazeCreator mazeCreator;

        public Hand hand;

        /// <summary>
        /// True while PlayerMove is animating; every move path checks it, so only one step runs at
        /// a time.
        /// </summary>
        bool playerMoving = false;
        bool won = false;
        bool moveRight, moveLeft, moveUp, moveDown;
        /// <summary>
        /// Update2 and CanMove do nothing until this is set.
        /// </summary>
        public bool mazeLoaded = false;

        [Header("Level select")]
        public GameObject selectLevelParent;
        public Animator selectLevelAnimator;
        public ActionOnClickUI[] selectLevelButtons;
        /// <summary>
        /// Saved count of completed levels: buttons up to this index are open, and beating level
        /// lastProgress raises the save.
        /// </summary>
        public int lastProgress;
        public int selectedLevel;
        /// <summary>
        /// Locks the level buttons while the selection panel animates.
        /// </summary>
        public bool blocked;

        Color newLevelColor = new Color(230f / 255, 83f / 255, 0f/255);
        
        private void Awake() 
        { 
            StartCoroutine(CheckSwipes());
            hand.gameObject.SetActive(false);
        }

        public void _Start2()
        {
            Debug.Log("Controller: Start 1");
            player.gameObject.SetActive(true);
            playerX = maze.startX;
            playerY = maze.startY;
            // Cell to world: x - width/2 using integer division, and y - height/2 + 0.5. In a 10
            // by 10 maze, cell (0, 0) sits at (-5, -4.5).
            player.position = new Vector3(playerX - maze.width / 2, playerY - maze.height / 2 + 0.5f, 0f);
            won = false;

            if (hand != null)
            {
                hand.gameObject.SetActive(true);
                // The hand gets HoldAndTravel from the world origin's screen point to that of
                // (4.2, 0).
                hand.HoldAndTravel(Camera.main.WorldToScreenPoint(Vector3.zero), Camera.main.WorldToScreenPoint(new Vector3(4.2f, 0, 0)), 0.42f);
            }
        }

        protected override void Start2()
        {
            int mySaveProgress = ManagerUser.UserInfo.maze_completed_levels;

            blocked = false;
            lastProgress = mySaveProgress;
            // A first play skips selection and loads level 0.
            if(mySaveProgress == 0)
            {
                //Loads first level as default
                mazeCreator.SelectLevel(0);
                selectLevelParent.SetActive(false);
            }
            else
            {
                for (int i = 0; i < selectLevelButtons.Length; i++)
                {
                    ActionOnClickUI button = selectLevelButtons[i];
                    button.text.text = (i + 1).ToString();
                    // i is copied for the lambda because a for-loop variable is shared by all
                    // closures; capturing i would give every button the final value.
                    int index = i;
                    button.function = () => SelectLevel(index);
                    
                    // With progress 2, buttons 1 and 2 are open in black, button 3 is open in
                    // newLevelColor, and button 4 onward show their image.
                    if (i <= mySaveProgress)
                    {
                        button.image.enabled = false;
                        button.text.color = (i == mySaveProgress ? newLevelColor : Color.black);
                    }
                    else
                    {
                        button.image.enabled = true;
                    }
                }
                EnterLevelSelection();
            }
        }

        private void SelectLevel(int index)
        {
            if (blocked)
                return;
            // Locked indices are ignored. The index is stored so that Update2 can tell whether the
            // newest level is being played.
            if (index <= lastProgress)
            {
                blocked = true;
                selectLevelAnimator.Play("Exit");
                selectedLevel = index;
                // Building the level and hiding the panel happen in the callback; blocked stays
                // set until EnterLevelSelection clears it.
                StartCoroutine(Routines.Do(1, () =>
                {
                    mazeCreator.SelectLevel(index);
                    selectLevelParent.SetActive(false);
                }));
            }
        }

        /// <summary>
        /// Refreshes lastProgress from the save and reapplies the open and highlight state, leaving
        /// the labels and click actions from Start2 as they are.
        /// </summary>
        private void UpdateLevelSelection()
        {
            int mySaveProgress = lastProgress = ManagerUser.UserInfo.maze_completed_levels;

            for (int i = 0; i < selectLevelButtons.Length; i++)
            {
                ActionOnClickUI button = selectLevelButtons[i];
                
                if (i <= mySaveProgress)
                {
                    button.image.enabled = false;
                    button.text.color = (i == mySaveProgress ? newLevelColor : Color.black);
                }
                else
                {
                    button.image.enabled = true;
                }
            }
        }

        private void EnterLevelSelection()
        {
            selectLevelParent.SetActive(true);
            selectLevelAnimator.Play("Enter");
            StartCoroutine(Routines.Do(1, () => blocked = false));
        }

        #region GameLogic
        protected override void Restart2()
        {
            // Calls mazeCreator.Awake directly and then repeats the whole start flow, including
            // level selection.
            mazeCreator.Awake();
            Start2();
        }

        protected override void Update2()
        {
            if(won || !mazeLoaded)
                return;

            // The win check runs before input, so play stops on the frame the player reaches the
            // end cell.
            if (playerX == maze.endX && playerY == maze.endY)
            {
                Debug.Log("WIN!!!");
                ManagerSound.PlayEffect(win);
                Wallet.instance.StarsExplosion(42, player.position);
                won = true;
                // Progress rises only when the newest unlocked level is the one beaten, so
                // replaying an older level saves nothing.
                if(selectedLevel == lastProgress)
                {
                    ManagerUser.UserInfo.maze_completed_levels++;
                    ManagerUser.DataSave();
                }
                // On the first level, End waits for the narration clip's length plus 0.5;
                // otherwise it is scheduled with a delay of 1.
                if (lastProgress == 0)
                {
                    StartCoroutine(Routines.Do(ManagerSound.PlayNarration(adventureNarration).clip.length + 0.5f, () => End(true)));
                }
                else
                {
                    StartCoroutine(EvraTro.Utils.ActionRoutine(1, () => End(true)));
                }
                return;
            }

            // GetKeyDown is true only on the press frame, so holding a key moves one cell.
            moveRight = Input.GetKeyDown(KeyCode.RightArrow);
            moveLeft = Input.GetKeyDown(KeyCode.LeftArrow);
            moveUp = Input.GetKeyDown(KeyCode.UpArrow);
            moveDown = Input.GetKeyDown(KeyCode.DownArrow);

            // Move starts PlayerMove, which sets playerMoving before its first yield, so the later
            // checks in this frame fail and at most one key acts.
            if (!playerMoving && moveLeft && CanMove(Direction.LEFT))
            {
                Move(Direction.LEFT);
            }
            if (!playerMoving && moveRight && CanMove(Direction.RIGHT))
            {
                Move(Direction.RIGHT);
            }
            if (!playerMoving && moveUp && CanMove(Direction.UP))
            {
                Move(Direction.UP);
            }
            if (!playerMoving && moveDown && CanMove(Direction.DOWN))
            {
                Move(Direction.DOWN);
            }

            // While idle, the sprite is snapped to its cell every frame.
            if(!playerMoving)
            {
                player.position = new Vector3(playerX - maze.width / 2, playerY - maze.height / 2 + 0.5f, 0f);
            }
        }

        protected override void Next2()
        {

        }

        protected override void End2()
        {

        }
        #endregion

        #region Gameplay

        /// <summary>
        /// Vertical (x, y) is the wall between cells x and x+1, and horizontal (x, y) the wall
        /// below cell (x, y), so up checks row y+1. The 0 and 9 tests keep the player within cells
        /// 0 to 9.
        /// </summary>
        private bool CanMove(Direction direction)
        {
            if (won || !mazeLoaded)
                return false;
            switch (direction)
            {
                case Direction.RIGHT:
                    if (maze.GetVertical(playerX, playerY) || playerX == 9)
                    {
                        return false;
                    }
                    break;
                case Direction.LEFT:
                    // For x = 0 this asks for vertical -1, which GetVertical maps to index width,
                    // so the read stays in range before the playerX == 0 test.
                    if (maze.GetVertical(playerX - 1, playerY) || playerX == 0)
                    {
                        return false;
                    }
                    break;
                case Direction.UP:
                    if (maze.GetHorizontal(playerX, playerY + 1) || playerY == 9)
                    {
                        return false;
                    }
                    break;
                case Direction.DOWN:
                    if (maze.GetHorizontal(playerX, playerY) || playerY == 0)
                    {
                        return false;
                    }
                    break;
                default:
                    Debug.LogWarning("Unkown direction!");
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The first move removes the hand.
        /// </summary>
        private void Move(Direction direction)
        {
            if(hand != null)
            {
                Destroy(hand.gameObject);
                hand = null;
            }
            StartCoroutine(PlayerMove(direction));
        }

        /// <summary>
        /// True when the cell has at most two exits, such as a corridor or dead end, and false at a
        /// junction.
        /// </summary>
        private bool OnlyOption()
        {
            int possibilityCount = 0;
            if(CanMove(Direction.RIGHT))
                possibilityCount++;
            if(CanMove(Direction.LEFT))
                possibilityCount++;
            if(CanMove(Direction.UP))
                possibilityCount++;
            if(CanMove(Direction.DOWN))
                possibilityCount++;
            return possibilityCount <= 2;
        }

        private IEnumerator PlayerMove(Direction direction)
        {
            ManagerSound.PlayEffect(playerMovement);
            Vector3Int dir = Vector3Int.zero;
            switch (direction)
            {
                case Direction.RIGHT:
                    dir = Vector3Int.right;
                    break;
                case Direction.LEFT:
                    dir = Vector3Int.left;
                    break;
                case Direction.UP:
                    dir = Vector3Int.up;
                    break;
                case Direction.DOWN:
                    dir = Vector3Int.down;
                    break;
                default:
                    break;
            }
            playerMoving = true;
            // dir has length 1, so timer is 1 / playerSpeed; a speed of 5 gives 0.2 seconds.
            float timer = Vector3.Distance(player.position, player.position + dir) / playerSpeed;
            while(timer > 0)
            {
                player.position += Time.deltaTime * playerSpeed * dir;
                yield return null;
                timer -= Time.deltaTime;
            }
            playerX += dir.x;
            playerY += dir.y;
            // Frame steps can overshoot, so the position is reset from the grid.
            player.position = new Vector3(playerX - maze.width / 2, playerY - maze.height / 2 + 0.5f, 0f);
            playerMoving = false;

            // Slides on along corridors: with at most two exits and the same direction still open,
            // the next step starts at once; at a junction or a wall it stops.
            if(OnlyOption() && CanMove(direction))
                Move(direction);
        }

        private void DebugPlayer()
        {
            Debug.Log("Player: " + playerX + " : " + playerY);
            Debug.Log("Maze right: " + CanMove(Direction.RIGHT));
            Debug.Log("Maze left: " + CanMove(Direction.LEFT));
            Debug.Log("Maze up: " + CanMove(Direction.UP));
            Debug.Log("Maze down: " + CanMove(Direction.DOWN));
        }
        #endregion
        #region Swiping
        /// <summary>
        /// Polls touches every frame. A touch that began records its start; on a later frame of
        /// that touch, within maxSwipeTime and at least minSwipeDist away, one move fires, and
        /// couldBeSwipe blocks more until a new touch begins.
        /// </summary>
        private IEnumerator CheckSwipes()
        {
            var couldBeSwipe = false;
            var startPos = new Vector2();
            var swipeStartTime = 0f;

            while (true)
            {
                foreach (var touch in Input.touches)
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            couldBeSwipe = true;
                            startPos = touch.position;
                            swipeStartTime = Time.time;
                            break;
                    }

                    var swipeTime = Time.time - swipeStartTime;
                    var swipeDist = (touch.position - startPos).magnitude;

                    if (couldBeSwipe && (swipeTime <= maxSwipeTime) && (swipeDist >= minSwipeDist))
                    {
                        couldBeSwipe = false;

                        var swipeDirection = touch.position - startPos;

                        // The dominant axis decides: a delta of (120, -40) moves right, and equal
                        // magnitudes count as vertical.
                        if (Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y))
                        {
                            if (swipeDirection.x > 0)
                            {
                                if (!playerMoving && CanMove(Direction.RIGHT))
                                    Move(Direction.RIGHT);
                            }
                            else
                            {
                                if (!playerMoving && CanMove(Direction.LEFT))
                                    Move(Direction.LEFT);
                            }
                        }
                        else
                        {
                            if (swipeDirection.y > 0)
                            {
                                if (!playerMoving && CanMove(Direction.UP))
                                    Move(Direction.UP);
                            }
                            else
                            {
                                if (!playerMoving && CanMove(Direction.DOWN))
                                    Move(Direction.DOWN);
                            }
                        }
                    }
                }
                yield return null;
            }
        }
        #endregion
    }
}

/*
 * Runs the helicopter minigame. Start2 reads the Helicopter score to choose adventure mode (no
 * lives, fixed ending) or lives mode. It freezes the helicopter, then uses countdown timers to
 * load the first area and call Start3, which hands over physics and input. Each frame Update2
 * advances distance, accelerates, tilts the helicopter and scrolls levelTrans. Props report hits
 * through Area into Hit: Loading props chain in new areas from a ring buffer, and other props cost
 * speed and lives; in adventure mode the final area turns the next Loading hit into the win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvraTro;

namespace Helicopter
{
    public class Controller : Level
    {
        public Hand hand;
        
        [Header("Normal gameplay")]
        public int lifes;
        public Text lifesText, distanceText;
        public GameObject lifePanel;

        public Transform levelTrans;
        public Transform levelAreasParent;
        /// <summary>
        /// The last entry is kept for the adventure ending, and LoadArea's random pick never
        /// reaches it.
        /// </summary>
        public GameObject[] levelAreas;

        public float countdownTimer = 3f;
        public float levelUpTime = 15f;

        [Header("Level movement")]
        public float totalDistance = 1000f;
        public float levelMinSpeed = 1f;
        public float levelMaxSpeed = 4f;
        public float levelAccelerationWait = 4f;
        // Speed gained per second while accelerating.
        public float levelAcceleration = 6f;
        public float levelHitDeceleration = 1f;

        /// <summary>
        /// Number of areas alive at once; once the buffer is full, loading one more destroys the
        /// oldest.
        /// </summary>
        public int levelAreasBufferSize = 3;


        [Header("Helicopter")]
        public GameObject bubblesParticle;
        public Transform heliTrans;
        public GameObject touchDetection;
        public float heliScreenOffset = 0.5f;

        [Space]
        public float heliGravityScale = 3f;
        public float heliImpulseForce = 2f, heliNormalForce = 2f, heliTiltMax = 30f;

        [Space]
        public float heliInvencibility = 3f;

        [Header("Canvas")]
        public RectTransform nailAnchor;
        public RectTransform nailRect;
        public Slider progressSlider;

        public Animator canvasAnimator;

        [Header("Debug")]
        public bool heliInvencible = false;
        public bool movementEnabled = false, accelerateEnabled = false;
        public bool finished;
        public float speed, distance;

        private Rigidbody2D heliRB;
        private Collider2D heliCollider;
        /// <summary>
        /// True when there is no score or its counter is 0: lives are not counted, and the run ends
        /// at the final area instead of at zero lives.
        /// </summary>
        public bool adventure = false;
        /// <summary>
        /// World x where the next area should begin, so that areas sit end to end.
        /// </summary>
        private float nextAreaPos;
        private float offScreenRight;
        /// <summary>
        /// Set once the ending glide starts. It blocks presses and renewed acceleration, keeps
        /// invincibility on, and makes the next LoadLastArea call end the level.
        /// </summary>
        public bool lastWall;
        /// <summary>
        /// Index of the previous random pick, so the same area never comes twice in a row; -1
        /// allows any first pick.
        /// </summary>
        private int lastArea;
        private int levelAreasBufferIndex;
        private GameObject[] levelAreasBuffer;

        private void Awake()
        {
            heliRB = heliTrans.GetComponent<Rigidbody2D>();
            heliCollider = heliTrans.GetComponent<Collider2D>();
            // Every Area forwards its hits through this static reference, so it must be set before
            // any prop is touched.
            Area.controller = this;
        }

        #region Game start

        protected override void Start2()
        {
            Score helicopterScore = ManagerUser.GetScoreLevel("Helicopter");

            if (helicopterScore == null || helicopterScore.counter == 0)
            {
                adventure = true;
                Destroy(lifePanel);
            }
            else
            {
                adventure = false;
                distanceText.text = "0";
                lifesText.text = lifes.ToString();
            }

            //Disables helicopter stuff
            heliRB.gravityScale = 0;
            heliCollider.enabled = false;
            hand.gameObject.SetActive(false);

            // Invincibility and the disabled movement hold through the countdown, so nothing
            // collides or scrolls until Start3 runs.
            heliInvencible = true;

            gameTimeMode = false;
            movementEnabled = false;
            gameFinished = true;
            pressed = false;
            lastArea = -1;
            levelAreasBufferIndex = 0;
            levelAreasBuffer = new GameObject[levelAreasBufferSize];

            touchDetection.SetActive(false);
            bubblesParticle.SetActive(false);

            StartPositions();

            // The first area spawns halfway through the countdown and play starts when it ends;
            // with the default of 3 that is 1.5 and 3 seconds.
            StartCoroutine(Utils.ActionRoutine(countdownTimer * 0.5f, () =>
            {
                LoadArea();
            }));
            StartCoroutine(Utils.ActionRoutine(countdownTimer, () =>
            {
                canvasAnimator.Play("In");
                Start3();
            }));
        }

        private void Start3()
        {
            heliRB.gravityScale = heliGravityScale;
            heliCollider.enabled = true;
            distance = 0;
            lastWall = false;
            heliInvencible = false;
            gameFinished = false;
            movementEnabled = true;
            finished = false;

            //Enables helicopter stuff
            touchDetection.SetActive(true);
            bubblesParticle.SetActive(true);
            accelerateEnabled = false;
            hand.gameObject.SetActive(true);
            // hand.Click gets the screen centre; the hand stays until the first press, when
            // StartUp destroys it.
            hand.Click(new Vector3(0.5f * Screen.width, 0.5f * Screen.height));

            accelerateEnabled = true;
        }

        private void StartPositions()
        {
            float min = Camera.main.ViewportToWorldPoint(Vector3.zero).x;
            float max = Camera.main.ViewportToWorldPoint(Vector3.right).x;
            // The helicopter sits heliScreenOffset in from the left edge. With edges at -5 and 5
            // and an offset of 0.5, it sits at -4.5 and offScreenRight is 10.
            heliTrans.localPosition = new Vector3(min + heliScreenOffset, heliTrans.localPosition.y);

            offScreenRight = max - min;
        }

        #endregion

        #region GameLogic
        protected override void Update2()
        {
            if (!movementEnabled)
                return;

            // Distance grows by speed per second, as the level moves; at speed 4, a totalDistance
            // of 1000 takes 250 seconds.
            distance += speed * Time.deltaTime;
            if (!adventure)
                distanceText.text = ((int)distance).ToString();

            // This only flags the distance target and ends nothing by itself; LoadArea and
            // HitTerrain read it.
            finished = distance >= totalDistance;
            progressSlider.value = distance / totalDistance;

            // Speed climbs by levelAcceleration per second up to levelMaxSpeed; with the defaults,
            // going from 1 to 4 takes half a second.
            if (accelerateEnabled)
                speed = Mathf.Min(speed + levelAcceleration * Time.deltaTime, levelMaxSpeed);

            // A vertical speed from -5 to 5 maps to a tilt from -heliTiltMax/2 to heliTiltMax,
            // clamped beyond that range. With 30, falling at 5 gives -15 degrees, hovering gives
            // 7.5 and rising at 5 gives 30.
            float tilt = Mathf.Lerp(-heliTiltMax / 2, heliTiltMax, (5 + heliRB.velocity.y) / 10);
            heliTrans.rotation = Quaternion.Euler(0, 0, tilt);
            levelTrans.position += speed * Time.deltaTime * Vector3.right;

            //nail anchor
            float per = 1 - ((speed - levelMinSpeed) / (levelMaxSpeed - levelMinSpeed));
            // per is 1 at levelMinSpeed and 0 at levelMaxSpeed, so the needle targets 120 degrees
            // when slow and 0 when fast; speed 2.5 with the defaults gives 60 degrees. Lerping by
            // deltaTime eases it there.
            nailRect.localRotation = Quaternion.Lerp(nailRect.localRotation, Quaternion.Euler(0, 0, per*120), Time.deltaTime);
        }
        #endregion

        #region Level loading

        /// <summary>
        /// Spawns the next area, either a random one or, in adventure mode once finished, the
        /// reserved last one. Its buffer slot held the area from levelAreasBufferSize loads ago,
        /// which is destroyed first.
        /// </summary>
        public void LoadArea()
        {
            int index;

            // In lives mode finished has no effect here, so areas keep coming until the lives run
            // out.
            if (finished && adventure)
            {
                //Last area
                index = levelAreas.Length - 1;
                LoadLastArea();
            }
            else
            {
                do
                {
                    // Integer Random.Range excludes the upper bound, so this draws from 0 to
                    // Length - 2 and repeats the draw until the result differs from lastArea.
                    index = UnityEngine.Random.Range(0, levelAreas.Length - 1);
                }
                while (index == lastArea);
            }

            //Destroys penult area
            if (levelAreasBuffer[levelAreasBufferIndex] != null)
                Destroy(levelAreasBuffer[levelAreasBufferIndex]);

            //Instantiate new area
            lastArea = index;
            GameObject area = Instantiate(levelAreas[index], levelAreasParent);
            float width = area.GetComponent<Area>().width;
            float offScreenRightPos = heliTrans.position.x + offScreenRight;

            //Move new area
            if (nextAreaPos < offScreenRightPos)
            {
                // If the end of the chain is already left of the screen's right edge, the area
                // starts at that edge, just off screen; otherwise it is butted onto the previous
                // area.
                area.transform.position = new Vector3(offScreenRightPos, 0);
                nextAreaPos = offScreenRightPos + width;
            }
            else
            {
                area.transform.position = new Vector3(nextAreaPos, 0);
                nextAreaPos += width;
            }

            levelAreasBuffer[levelAreasBufferIndex] = area;
            // Pre-increment then modulo wraps the slot: with a size of 3, index 2 becomes 0.
            levelAreasBufferIndex = ++levelAreasBufferIndex % levelAreasBufferSize;
        }

        /// <summary>
        /// The first call starts the ending glide: the canvas plays Out, and the helicopter is
        /// frozen at top speed, without gravity and invincible. A later call, made when the next
        /// Loading prop is hit, ends the level as a win.
        /// </summary>
        public void LoadLastArea()
        {
            print("LoadLastArea");
            if (lastWall)
            {
                HitLastWall();
                return;
            }
            lastWall = true;
            canvasAnimator.Play("Out");
            accelerateEnabled = false;
            heliInvencible = true;
            heliRB.velocity = Vector2.zero;
            heliRB.gravityScale = 0;
            speed = levelMaxSpeed;
            StartCoroutine(FinishRoutine());
        }


        private void HitLastWall()
        {
            movementEnabled = false;
            End(true);
        }

        /// <summary>
        /// Over 2 seconds this eases the helicopter upright and to local y 0, since calc = time / 2
        /// reaches 1. Lerp clamps, so the last frame lands on the target.
        /// </summary>
        private IEnumerator FinishRoutine()
        {
            Quaternion rotStart = heliTrans.localRotation;
            Vector3 posStart = heliTrans.localPosition;
            Vector3 posEnd = posStart; posEnd.y = 0;

            float time = 0;
            while (time < 2)
            {
                yield return null;
                time += Time.deltaTime;
                float calc = time * 0.5f;
                heliTrans.localRotation = Quaternion.Lerp(rotStart, Quaternion.identity, calc);
                heliTrans.localPosition = Vector3.Lerp(posStart, posEnd, calc);
            }
        }
        #endregion


        #region Gameplay mechanics

        /// <summary>
        /// Ignored while invincible. Otherwise it vibrates, spends a life in lives mode and drops
        /// speed by levelHitDeceleration, but never below levelMinSpeed; with the defaults, 4
        /// becomes 3.
        /// </summary>
        public void HitTerrain(Prop p, Vector3 pos)
        {
            if (heliInvencible) return;
            Handheld.Vibrate();

            if(!adventure)
            {
                lifes--;
                lifesText.text = lifes.ToString();
                // End is passed whether totalDistance was reached.
                if (lifes == 0)
                    End(finished);
            }
            
            speed = Mathf.Max(speed - levelHitDeceleration, levelMinSpeed);
            accelerateEnabled = false;
            // Acceleration resumes after levelAccelerationWait seconds; invincibility ends after
            // heliInvencibility seconds.
            // Neither resumes once the final area's glide has begun.
            StartCoroutine(Utils.ActionRoutine(levelAccelerationWait, () =>
            {
                accelerateEnabled = !lastWall;
            }));
            heliInvencible = true;
            StartCoroutine(Utils.ActionRoutine(heliInvencibility, () =>
            {
                heliInvencible = lastWall;
            }));
        }

        public void HitEnemy(Prop p, Vector3 pos)
        {
            HitTerrain(p, pos);
        }
        /// <summary>
        /// Coins get no controller response; their sound, particle and removal come from Prop.Hit.
        /// </summary>
        public void HitCoin(Prop p, Vector3 pos)
        {
        }

        /// <summary>
        /// Entry point for every prop trigger, reached through Area.Hit. Terrain and any unlisted
        /// type fall through to HitTerrain. p.Hit runs after every case, so the prop's effects play
        /// even when invincibility ignored the hit.
        /// </summary>
        public void Hit(Prop p, Vector3 pos)
        {
            switch (p.type)
            {
                case Prop.Type.Loading:
                    LoadArea();
                    break;
                case Prop.Type.Coin:
                    HitCoin(p, pos);
                    break;
                case Prop.Type.Enemy:
                    HitEnemy(p, pos);
                    break;
                default:
                    HitTerrain(p, pos);
                    break;
            }
            p.Hit();
        }

        /// <summary>
        /// Set while a press is held, so repeated StartUp calls during one press start only one
        /// climb.
        /// </summary>
        bool pressed = false;
        public void StartUp()
        {
            // Presses are ignored once the ending glide starts, and the first press also removes
            // the hand.
            if (!lastWall && !pressed)
            {
                pressed = true;
                if(hand != null)
                {
                    Destroy(hand.gameObject);
                    hand = null;
                }
                // The running coroutine is kept in routineUp so that EndUp can stop it.
                StartCoroutine(routineUp = RoutineUp());
            }
        }

        /// <summary>
        /// Does nothing before the first press, while routineUp is still null.
        /// </summary>
        public void EndUp()
        {
            if(routineUp != null)
            {
                pressed = false;
                StopCoroutine(routineUp);
            }
        }

        /// <summary>
        /// Sets an upward velocity of heliImpulseForce, then adds heliNormalForce upward each frame
        /// until EndUp stops it.
        /// </summary>
        private IEnumerator RoutineUp()
        {
            heliRB.velocity = new Vector2(0, heliImpulseForce);
            while (true)
            {
                heliRB.AddForce(heliNormalForce * Vector2.up * Time.deltaTime);
                yield return null;
            }
        }

        IEnumerator routineUp;

        protected override void Restart2()
        {
            ManagerScenes.ReloadScene();
        }
        #endregion
    }
}

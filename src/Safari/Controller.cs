/*
 * Runs a photo game: animals walk across the screen, the player drags a camera frame over them and
 * taps to take a photo, and only a photo of the wanted animal counts. Awake sets world-space
 * limits from the camera. Start2 shuffles the animals and reward images and starts two coroutines,
 * one spawning Target objects and one moving the frame with the pointer's drag. Targets report
 * hovering through OverTarget and ExitTarget, and a tap while hovering runs Flash and CheckAnswer.
 * Each correct photo fills the next reward image and advances the wanted animal, and filling the
 * last image ends the game after one second.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System;
using Animation = UnityEngine.Animation;
using UnityEngine.UI;
using Spine.Unity;
using Safari;
using EvraTro;

namespace Safari {

    /// <summary>
    /// Pairs an animal's preview sprite with its Spine skeleton data, so the same index selects
    /// both.
    /// </summary>
    [Serializable]
    public class SafariAnimal
    {
        public Sprite sprite;
        public SkeletonDataAsset spine;
    }

    public class Controller : Level {
        [Header("Values")]
        public float photoTime;
        public float flashTime;
        public float objectiveMinSize;
        public float objectiveMaxSize;
        public float flashAlpha;
        public int targetsToWin;
        public float correctAnswerChance;
        public float targetSpeed;
        public float minSpawnTime;
        public float maxSpawnTime;
        public float minScale;
        public float maxScale;

        [Header("Animals")]
        public SafariAnimal[] animals;

        [Header("References")]
        public Transform objectiveTransform;
        public SpriteRenderer flash;
        public Image[] completedTargetImages;
        public GameObject TargetPrefab;
        public Image targetShower;

        [Header("Sounds")]
        public AudioClip cameraSound;

        private float zoomT;

        Camera cam;

        bool isOverTarget;
        Target overTarget;

        int answerId;
        int completedTargets;

        float maxX;
        float maxY;

        Vector3 prevMousePos;
        Vector3 mousePos;

        bool ended;

        IEnumerator spawnerRoutine;
        IEnumerator handleObjectiveRoutine;


        void Awake()
        {
            // Targets read their settings and report hovering through this static reference, so it
            // must be set before any target's Start runs.
            Target.controller = this;
            cam = Camera.main;
            // World size of the orthographic view. Example: orthographicSize 5 on a 16:9 screen
            // gives height 10 and width about 17.8, so maxX is about 10.9 and maxY is 3.
            float height = cam.orthographicSize * 2;
            float width = height * Screen.width / Screen.height;

            print("Width: " + width + " , Height: " + height);

            // maxX lies 2 units past the screen edge, so targets start and end off screen; maxY
            // stays 2 units inside the top and bottom.
            maxX = width / 2f + 2f;
            maxY = height / 2f - 2f;
        }

        protected override void Start2()
        {
            ended = false;
            // Shuffling animals changes which animal each answerId points to, and shuffling the
            // images changes which reward slot fills first.
            Utils.ShuffleArray(completedTargetImages);
            Utils.ShuffleArray(animals);

            completedTargets = 0;

            foreach (Image i in completedTargetImages)
                i.gameObject.SetActive(false);
            // Advances answerId by one from its current value and shows that animal.
            ChooseNewAnswer();

            spawnerRoutine = Spawner();
            handleObjectiveRoutine = HandleObjective();

            StartCoroutine(spawnerRoutine);            
            StartCoroutine(handleObjectiveRoutine);
        }

        protected override void Restart2()
        {
            Start2();
        }

        protected override void Next2()
        {
            // Moves to the next wanted animal, wrapping to 0 after the last.
            answerId = (answerId + 1) % animals.Length;
        }

        protected override void Update2()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Both positions are set to the press point, so the frame doesn't move by a stale
                // delta on this frame.
                mousePos = prevMousePos = cam.ScreenToWorldPoint(Input.mousePosition);

                Vector3 pos = mousePos;
                pos.z = objectiveTransform.position.z;

                // A press moves the frame straight to the pointer; holding the button then drags
                // it by the pointer's motion in HandleObjective.
                objectiveTransform.position = pos;

                // A photo is taken only on the press frame, and only while the pointer is over a
                // target.
                if (isOverTarget && !ended)
                {
                    StartCoroutine(Flash());
                    CheckAnswer();
                    ManagerSound.PlayEffect(cameraSound);
                }
            }

            if (Input.GetMouseButton(0))
            {
                prevMousePos = mousePos;
                mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            }
        }


        protected override void End2()
        {
            print("!!! ENDEAOSDFASNFLKASDN !!!");
            StopCoroutine(spawnerRoutine);
            StopCoroutine(handleObjectiveRoutine);
        }

        public void SpawnTarget()
        {
            // Each target enters at the left limit at a random height in the upper half and heads
            // for the mirrored point (maxX, -y), along a line through the centre.
            float x = -maxX;
            float y = UnityEngine.Random.Range(0, maxY);

            float fx = -x;
            float fy = -y;

            print("X: FROM " + x + " TO " + fx);

            

            GameObject target = Instantiate(TargetPrefab);
            target.transform.position = new Vector3(x, y, 0);
            Target targetScript = target.GetComponent<Target>();
            
            targetScript.direction = new Vector3(fx - x, fy - y, 0).normalized;

            int animalId = 0;
            // When Random.value is at most correctAnswerChance the wanted animal is forced;
            // otherwise any animal, the wanted one included, can appear, so the wanted share is at
            // least the chance.
            if (UnityEngine.Random.value <= correctAnswerChance)
            {
                print("Good");
                animalId = answerId;
            }
            else
            {
                print("Bad");
                animalId = UnityEngine.Random.Range(0, animals.Length);
            }

            Debug.Log("Correct id: " + answerId);
            Debug.Log("Choosen id: " + animalId);

            targetScript.id = animalId;
            target.GetComponent<SkeletonAnimation>().skeletonDataAsset = animals[animalId].spine;
        }

        /// <summary>
        /// answerId cycles through the shuffled animals and returns to 0 after the last.
        /// </summary>
        void ChooseNewAnswer()
        {
            answerId++;
            if(answerId == animals.Length)
            {
                answerId = 0;
            }

            targetShower.sprite = animals[answerId].sprite;
        }

        public void OverTarget(Target target)
        {
            Debug.Log("Over target: " + target.gameObject.name);
            isOverTarget = true;
            overTarget = target;
        }

        public void ExitTarget()
        {
            Debug.Log("Exit target");
            isOverTarget = false;
            overTarget = null;
        }

        void CheckAnswer()
        {
            if (ended)
                return;

            Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");

            //Si le ha acertado
            if(overTarget.id == answerId)
            {
                Debug.Log("Correct answer!");
                Answer(true);
                Wallet.instance.StarsExplosion(42, objectiveTransform.position);
                // completedTargets indexes the next hidden reward image, which is shown with the
                // sprite of the animal just photographed.
                completedTargetImages[completedTargets].gameObject.SetActive(true);
                completedTargetImages[completedTargets].transform.GetChild(0).GetComponent<Image>().sprite = animals[answerId].sprite;
                completedTargets ++;

                // Winning takes as many correct photos as there are reward images. ended is set
                // now, so further taps during the one-second delay do nothing.
                if (completedTargets == completedTargetImages.Length)
                {
                    StartCoroutine(
                        Utils.ActionRoutine(1f, delegate ()
                        {
                            End(true);
                        }));
                    ended = true;
                }
                else
                {
                    ChooseNewAnswer();
                }
            } else
            {
                Answer(false);
                Debug.Log("Wrong answer :(");
            }
        }
        /// <summary>
        /// Spawns one target at once, then one after each random wait between minSpawnTime and
        /// maxSpawnTime, until End2 stops the routine.
        /// </summary>
        IEnumerator Spawner()
        {
            float spawnTime = minSpawnTime;
            while (true)
            {
                SpawnTarget();

                spawnTime = UnityEngine.Random.Range(minSpawnTime, maxSpawnTime);
                print("SPAWN TIME: " + spawnTime);
                yield return new WaitForSeconds(spawnTime);
            }
        }

        /// <summary>
        /// On each frame while the button is held, the frame moves by the pointer's world-space
        /// delta from Update2 and is clamped to ±maxX and ±maxY.
        /// </summary>
        IEnumerator HandleObjective()
        {
            while (true)
            {
                if (Input.GetMouseButton(0))
                {
                    //Diferencia de movimientos
                    Vector3 diff = mousePos - prevMousePos;
                    diff.z = 0;

                    //Movemos el objetivo teniéndolo en cuenta
                    objectiveTransform.position += diff;

                    Vector3 pos = objectiveTransform.position;
                    pos.x = Mathf.Clamp(pos.x, -maxX, maxX);
                    pos.y = Mathf.Clamp(pos.y, -maxY, maxY);

                    objectiveTransform.position = pos;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Fades the flash's alpha from 0 up to flashAlpha over flashTime and back down over
        /// flashTime. It then sets alpha to exactly 0, since the loop's last step stops short of
        /// it.
        /// </summary>
        IEnumerator Flash()
        {
            zoomT = 0;
            Color c = flash.color;
            float t = 0;
            int times = 0;
            while (t < flashTime)
            {
                times++;
                c.a = Mathf.Lerp(0, flashAlpha, t / flashTime);
                flash.color = c;

                t += Time.deltaTime;
                yield return null;
            }

            print("Flash in: " + times + " times");
            times = 0;
            t = 0;
            while (t < flashTime)
            {
                times++;
                c.a = Mathf.Lerp(0, flashAlpha, 1 - (t / flashTime));
                flash.color = c;

                t += Time.deltaTime;
                yield return null;
            }

            print("Flash out: " + times + " times");

            c.a = 0;
            flash.color = c;

            print("End flash");
        }
    }

}

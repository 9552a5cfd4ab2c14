/*
 * Runs the area-painting game. It queues the drawing prefabs, instantiates one at a time under
 * itemParent, sets up the colour buttons for each, and advances when a drawing reports that all
 * its areas are painted. Awake publishes this controller as Draw.controller so drawings and areas
 * can call back: Draw.Start calls SetColors, and Draw.AreaPainted calls AreaPainted and then Next.
 * After iterations drawings, or when the queue runs out, it plays the out animation and ends the
 * level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvraTro;
using UnityEngine;
using UnityEngine.UI;

namespace Areas
{
    public class Controller : Level
    {
        /// <summary>
        /// Maps a colour index to a position in alphabet. It is reshuffled for each drawing, so the
        /// letters change between drawings.
        /// </summary>
        public int[] alphabetIndexer;

        public AudioClip areaSound;
        public AudioClip selectColorSound;

        public bool debug;

        public GameObject[] items;
        public List<GameObject> leftItems;

        [Header("References")] public Hand hand;
        public GameObject[] colorsButtons;
        public Text[] textButtons;
        public Image[] colorsAreas;
        public GameObject[] colorsSelection;

        [Space] public Animator areaAnimator;
        public Transform itemParent;

        [Space] public Draw currentDraw;

        public bool currentDrawNumbers;

        [Header("Areas setup")] public bool useAlphabet = true;
        public string alphabet = "QWERTYUIOPASDFGHJKLZXCVBNM";
        public float durationAnimation = 1f;
        public string outAnimation = "out";
        public string inAnimation = "in";
        [Range(0, 1)] public float whiteColorTextThreshold = 0.3f;

        private void Awake()
        {
            Draw.controller = this;
        }

        protected override void Start2()
        {
            leftItems = new List<GameObject>();

            if (useAlphabet) alphabetIndexer = Utils.IndexedArray(alphabet.Length);
            if (debug)
            {
                // In debug mode every item is played once, in inspector order. Otherwise
                // iterations keeps its inspector value and the order is shuffled.
                iterations = items.Length;
                foreach (var item in items) leftItems.Add(item);
            }
            else
            {
                var indexes = Utils.ShuffledIndexArray(items.Length);
                foreach (var index in indexes) leftItems.Add(items[index]);
            }

            // Null means no drawing has finished yet, so the first one loads without stars, sound
            // or a good answer.
            Next(null);

            hand.gameObject.SetActive(false);

            // After the in animation, the hand demonstrates a move from the first colour button to
            // the first area with colour 0, unless an area painted before then removed it.
            StartCoroutine(Utils.ActionRoutine(durationAnimation, () =>
            {
                if (hand == null) return;
                hand.gameObject.SetActive(true);
                hand.ClickTravelClick(colorsButtons[0].transform.position, currentDraw.GetFirstAreaPos());
            }));
        }

        protected override void Restart2()
        {
            var indexes = Utils.ShuffledIndexArray(items.Length);

            leftItems.Clear();

            foreach (var index in indexes) leftItems.Add(items[index]);

            currentLevel = 0;

            Next(null);
        }

        public void Next(GameObject draw)
        {
            if (draw != null)
            {
                Wallet.instance.StarsExplosion(42);
                ManagerSound.PlayEffect(currentDraw.sound);
            }

            // currentLevel counts drawings started. E.g. with iterations 5, the call made while
            // currentLevel is 4 loads the fifth drawing, and the next call ends the level.
            if (currentLevel < iterations && leftItems.Count > 0)
            {
                if (draw == null) In();
                else
                {
                    // A finished drawing counts as a good answer. The next drawing loads only
                    // after the old one has animated out and been destroyed.
                    Answer(true);
                    StartCoroutine(OutRoutine(draw, In));
                }

                currentLevel++;
            }
            else
            {
                StartCoroutine(OutRoutine(draw, EndParser));
            }
        }

        /// <summary>
        /// End takes an optional parameter, so this wrapper gives OutRoutine a parameterless
        /// Action.
        /// </summary>
        private void EndParser()
        {
            End();
        }

        private IEnumerator OutRoutine(GameObject draw, Action endCallback)
        {
            // The two-second wait leaves time for the stars and sound before the out animation
            // starts.
            yield return new WaitForSeconds(2);
            areaAnimator.Play(outAnimation);
            yield return new WaitForSeconds(durationAnimation);

            Destroy(draw);

            endCallback();
        }

        private void In()
        {
            // Takes the head of the queue; Next has already checked that leftItems is not empty.
            LoadDraw(leftItems[0]);
            leftItems.RemoveAt(0);

            areaAnimator.Play(inAnimation);
        }

        private void LoadDraw(GameObject drawing)
        {
            // The new Draw's Awake sets Draw.instance, and its Start then calls SetColors.
            currentDraw = Instantiate(drawing, itemParent).GetComponent<Draw>();

            // Reshuffled before the drawing's Areas run Start, so the areas and the buttons read
            // the same mapping.
            if (useAlphabet) Utils.ShuffleArray(alphabetIndexer);

            areaAnimator.Play(inAnimation);
        }

        public void AreaPainted()
        {
            ManagerSound.PlayEffect(areaSound);

            // The hint hand is removed on the first painted area and stays gone for later
            // drawings.
            if (hand != null) Destroy(hand.gameObject);
        }

        public void SetColors(Color[] colors)
        {
            foreach (var go in colorsSelection) go.SetActive(false);

            // Deselects, so no area can be painted until the player picks a colour.
            Draw.instance.selectedColor = -1;

            currentDrawNumbers = UnityEngine.Random.value < 0.5f;
            currentDrawNumbers = false; 
            

            //ACTIVE
            var i = 0;
            // Requires colorsAreas, textButtons and colorsButtons to hold at least colors.Length
            // entries.
            for (; i < colors.Length; i++)
            {
                var color = colors[i];

                colorsAreas[i].color = color;

                // Average of the channels. E.g. pure blue (0,0,1) gives 0.33, above the default
                // 0.3 threshold, so its label is black.
                var brightness = (color.r + color.g + color.b) * 0.33f;

                textButtons[i].color = brightness < whiteColorTextThreshold ? Color.white : Color.black;

                if (useAlphabet)
                {
                    if (currentDrawNumbers) { textButtons[i].text = (i + 1).ToString(); }
                    else
                    {
                        // Uses the same alphabetIndexer as Area, so button i and areas with
                        // colorId i show the same letter.
                        textButtons[i].text = alphabet[alphabetIndexer[i]].ToString();
                    }
                }

                colorsButtons[i].SetActive(true);
            }

            //INACTIVE
            for (; i < colorsButtons.Length; i++) colorsButtons[i].SetActive(false);
        }
        
        public void SelectColor(int i)
        {
            // Out-of-range indexes and reselecting the current colour do nothing, so the sound
            // plays only on a real change.
            if (i < 0 || i >= Draw.instance.colors.Length) return;
            if (Draw.instance.selectedColor == i) return;

            ManagerSound.PlayEffect(selectColorSound);
            
            // -1 means nothing is selected yet, so there is no highlight to turn off.
            if (Draw.instance.selectedColor != -1) colorsSelection[Draw.instance.selectedColor].SetActive(false);

            Draw.instance.selectedColor = i;

            colorsSelection[i].SetActive(true);
        }
    }
}

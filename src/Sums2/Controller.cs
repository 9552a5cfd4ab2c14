/*
 * Runs an addition quiz. Each round shows x+y, gives the sum to one randomly chosen answer button
 * and other digits to the rest. A correct tap removes that button and starts the next round, until
 * no buttons remain and the level ends. Awake links the buttons to this controller and copies them
 * into a list that shrinks by one per correct answer. Start2 plays the eel's intro, fades the
 * buttons in and asks the first sum a second later. Answer takes a button id, and only 0, the id
 * NewSum gives the button holding the sum, counts as right.
 */
using EvraTro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;

namespace Sums2
{
    public class Controller : Level
    {

        [Header("References")]
        public Hand hand;
        public Camera cam;
        public AnswerButton[] answerButtons;
        public TextMeshProUGUI operationText;
        public SkeletonAnimation eel;

        [Header("Values")]
        public int minResult = 1;
        public int maxResult = 9;

        /// <summary>
        /// Pool of wrong-answer digits, reshuffled each round. Index 0 is never handed out, and the
        /// entry at index Count replaces a digit that equals the sum.
        /// </summary>
        int[] numbers = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        /// <summary>
        /// Working copy of answerButtons that shrinks by one per correct answer, so NewSum only
        /// fills buttons still in play.
        /// </summary>
        List<AnswerButton> answerButtonsList = new List<AnswerButton>();


        private void Awake()
        {
            AnswerButton.controller = this;

            for (int i = 0; i < answerButtons.Length; i++)
            {
                answerButtonsList.Add(answerButtons[i]);
            }
        }



        protected override void Start2()
        {
            // The three animations are queued on track 0, so the eel spawns, spits and then idles
            // in a loop.
            eel.AnimationState.SetAnimation(0, "spawn", false);
            eel.AnimationState.AddAnimation(0, "escupir", false, 0);
            eel.AnimationState.AddAnimation(0, "idle", true, 0);


            foreach (AnswerButton ab in answerButtonsList)
            {
                // Random per-button delays make the buttons appear one after another, not all at
                // once.
                StartCoroutine(Utils.ActionRoutine(Random.Range(2.2f, 2.6f), () => { ab.anim.Play("Moco_in"); }));
            }

            StartCoroutine(Utils.ActionRoutine(1, () =>
            {
                NewSum();
            }));
        }


        protected override void Restart2()
        {
            ManagerScenes.LoadScene("Sums2");
        }

        protected override void End2()
        {

        }

        void NewSum()
        {
            // op.z is used as the sum of op.x and op.y, and it is the value the id-0 button shows.
            var op = Operations.Addition(minResult, maxResult);

            operationText.text = op.x + "+" + op.y;
            Debug.Log(op.x + " + " + op.y + " = " + op.z);
            Utils.ShuffleArray(numbers);
            // After the shuffle, the list's first entry is a random button, and it gets the
            // correct value.
            Utils.Shuffle(answerButtonsList);

            answerButtonsList[0].id = 0;
            answerButtonsList[0].SetValue(op.z);

            for (int i = 1; i < answerButtonsList.Count; i++)
            {
                answerButtonsList[i].id = i;
                // A digit equal to the sum is swapped for numbers[Count]. For example, with a sum
                // of 5, three buttons and numbers[2]==5, button 2 shows numbers[3] instead.
                answerButtonsList[i].SetValue(numbers[i] == op.z ? numbers[answerButtonsList.Count] : numbers[i]);
            }
        }
        public void Answer(int answer)
        {
            if (answer == 0)
            {
                Debug.Log("Correct answer!");
                ManagerSound.PlayEffect(Main.Instance.goodAnswer);

                for (int i = 0; i < answerButtonsList.Count; i++)
                {
                    if (answerButtonsList[i].id == 0)
                    {
                        answerButtonsList[i].anim.Play("Moco_out");
                        Wallet.instance.StarsExplosion(42, answerButtonsList[i].transform.position);
                        // Destroyed a second later so Moco_out can play. The list entry goes at
                        // once, so NewSum skips it, and its id goes too, so a tap meanwhile is wrong.
                        Destroy(answerButtonsList[i].gameObject, 1);
                        answerButtonsList[i].id = -1;
                        answerButtonsList.RemoveAt(i);
                        break;
                    }
                }
                // Every correct answer removes one button, so with four buttons the eel leaves
                // after the fourth correct sum.
                if (answerButtonsList.Count <= 0)
                {

                    eel.AnimationState.SetAnimation(0, "run away" , false);
                    eel.AnimationState.AddAnimation(0, "swim", true, 0);

                    StartCoroutine(Utils.ActionRoutine(1, () =>
                    {
                        // One second after "run away" starts, the eel moves left at 10 units per
                        // second for 2 s, and End(true) fires at the end of that same 2 s.
                        StartCoroutine(Utils.ActionLoopRoutine(2, (float t) => { eel.transform.position += Time.deltaTime * 10 * Vector3.left; }));

                        //end
                        StartCoroutine(Utils.ActionRoutine(2, () => { End(true); }));
                    }));

                }
                else
                {
                    NewSum();
                }

            }
            else
            {
                Debug.Log("Bad answer :(");
            }
        }


    }
}

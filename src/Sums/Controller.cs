/*
 * Runs a sums game: a long whale rope is split into one section per answer rope, each section is
 * labelled with an addition, and the player drags each answer rope, labelled with a result, onto
 * the section whose sum it matches. GenerateSums picks the operations and lays out the ropes and
 * labels, keeping in starts and startsIndex where each section begins. On release, Dragable calls
 * StopDrag, which finds the section under the pointer and accepts the rope if its value matches.
 * CheckEnd counts accepted ropes and moves to the next round once all are placed.
 */
using EvraTro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Spine;

namespace Sums
{
    public class Controller : Level
    {
        [Header("Refs")]

        public Hand hand;
        public Material grayMat;
        public Material defMat;

        public Camera cam;

        public Rope whaleRope;
        public Rope[] answerRopes;
        public Dragable[] answerDrags;
        
        public TextMesh[] answerTexts;
        public TextMeshPro[] whaleTexts;

        public SpriteRenderer dragUpArea;

        Vector3 dragStart;
        Vector3 dragEnd;

        Vector3[] starts;
        Operation[] answerOps;

        int[] startsIndex;
        int[] order;

        int answers;

        [Space]
        public int minSumValue = 4;
        public int maxSumValue = 9;
        
        Vector3 ropesOffset = new Vector3(0.75f, 0);
        Vector3 textOffset = new Vector3(0, -0.72f);

        protected override void Start2()
        {
            Number.controller = this;
            Dragable.controller = this;
            Rope.gray = grayMat;
            Rope.def = defMat;

            // dragUpArea only marks the drop zone: its bounds are kept and the object is removed.
            dragStart = dragUpArea.bounds.min;
            dragEnd = dragUpArea.bounds.max;
            Destroy(dragUpArea.gameObject);

            GenerateSums();

            Dragable firstDrag = answerDrags[0];
            
            // The hand shows a drag from the first answer rope to the first whale label.
            hand.HoldAndTravel(cam.WorldToScreenPoint(firstDrag.transform.position), cam.WorldToScreenPoint(whaleTexts[0].transform.position), 2);
        }

        protected override void Restart2()
        {
            for (int i = 0; i < answerDrags.Length; i++)
            {
                answerDrags[i].transform.position = answerDrags[i].fixedPosition;
                answerDrags[i].gameObject.SetActive(true);
            }
            GenerateSums();
        }

        protected override void Next2()
        {
            for (int i = 0; i < answerDrags.Length; i++)
            {
                answerDrags[i].transform.position = answerDrags[i].fixedPosition;
                answerDrags[i].gameObject.SetActive(true);
            }
            GenerateSums();
        }

        void GenerateSums()
        {
            int pos = 0;

            answers = 0;
            starts = new Vector3[answerRopes.Length];
            startsIndex = new int[answerRopes.Length];
            answerOps = new Operation[answerRopes.Length];
            // order shuffles which answer rope, text and drag carry each sum, so their
            // left-to-right order doesn't match the whale's.
            order = Utils.ShuffledIndexArray(answerRopes.Length);

            whaleRope.Init();
            
            int length = whaleRope.Length;

            // Each section aims at an equal share: results are asked for in [0.75 × share, share],
            // and the last section takes what is left so the sections fill the whale. Example:
            // length 20 and 3 ropes give share 6, a range of 4 to 6 for the first two, and 20 -
            // pos for the last.
            int sumLength = length /answerRopes.Length;

            for (int i = 0; i < answerRopes.Length; i++)
            {
                int minResult, maxResult;
                if (i == answerRopes.Length - 1)
                {
                    minResult = maxResult = (length - pos);
                }
                else
                {
                    minResult = (int)(sumLength*0.75f);
                    maxResult = sumLength;
                }

                int id = order[i];

                Operation op = Operations.Addition(minResult, maxResult, 3, 8);

                answerRopes[id].SetLength(op.z);

                answerTexts[id].gameObject.SetActive(true);
                answerTexts[id].text = op.z.ToString();

                answerDrags[id].value = op.z;
                // index stores the section number i, so order[index] gives back this rope's id for
                // hiding its text.
                answerDrags[id].index = i;

                whaleTexts[id].text = op.x + " + " + op.y;

                // starts and startsIndex follow whale order: section i begins at segment pos.
                starts[i] = whaleRope.GetPosition(pos);
                startsIndex[i] = pos;

                // The label sits midway between the section's first and last segments.
                whaleTexts[id].transform.position = (whaleRope.GetPosition(pos) + whaleRope.GetPosition(pos + op.z - 1)) / 2;

                pos += op.z;

                answerOps[i] = op;
            }

            answerDrags[0].Fix();

            for (int i = 1; i < answerRopes.Length; i++)
            {
                // Answer ropes are placed in a row, each starting ropesOffset past the previous
                // rope's last segment; Fix then stores each drag's home position.
                answerRopes[i].transform.position = answerRopes[i-1].GetPosition(answerRopes[i-1].Length - 1) + ropesOffset;
                answerDrags[i].Fix();
            }

            for(int i = 0; i < answerRopes.Length; i++)
            {
                answerTexts[i].transform.position = (answerRopes[i].transform.position + answerRopes[i].GetPosition(answerRopes[i].Length - 1)) / 2 + textOffset;
            }

            // All sections start gray, and placing a rope turns its section to the default
            // material.
            whaleRope.Display(0, pos, false);
        }

        public void StopDrag(Dragable dragable)
        {

            Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);

            // Drops outside the drop zone are ignored, and the drag returns home through the
            // routine started in OnMouseUp.
            if (mousePos.x < dragStart.x || mousePos.x > dragEnd.x || mousePos.y < dragStart.y || mousePos.y > dragEnd.y)
            {
                
            }
            else
            {
                // Section i covers x between its own start and the next section's start; a drop
                // past the last start falls through to the last section below.
                for (int i = 0; i < starts.Length - 1; i++)
                {
                    if (mousePos.x > starts[i].x && mousePos.x < starts[i+1].x)
                    {
                        // Matching is by value only, so a rope fits any section with the same
                        // result; a wrong value returns without checking the last section.
                        if (dragable.value == answerOps[i].z)
                        {
                            dragable.Stop();

                            dragable.gameObject.SetActive(false);

                            answerTexts[order[dragable.index]].gameObject.SetActive(false);

                            whaleRope.Display(startsIndex[i], startsIndex[i] + dragable.value);
                            CheckEnd();
                        }
                        return;
                    }
                }

                int last = starts.Length - 1;
                if (dragable.value == answerOps[last].z)
                {
                    dragable.Stop();

                    dragable.gameObject.SetActive(false);
                    answerTexts[order[dragable.index]].gameObject.SetActive(false);
                    whaleRope.Display(startsIndex[last], startsIndex[last] + dragable.value);
                    CheckEnd();
                    return;
                }
                
            }
        }

        /// <summary>
        /// Every accepted rope hides the hand and scores an answer; once all ropes are placed, the
        /// round advances through Next.
        /// </summary>
        void CheckEnd()
        {
            answers++;

            hand.gameObject.SetActive(false);

            Wallet.instance.StarsExplosion(42, Camera.main.ScreenToWorldPoint(Input.mousePosition));

            Answer(true);
            if (answers == answerRopes.Length)
            {
                Next();
            }
        }
        
        public void Answer(int i)
        {
            
        }
    }
}

/*
 * Shows one of two views, chosen by flag_mode in Fill. The adventure view blanks the coordinate
 * texts. The normal view lists the pieces with counts in normalEntries. While selectable is set,
 * entry clicks reach the controller through ClickEntry. AddPlacement and SubPlacement adjust the
 * counts, and In and Out play animator states.
 */
using UnityEngine;

namespace BattleshipsWorld
{
    public class Panel : MonoBehaviour
    {
        [HideInInspector] public bool selectable;
        [HideInInspector] public ControllerWorld controller;
        public Animator animator;

        public GameObject adventureObj;
        public GameObject normalObj;

        public PanelEntry[] normalEntries;

        public TMPro.TextMeshPro coordinate1;
        public TMPro.TextMeshPro coordinate2;
        public TMPro.TextMeshPro coordinate3;

        ControllerWorld.Piece[] pieces;
        /// <summary>
        /// Count shown by each entry, set by Fill and changed by AddPlacement and SubPlacement.
        /// Only the normal view creates it.
        /// </summary>
        int[] values;

        /// <summary>
        /// flag_mode 0 picks the adventure view and any other value the normal view. zero starts
        /// every count at 0 instead of the piece's amount. Example: 3 pieces and 5 entries fill
        /// entries 0 to 2 and hide 3 and 4. With 6 pieces, the sixth gets a value slot but no
        /// entry.
        /// </summary>
        public void Fill(ControllerWorld.Piece[] pieces, int flag_mode, bool zero)
        {
            // ADVENTURE
            this.pieces = pieces;
            if(flag_mode == 0)
            {
                adventureObj.SetActive(true);
                normalObj.SetActive(false);

                coordinate1.text = string.Empty;
                coordinate2.text = string.Empty;
                coordinate3.text = string.Empty;
            }
            // NORMAL/OTHER
            else
            {
                adventureObj.SetActive(false);
                normalObj.SetActive(true);

                int i = 0;
                values = new int[pieces.Length];

                for (; i < pieces.Length; i++)
                {
                    if (i < normalEntries.Length)
                    {
                        normalEntries[i].index = i;
                        normalEntries[i].panel = this;

                        normalEntries[i].gameObject.SetActive(true);

                        if (zero)
                        {
                            // The count is followed by a small "x", using a TextMeshPro size tag.
                            normalEntries[i].SetText("0<size=2>x</size>");
                            values[i] = 0;
                        }
                        else
                        {
                            normalEntries[i].SetText(pieces[i].amount + "<size=2>x</size>");
                            values[i] = pieces[i].amount;
                        }
                    }
                }

                for (; i < normalEntries.Length; i++)
                {
                    normalEntries[i].gameObject.SetActive(false);
                }
            }
        }

        public void Fill(string text1, string text2, string text3)
        {
            coordinate1.text = text1;
            coordinate2.text = text2;
            coordinate3.text = text3;
        }

        /// <summary>
        /// Returns whether the click was accepted, so the entry knows whether to highlight itself.
        /// </summary>
        public bool ClickEntry(int index)
        {
            if(!selectable)
            {
                return false;
            }

            controller.SelectPanelEntry(pieces[index]);

            return true;
        }

        /// <summary>
        /// Matches entries by sprite reference, so every entry showing the piece's sprite changes.
        /// </summary>
        public void AddPlacement(ControllerWorld.Piece piece)
        {
            for(int i = 0; i < normalEntries.Length; i++)
            {
                if(normalEntries[i].sprite.sprite == piece.sprite)
                {
                    values[i]++;
                    normalEntries[i].SetText(values[i] + "<size=2>x</size>");
                }
            }
        }

        public void SubPlacement(ControllerWorld.Piece piece)
        {
            for (int i = 0; i < normalEntries.Length; i++)
            {
                if (normalEntries[i].sprite.sprite == piece.sprite)
                {
                    values[i]--;
                    normalEntries[i].SetText(values[i] + "<size=2>x</size>");
                }
            }
        }

        public void Out()
        {
            animator.Play("Out");
        }

        public void In()
        {
            animator.Play("In");
        }
    }
}

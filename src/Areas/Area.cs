/*
 * Makes one region of a drawing paintable. At start, each paintable area adds itself to the
 * current Draw's area count and shows its label. When it is clicked while its own colour is
 * selected, it turns white and reports one painted area to the Draw.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Areas
{
    public class Area : MonoBehaviour
    {
        [Header("Id color")]
        public int colorId;

        [Header("References")] public Image image;
        public GameObject button;
        public Text text;

        [Header("Debug")] public bool painted;
        public bool paintable = true;

        private void Start()
        {
            if (image == null) image = GetComponent<Image>();

            if (paintable)
            {
                Draw.instance.totalAreas++;

                image.raycastTarget = true;
                // Clicks on pixels with alpha below 0.5 pass through, so only the visible shape of
                // the area reacts.
                image.alphaHitTestMinimumThreshold = 0.5f;
                image.color = ManagerPalette.TransparentWhite;
                painted = false;
                // The label is the 1-based colour number, e.g. colorId 0 shows 1. With the
                // alphabet on and numbers off, it is replaced by the letter that the shuffled
                // indexer maps to colorId.
                text.text = string.Empty + (colorId + 1);

                if (Draw.controller.useAlphabet && !Draw.controller.currentDrawNumbers)
                {
                    text.text = Draw.controller.alphabet[Draw.controller.alphabetIndexer[colorId]].ToString();
                }
            }
            else
            {
                image.raycastTarget = false;
                painted = true;
            }
        }

        public void OnButtonDown()
        {
            // Ignores repeat clicks and clicks while another colour, or none (-1), is selected.
            if (painted || Draw.instance.selectedColor != colorId) return;

            button.SetActive(false);
            text.text = string.Empty;
            painted = true;
            image.color = Color.white;

            Draw.instance.AreaPainted();
        }
    }
}

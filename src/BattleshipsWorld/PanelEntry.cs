/*
 * Acts as one clickable panel row with a highlight object. A single static last selection is
 * shared by every entry. A mouse press removes the previous highlight, then highlights this entry
 * only if its panel accepts the click.
 */
using UnityEngine;

namespace BattleshipsWorld
{
    public class PanelEntry : MonoBehaviour
    {
        public TMPro.TextMeshPro text;
        public SpriteRenderer sprite;

        public GameObject selection;

        [HideInInspector] public Panel panel;
        [HideInInspector] public int index;

        /// <summary>
        /// Shared by every entry on every panel. It keeps pointing at an entry after that entry's
        /// highlight is removed.
        /// </summary>
        static PanelEntry lastSelect;

        void Start()
        {
            selection.SetActive(false);
        }

        void Select()
        {
            lastSelect = this;
            selection.SetActive(true);
        }

        void Unselect()
        {
            selection.SetActive(false);
        }

        /// <summary>
        /// Expects at least one entry to have been selected before it is called.
        /// </summary>
        public static void Clear()
        {
            lastSelect.Unselect();
        }

        public void SetText(string text)
        {
            this.text.text = text;
        }

        /// <summary>
        /// Unity calls this on a press over the entry's collider. A refused click still removes the
        /// previous highlight, leaving nothing highlighted.
        /// </summary>
        void OnMouseDown()
        {
            // Desseleccionar el actual
            if(lastSelect != null)
            {
                lastSelect.Unselect();
            }

            // Seleccionar si es válido
            if (panel.ClickEntry(index))
            {
                Select();
            }
        }
    }
}

/*
 * Holds one drawing's palette and counts its painted areas, handing control back to the controller
 * once all are done. Draw.instance is the latest Draw to run Awake. Areas register through it in
 * their Start.
 */
using UnityEngine;

namespace Areas
{
    public class Draw : MonoBehaviour
    {
        public AudioClip sound;

        public Color[] colors;

        public int selectedColor;

        public int currentAreas;
        public int totalAreas;

        public static Controller controller;
        public static Draw instance;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            controller.SetColors(colors);
        }

        public void AreaPainted()
        {
            controller.AreaPainted();

            currentAreas++;
            // totalAreas grows in each paintable Area's Start, so the drawing finishes when the
            // last registered area is painted.
            if (currentAreas == totalAreas) Finish();
        }

        private void Finish()
        {
            controller.Next(gameObject);
        }

        public Vector3 GetFirstAreaPos()
        {
            var areas = GetComponentsInChildren<Area>();

            for (var i = 0; i < areas.Length; i++)
                if (areas[i].colorId == 0 && areas[i].paintable)
                    return areas[i].button.transform.position;

            // Falls back to the origin when no paintable area has colour 0.
            return Vector3.zero;
        }
    }
}

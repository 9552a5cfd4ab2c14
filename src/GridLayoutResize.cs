/*
 * Sizes a RectTransform to fit a GridLayoutGroup's children along the enabled axes, using the
 * child count and a fixed column or row count. Resize runs once from Awake after the first frame
 * ends; UpdateSize repeats the same computation at once for later calls. Both set finished when
 * done.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GridLayoutResize : MonoBehaviour {

    public bool resizeWidthChildren = false;
    public int rows = 1;
    public int cols = 1;
    public bool vertical = false;
    public bool horizontal = false;
    public bool finished = false;

    public RectTransform rt;
    public GridLayoutGroup layout;

    // Use this for initialization
    void Awake()
    {
        StartCoroutine(Resize());
        
    }

    IEnumerator Resize()
    {
        // Fills the references only when they are unset. UpdateSize does not fill them, so it
        // relies on this having run or on references assigned in the editor.
        if(rt == null) rt = GetComponent<RectTransform>();
        if (layout == null) layout = GetComponent<GridLayoutGroup>();

        // Waits until the end of the first frame and forces a canvas update before reading the
        // child count and the layout values.
        yield return new WaitForEndOfFrame();        
        Canvas.ForceUpdateCanvases();

        if (resizeWidthChildren) {
            int childCount = transform.childCount;
            if (vertical)
            {
                // Height = (cell + spacing) × rows, a part-filled last row counted. For example,
                // 100 + 10 with 7 children in 2 cols gives 4 rows, 440. cols must be non-zero.
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (layout.cellSize.y + layout.spacing.y) * ((childCount + cols - 1) / cols));
            }
            if (horizontal)
            {
                // Width counts columns the same way, so rows must be non-zero.
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (layout.cellSize.x + layout.spacing.x) * ((childCount + rows - 1) / rows));
            }
        }

        // Set even when resizeWidthChildren is false, so code that checks it learns only that the
        // coroutine has run.
        finished = true;
    }

    public void UpdateSize()
    {
        if (resizeWidthChildren) {
            int childCount = transform.childCount;
            if (vertical)
            {
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (layout.cellSize.y + layout.spacing.y) * ((childCount + cols - 1) / cols));
            }
            if (horizontal)
            {
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (layout.cellSize.x + layout.spacing.x) * ((childCount + rows - 1) / rows));
            }
        }
        finished = true;
    }

}

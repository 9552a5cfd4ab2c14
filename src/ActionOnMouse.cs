/*
 * Forwards Unity mouse press and release on this object's collider to the actionDown and actionUp
 * delegates.
 */
using System;
using UnityEngine;

public class ActionOnMouse : MonoBehaviour
{
    public Action actionDown;
    public Action actionUp;

    public int x;
    public int y;

    private void OnMouseUp()
    {
        actionUp();
    }

    private void OnMouseDown()
    {
        actionDown();
    }
}

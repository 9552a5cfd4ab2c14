using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A UI element that runs the function given in code when clicked.
/// </summary>
public class ActionOnClickUI : MonoBehaviour, IPointerClickHandler
{
    public Text text;
    public Image image;
    public Action function;

    public void OnPointerClick(PointerEventData eventData)
    {
        function();
    }
}

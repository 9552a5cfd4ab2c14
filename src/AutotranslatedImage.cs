/*
 * Swaps the Image's sprite for the one that matches the user's language once user data is ready.
 * Start either applies it at once or starts a coroutine that checks ManagerUser.READY every frame
 * and applies it when that turns true.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(Image))]

[DisallowMultipleComponent]
[AddComponentMenu("Autotranslate/Image")]
public class AutotranslatedImage : MonoBehaviour
{
    [Serializable]
    public class Translation
    {
        public string      Language;
        public Sprite  sprite;
    }

    //==============================================================================
    public Translation[] translations;

    //==============================================================================
    void Start()
    {
        // User data may not be loaded yet at Start, so the swap waits until it is ready.
        if(!ManagerUser.READY)
            StartCoroutine(delayedStart());
        else
            changeImage();
    }
    IEnumerator delayedStart()
    {
        while (!ManagerUser.READY)
            yield return null;
        changeImage();
    }
    void changeImage()
    {
        Image imageComponent = GetComponent<Image>();

        string userLanguage = ManagerUser.UserInfo.Language;

        // Linear search: the first entry whose Language equals the user's language wins. With no
        // match, or an empty array, the sprite set in the editor stays.
        foreach (var tr in translations)
            if (tr.Language == userLanguage)
            {
                imageComponent.sprite = tr.sprite;
                return;
            }
    }


}

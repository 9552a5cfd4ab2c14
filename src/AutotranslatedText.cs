/*
 * Replaces the Text's content with the entry for the user's language once ManagerUser.READY turns
 * true. Awake starts a waiting coroutine, and UpdateText lets callers cancel that wait and apply
 * the translation at once.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(Text))]

[DisallowMultipleComponent]
[AddComponentMenu("Autotranslate/Text")]
public class AutotranslatedText : MonoBehaviour
{
    [Serializable]
    public class Translation
    {
        public string      Language;
        public string        Text;
    }

    //==============================================================================
    public Translation[] translations;
    bool marked = false;

    //==============================================================================
    void Awake()
    {
        if(!marked)
            StartCoroutine(delayedStart());
    }
    /// <summary>
    /// If READY is already true, the loop ends before any yield, so changeText runs inside the
    /// StartCoroutine call itself.
    /// </summary>
    IEnumerator delayedStart()
    {
        while (!ManagerUser.READY)
            yield return null;
        changeText();
    }
    void changeText()
    {
        Text textComponent = GetComponent<Text>();

        string userLanguage = ManagerUser.UserInfo.Language;

        foreach (var tr in translations)
            if (tr.Language == userLanguage)
            {
                textComponent.text = tr.Text;
                return;
            }
    }
    /// <summary>
    /// Sets marked so that a later Awake does not start another wait. ManagerUser.UserInfo must
    /// already be loaded, because the text is applied without waiting.
    /// </summary>
    public void UpdateText()
    {
        marked = true;
        StopAllCoroutines();
        changeText();
    }
}

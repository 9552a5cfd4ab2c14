/*
 * Same scheme as the Text version, but it writes to a TextMeshProUGUI on the same object. A
 * coroutine started in Awake waits for ManagerUser.READY, then applies the first translation that
 * matches the user's language; UpdateText stops the wait and applies it immediately.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;


[AddComponentMenu("Autotranslate/TextMeshPro")]
public class AutotranslatedTextMeshPro : MonoBehaviour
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
    IEnumerator delayedStart()
    {
        while (!ManagerUser.READY)
            yield return null;
        changeText();
    }
    void changeText()
    {
        // There is no RequireComponent here, so the object must carry a TextMeshProUGUI by the
        // time the text is applied.
        var textComponent = GetComponent<TextMeshProUGUI>();

        string userLanguage = ManagerUser.UserInfo.Language;

        foreach (var tr in translations)
            if (tr.Language == userLanguage)
            {
                textComponent.text = tr.Text;
                return;
            }
    }
    public void UpdateText()
    {
        marked = true;
        StopAllCoroutines();
        changeText();
    }
}

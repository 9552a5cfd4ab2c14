/*
 * Holds one listed app's store links, localized titles and loaded sprites, and clones a UI
 * template into a list entry for it. Inflate skips the app whose bundle id matches the running
 * application, so an app never lists itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelApp {

    #region Variables
    public string id;
    public string googleplayurl;
    public string applestoreurl;
    public string appbundleid;

    public Dictionary<string, string> title = new Dictionary<string, string>();

    public bool iconActive;
    public bool bannerActive;

    public string iconsrc;
    public string bannersrc;

    public Sprite icon;
    public Sprite banner;

    #endregion

    #region Inflate
    public void Inflate(GameObject template) {
        if(Application.identifier == appbundleid) {
            return;
        }

        // The template is enabled only for cloning so the copy starts active, then disabled again
        // at the end. Its first child must hold the icon Image and the title Text as its first two
        // children.
        template.SetActive(true);

        var appInstance = GameObject.Instantiate(template, template.transform.parent);

        var img = appInstance.transform.GetChild(0).GetChild(0).GetComponent<Image>();
        img.sprite = icon;

        var lang = ManagerUser.UserInfo.Language;
        // Falls back to the en title when the user's language has none, so every app needs an en
        // entry.
        if (!title.ContainsKey(lang)) {
            lang = "en";
        }

        var text = appInstance.transform.GetChild(0).GetChild(1).GetComponent<Text>();
        text.text = title[lang];

        appInstance.transform.SetAsLastSibling();

        appInstance.name = id;

        // Each entry opens the app's googleplayurl, whatever the platform.
        appInstance.GetComponent<Button>().onClick.AddListener(() => {
            Application.OpenURL(googleplayurl);
        });

        template.SetActive(false);

    }
    #endregion

    #region Test
    /// <summary>
    /// Logs every field and each title pair.
    /// </summary>
    public void Check() {
        Debug.Log(" -- APP -- ");
        Debug.Log("Id: " + id);
        Debug.Log("Googleplayurl: " + googleplayurl);
        Debug.Log("Applestoreurl: " + applestoreurl);
        Debug.Log("Appbundleid: " + appbundleid);
        Debug.Log("Iconsrc: " + iconsrc);
        Debug.Log("Bannersrc: " + bannersrc);

        foreach (var kvp in title) {
            Debug.Log("Title: " + kvp.Key + " --> " + kvp.Value);
        }
    }
    #endregion

}

/*
 * Drives UI that points to other apps: a panel listing them, a button image that cycles through
 * app sprites, and a clickable banner. Start waits one frame and then hides every piece.
 * ShowButton loops forever once appsButton has entries. ShowBanner shows the current banner app,
 * then picks the next one at random from bannerActiveIndexes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class MoreAppsButton : MonoBehaviour {

    public List<ButtonApp> appsButton = new List<ButtonApp>();
    public List<PanelApp> appsPanel = new List<PanelApp>();

    public string uriButton;
    public string uriPopup;

    /// <summary>
    /// Indices into appsPanel from which ShowBanner draws the next banner app.
    /// </summary>
    private List<int> bannerActiveIndexes = new List<int>();

    public float showTime;
    public GameObject appHolderTemplate;
    public GameObject moreAppsPanel;
    public GameObject showObject;
    public GameObject bannerObject;
    public Image showImage;
    public GridLayoutResize grid;

    private PanelApp bannerApp;
    private XmlDocument xmlDoc;

    #region Unity Events
    private void Update() {
        if (Input.GetKeyDown(KeyCode.P)) {
            ShowBanner();
        }
    }

    private IEnumerator Start() {
        yield return null;
        moreAppsPanel.SetActive(false);
        appHolderTemplate.SetActive(false);
        showObject.SetActive(false);
        bannerObject.SetActive(false);
    }
    #endregion

    #region Loading Callbacks
    private IEnumerator LoadImage(string id, string imagesrc) {
        yield return null;
    }

    private IEnumerator LoadAppsPanel() {
        yield return null;
    }

    private void SaveImage() {
    }

    private IEnumerator ShowButton() {
        Debug.Log("Start corroutine ShowImages");
        // Waits frame by frame until at least one app exists, so the modulo below never divides by
        // zero.
        while (appsButton.Count == 0) {
            yield return null;
        }
        var imageIndex = 0;
        showObject.SetActive(true);
        var showWait = new WaitForSeconds(showTime);
        while (true) {
            showImage.sprite = appsButton[imageIndex].sprite;
            yield return showWait;
            // Wraps around: with three apps the index runs 0, 1, 2, 0 and so on, each shown for
            // showTime seconds.
            imageIndex = (imageIndex + 1) % appsButton.Count;
        }
    }
    #endregion

    #region Show/Hide Utilities
    /// <summary>
    /// OpenPanel and ClosePanel pair up: one blocks menu movement and the other unblocks it,
    /// whenever a menu controller instance exists.
    /// </summary>
    public void OpenPanel() {
        moreAppsPanel.SetActive(true);
        if(Menu.Controller.instance != null) {
            Menu.Controller.instance.MovementBlock();
        }
    }

    public void ClosePanel() {
        moreAppsPanel.SetActive(false);
        if(Menu.Controller.instance != null) {
            Menu.Controller.instance.MovementUnblock();
        }
    }

    public void ShowBanner() {
        if(bannerApp == null) {
            Debug.LogWarning("Banner app was null");
            return;
        }

        var bannerImage = bannerObject.transform.GetChild(0).GetChild(0).GetComponent<Image>();
        bannerImage.sprite = bannerApp.banner;
        // Copied into a local so the click handler keeps opening this app's URL after bannerApp is
        // replaced below.
        var shownApp = bannerApp;
        // Old listeners are cleared first, so one click never also opens the URLs of earlier
        // banners.
        bannerObject.GetComponent<Button>().onClick.RemoveAllListeners();
        bannerObject.GetComponent<Button>().onClick.AddListener(() => {
            Application.OpenURL(shownApp.googleplayurl);
        });
        bannerObject.SetActive(true);

        // The next banner is chosen now, so each call shows the app picked by the previous call;
        // with no eligible indices the same app stays.
        if(bannerActiveIndexes.Count > 0) {
            bannerApp = appsPanel[bannerActiveIndexes[Random.Range(0, bannerActiveIndexes.Count)]];
        }

        Debug.Log("Banner Image: " + bannerApp.id);
    }
    #endregion
}

/*
 * Plain data for one rotating-button app: id, image source, loaded sprite.
 */
using UnityEngine;

public class ButtonApp {

    #region Variables
    public string id;
    public string imagesrc;

    public Sprite sprite;
    #endregion

}

using UnityEngine;

/// <summary>
/// The drop-down menu shown over every scene. Its buttons raise static events that Main handles.
/// </summary>
public class Desplegable2 : Singleton<Desplegable2>
{
    public delegate void DesplegableEvent(Desplegable2 desplegable);

    public static event DesplegableEvent ClickLanguage, ClickShop, ClickBack, ClickCards;

    // The unfolded part of the menu.
    public GameObject panel;
    public GameObject cardButton;

    public void OnClickLanguage()
    {
        if (ClickLanguage != null) ClickLanguage(this);
    }

    public void OnClickShop()
    {
        if (ClickShop != null) ClickShop(this);
    }

    public void OnClickBack()
    {
        if (ClickBack != null) ClickBack(this);
    }

    public void OnClickCards()
    {
        if (ClickCards != null) ClickCards(this);
    }

    public void EnableCardButton(bool enable)
    {
        cardButton.SetActive(enable);
    }

    /// <summary>
    /// Folds the menu so it does not cover the level.
    /// </summary>
    public void OnStartLevel(Level level)
    {
        panel.SetActive(false);
        EnableCardButton(false);
    }
}

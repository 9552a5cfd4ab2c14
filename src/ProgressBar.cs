using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled by an amount between 0 and 1.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image fill;

    public void SetAmount(float amount)
    {
        fill.fillAmount = amount;
    }
}

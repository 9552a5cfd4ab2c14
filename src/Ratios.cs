using UnityEngine;

/// <summary>
/// The screen's aspect ratio (width / height), recorded at boot.
/// </summary>
public static class Ratios
{
    public static float aspect;

    public static void Initialize()
    {
        aspect = (float)Screen.width / Screen.height;
    }
}

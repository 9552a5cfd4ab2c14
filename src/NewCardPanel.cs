using System;
using UnityEngine;

/// <summary>
/// Shows the cards just given. Closing it marks them seen and runs the step Main stored.
/// </summary>
public class NewCardPanel : MonoBehaviour
{
    public static Action action;

    public void Close()
    {
        var user = ManagerUser.UserInfo;
        user.givenPendingGolden.Clear();
        user.givenPendingSilver.Clear();
        user.givenPendingBronze.Clear();
        ManagerUser.DataSave();

        Destroy(gameObject);

        // Cleared before it runs, so it runs once.
        var next = action;
        action = null;
        if (next != null)
            next();
    }
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of starting the program: it loads the first scene (Main with its sound
/// source prefab and the ads manager, Transition, Fade), knows what the "Desplegable" scene holds,
/// runs frames and shows what the program logged. Then it starts a game as the menu would.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Reset();
        // A folder of its own, so a second run reads the save the first one wrote.
        Host.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
        var save = Path.Combine(Application.persistentDataPath, "Saves", "UserInfo" + global::Main.GameName + ".binary");
        Console.WriteLine((File.Exists(save) ? "Reading the save " : "No save yet, one is created at ") + save);

        var soundSource = Host.Prefab("SoundSource", go =>
        {
            go.AddComponent<ManagerSoundSource>().source = go.AddComponent<AudioSource>();
        });
        Host.RegisterScene("Desplegable", () =>
        {
            var go = new GameObject("Desplegable");
            var menu = go.AddComponent<Desplegable2>();
            menu.panel = new GameObject("Panel");
            menu.panel.transform.SetParent(go.transform);
            menu.cardButton = new GameObject("Cards");
            menu.cardButton.transform.SetParent(go.transform);
        });

        Console.WriteLine("== Loading the first scene");
        Host.LoadScene("Main", () =>
        {
            var main = new GameObject("Main");
            main.AddComponent<global::Main>().SoundSource = soundSource;
            main.AddComponent<ManagerAds>();
            new GameObject("Transition").AddComponent<Transition>();
            var fade = new GameObject("Fade").AddComponent<Fade>();
            fade.image = fade.gameObject.AddComponent<Image>();
        });
        Host.Run(1);

        Console.WriteLine("== Running");
        Console.WriteLine("Save file written: " + File.Exists(save));
        Console.WriteLine("Language: " + ManagerUser.UserInfo.Language + ", money: " + ManagerMoney.Money);
        Console.WriteLine("Menu loaded: " + (Desplegable2.Instance != null));
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);

        Console.WriteLine("== Starting a game as the menu does");
        ManagerAds.LoadGame("Maze");
        Host.Run(2);
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name + " (" + ManagerScenes.activeScene + ")");
    }
}

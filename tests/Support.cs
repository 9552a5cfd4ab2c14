using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and fails when a script threw during it (the engine logs
/// such exceptions and goes on).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Host.Echo = false;
        // The code's static events outlive the objects that subscribed to them.
        foreach (var type in typeof(Level).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !type.IsGenericTypeDefinition)
                    field.SetValue(null, null);
        ManagerUser.READY = false;
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Exceptions);
    }

    protected static AudioClip Clip(string name, float seconds = 1)
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    protected static Sprite Sprite(int width = 100, int height = 100)
    {
        return UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    protected static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static Camera MainCamera()
    {
        var go = new GameObject("Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// The program's first scene as the engine loads it: Main with its sound source prefab and
    /// the ads manager, Transition and Fade, and the "Desplegable" scene Main loads over it.
    /// </summary>
    protected static Main Boot()
    {
        var soundSource = Host.Prefab("SoundSource", go =>
        {
            go.AddComponent<ManagerSoundSource>().source = go.AddComponent<AudioSource>();
        });
        Host.RegisterScene("Desplegable", () =>
        {
            var go = new GameObject("Desplegable");
            var menu = go.AddComponent<Desplegable2>();
            menu.panel = Child(go, "Panel");
            menu.cardButton = Child(go, "Cards");
        });

        Main main = null;
        Host.LoadScene("Main", () =>
        {
            var go = new GameObject("Main");
            main = go.AddComponent<Main>();
            main.SoundSource = soundSource;
            main.endLevelVoice = new[] { Clip("end") };
            main.congratLevelVoice = new[] { Clip("congrats") };
            main.goodAnswer = Clip("good");
            main.wrongAnswer = Clip("wrong");
            main.scorePointsSound = Clip("score");
            go.AddComponent<ManagerAds>();
            new GameObject("Transition").AddComponent<Transition>();
            var fade = new GameObject("Fade").AddComponent<Fade>();
            fade.image = fade.gameObject.AddComponent<Image>();
        });
        return main;
    }

    /// <summary>
    /// The wallet most games celebrate through.
    /// </summary>
    protected static Wallet Wallet()
    {
        var go = new GameObject("Wallet");
        var wallet = go.AddComponent<Wallet>();
        wallet.stars = Child(go, "Stars").AddComponent<ParticleSystem>();
        wallet.money = Child(go, "Money").AddComponent<Text>();
        return wallet;
    }

    protected static Hand Hand()
    {
        var go = new GameObject("Hand");
        var hand = go.AddComponent<Hand>();
        hand.animator = go.AddComponent<Animator>();
        return hand;
    }
}

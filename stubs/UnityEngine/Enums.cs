// Stand-in for the game engine: key codes, touches, system languages and sleep timeouts, only the members the project calls.
namespace UnityEngine
{
    // The engine's numbers for the keys it names.
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        N = 110,
        P = 112,
        W = 119,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
    }

    // Settable, so the host side can make touches.
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum SystemLanguage
    {
        Basque, Belarusian, Catalan, English, French, German, Portuguese, Russian, Spanish, Ukrainian,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}

/// <summary>
/// The sound manager's channels, in the order ManagerSound.Init takes their volumes.
/// </summary>
public enum SoundType
{
    Background,
    Narration,
    Effect
}

/// <summary>
/// The sound manager's channels, in the order of AnimationSoundEvent.Type.
/// </summary>
public enum SoundType
{
    Effect,
    Narration,
    Background
}

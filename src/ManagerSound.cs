using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays clips through copies of a source prefab, one list of playing sources per SoundType. A
/// source's volume is the global volume times its type's volume times its own.
/// </summary>
public static class ManagerSound
{
    /// <summary>
    /// A clip and its volume, set in the inspector and played as an effect.
    /// </summary>
    [Serializable]
    public class Setup
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play()
        {
            PlaySound(clip, false, volume, (int)SoundType.Effect, DefaultPriority);
        }
    }

    // The engine's default AudioSource priority.
    const int DefaultPriority = 128;

    static GameObject sourcePrefab;
    static float globalVolume;
    static float[] volumes;
    static List<ManagerSoundSource>[] sources;
    static bool muted;
    static Dictionary<string, AudioClip> narrationClips = new Dictionary<string, AudioClip>();

    public static void Init(GameObject sourcePrefab, float background, float narrations, float effects, float global)
    {
        ManagerSound.sourcePrefab = sourcePrefab;
        globalVolume = global;
        // Indexed by SoundType.
        volumes = new[] { background, narrations, effects };
        sources = new[] { new List<ManagerSoundSource>(), new List<ManagerSoundSource>(), new List<ManagerSoundSource>() };
        muted = false;

        UnloadNarrations();
        LoadNarrations();
    }

    /// <summary>
    /// Returns null and plays nothing for a missing clip (a level may leave its music unset, and
    /// a source reads its clip's length to stop itself).
    /// </summary>
    public static ManagerSoundSource PlaySound(AudioClip clip, bool loop, float volume, int channel, int priority)
    {
        if (clip == null)
            return null;

        var sound = UnityEngine.Object.Instantiate(sourcePrefab).GetComponent<ManagerSoundSource>();
        UnityEngine.Object.DontDestroyOnLoad(sound.gameObject);
        sound.Init(clip, loop, channel, sources[channel]);
        sound.source.volume   = globalVolume * volumes[channel] * volume;
        sound.source.mute     = muted;
        sound.source.priority = priority;
        sources[channel].Add(sound);
        sound.Play();
        return sound;
    }

    public static ManagerSoundSource PlayEffect(AudioClip clip)
    {
        return PlaySound(clip, false, 1, (int)SoundType.Effect, DefaultPriority);
    }

    /// <summary>
    /// Plays the narration of the user's language with the clip's name, where one was loaded.
    /// </summary>
    public static ManagerSoundSource PlayNarration(AudioClip clip)
    {
        AudioClip translated;
        if (clip != null && narrationClips.TryGetValue(clip.name, out translated))
            clip = translated;

        return PlaySound(clip, false, 1, (int)SoundType.Narration, DefaultPriority);
    }

    public static ManagerSoundSource PlayBackground(AudioClip clip)
    {
        return PlaySound(clip, true, 1, (int)SoundType.Background, DefaultPriority);
    }

    public static void StopSound(ManagerSoundSource sound)
    {
        sound.reference.Remove(sound);
        UnityEngine.Object.Destroy(sound.gameObject);
    }

    /// <summary>
    /// Stops every source of the type, fading over duration when it is above zero.
    /// </summary>
    public static void StopType(SoundType type, float duration = 0)
    {
        // A copy, because each stop removes the source from the list.
        foreach (var sound in sources[(int)type].ToArray())
            sound.Stop(duration);
    }

    public static void Mute()
    {
        muted = true;
        foreach (var list in sources)
            foreach (var sound in list)
                sound.source.mute = true;
    }

    public static void LoadNarrations()
    {
        foreach (var clip in Resources.LoadAll<AudioClip>("Narrations/" + ManagerUser.UserInfo.Language))
            narrationClips[clip.name] = clip;
    }

    public static void UnloadNarrations()
    {
        narrationClips.Clear();
    }
}

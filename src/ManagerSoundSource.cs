/*
 * Wraps one AudioSource so the sound manager can play, pause and stop it as a single unit. Init
 * copies the clip and loop flag onto the source and must run before Play. A non-looping Play
 * schedules its own Stop after the clip's length. Every stop path, whether immediate or faded,
 * ends by handing this object back to ManagerSound.StopSound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class ManagerSoundSource : MonoBehaviour {
    #region Variables
    public AudioSource source;
    public AudioClip clip;
    public bool loop;
    public bool paused;
    public List<ManagerSoundSource> reference;
    public int channel;
    #endregion

    #region Unity Events
    public void Init(AudioClip clip, bool loop, int channel, List<ManagerSoundSource> reference) {
        this.clip = clip;
        this.loop = loop;
        this.channel = channel;
        this.reference = reference;

        source.clip = clip;
        source.loop = loop;
    }
    #endregion

    #region Functionality
    public void Play() {
        source.Play();
        if (!loop) {
            // One-shot sounds stop themselves once the clip's length has elapsed; looping ones
            // keep playing until Stop is called.
            StartCoroutine(EvraTro.Utils.ActionRoutine(clip.length, () => {
                Stop(0f);
            }));
        }
    }

    public void Pause(bool paused) {
        this.paused = paused;
        if (source == null)
            return;
        if (paused)
            source.Pause();
        else
            source.UnPause();
    }

    /// <summary>
    /// A positive duration fades the volume out over that many seconds before releasing; zero or a
    /// negative value releases at once.
    /// </summary>
    public void Stop(float duration = 0f) {
        if (duration > 0f) {
            StartCoroutine(StopRoutine(duration));
            return;
        }

        ManagerSound.StopSound(this);
    }

    private IEnumerator StopRoutine(float duration) {
        var t = 0f;
        var v = source.volume;

        while (t < duration) {
            yield return null;

            t += Time.deltaTime;
            // Linear fade from the starting volume, e.g. v 1, duration 2 and t 0.5 give volume
            // 0.75.
            source.volume = v * (1f - (t / duration));
        }

        ManagerSound.StopSound(this);
    }

    private void OnDestroy() {
        StopAllCoroutines();
    }
    #endregion
}

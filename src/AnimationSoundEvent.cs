/*
 * Lets an animation trigger sounds: the two public methods take no arguments, so they can be
 * called from animation events, and each sends one of two clips to the ManagerSound channel chosen
 * by type.
 */
using UnityEngine;

public class AnimationSoundEvent : MonoBehaviour
{
    public enum Type
    {
        Effect,
        Narration,
        Background
    }

    public AudioClip sound;
    public AudioClip sound2;
    public Type type;

    //================================
    public void PlaySound()
    {
        switch (type)
        {
            case Type.Effect:
                ManagerSound.PlayEffect(sound);
                break;
            case Type.Narration:
                ManagerSound.PlayNarration(sound);
                break;
            case Type.Background:
                ManagerSound.PlayBackground(sound);
                break;
        }
    }
    /// <summary>
    /// Same routing as PlaySound, applied to the second clip, so one component can fire two
    /// different sounds on one channel.
    /// </summary>
    public void PlaySound2()
    {
        switch (type)
        {
            case Type.Effect:
                ManagerSound.PlayEffect(sound2);
                break;
            case Type.Narration:
                ManagerSound.PlayNarration(sound2);
                break;
            case Type.Background:
                ManagerSound.PlayBackground(sound2);
                break;
        }
    }

}

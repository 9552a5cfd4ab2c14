/*
 * Plays the named Animator state on the given layer each time the object is enabled; an empty name
 * plays nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class OnEnableAnimation : MonoBehaviour
{
    public string animationName;
    public int animationLayer;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(animationName)) animator.Play(animationName, animationLayer);
    }
}

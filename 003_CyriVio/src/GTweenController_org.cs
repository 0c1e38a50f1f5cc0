/*
 * Drives a set of GTweens together with one normalized animationTime from 0 to 1. FindTweens
 * collects the tweens on this object and its descendants, stopping at any child that has its own
 * controller. Setting animationTime copies the value to every non-independent tween. Update moves
 * it by unscaled delta divided by time, clamps it at 0 or 1, and fires OnFinished at either end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GTweenController_org : MonoBehaviour
{

    [SerializeField]
    private float _animationTime;
    public float time = 1;
    bool playingForward = true;
    public List<GTween> tweens=new List<GTween>();
    public System.Action OnFinished;

    

    void Awake()
    {
        // Starting disabled means Update runs only after PlayForward or PlayBackwards.
        enabled = false;
        FindTweens();
    }

    public void FindTweens()
    {
        tweens.Clear();
        tweens.AddRange(GetComponents<GTween>());
        FindTweens(transform);
    }

    void FindTweens(Transform transform)
    {
        foreach (Transform c in transform)
        {
            if (!c.GetComponent<GTweenController_org>())
            {
                FindTweens(c);
                // Tweens found deeper in the hierarchy are added before those of their parent
                // child.
                tweens.AddRange(c.GetComponents<GTween>());
            }
        }

    }

    
    public float animationTime
    {
        get
        {
            return _animationTime;
        }
        set
        {
            _animationTime = value;
            OnAnimationTimeChange();
        }
    }

    void OnAnimationTimeChange()
    {
        foreach (var tween in tweens)
        {
            if (tween.independent)
                continue;
            // The 0–1 value is passed unchanged, and GTween reads it as seconds including delay. A
            // tween therefore tracks this controller's progress directly only when its time is 1
            // and it has no delay.
            tween.animationTime = animationTime;
        }

    }

    /// <summary>
    /// The direction is reset only at exactly 0 or exactly 1.
    /// </summary>
    void OnEnable()
    {
        if (animationTime == 0)
        {
            playingForward = true;
        }
        else if (animationTime == 1)
        {
            playingForward = false;
        }
    }

    void Update()
    {
        if(playingForward)
{

            // Example: with time 0.5, the full 0–1 range takes half a second.
            animationTime += Time.unscaledDeltaTime/time;
        }
        else
        {

            animationTime -= Time.unscaledDeltaTime/time;
        }

        if (animationTime < 0f)
        {
            animationTime = 0;
            enabled = false;
            if (OnFinished != null)
                OnFinished();
        }
        else if (animationTime > 1f)
        {
            animationTime = 1f;
            enabled = false;
            if (OnFinished != null)
                OnFinished();

        }
    }

    public void ResetToBeginning()
    {
        animationTime = 0;
    }

    public void ResetToEnd()
    {
        animationTime = 1;
    }

    public void PlayForward()
    {
        enabled = true;
        playingForward = true;
    }

    public void PlayBackwards()
    {
        enabled = true;
        playingForward = false;
    }
}

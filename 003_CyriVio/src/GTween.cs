/*
 * Base for components that animate one property: a subclass writes its value in
 * OnAnimationTimeChange using effectiveAnimationTime, which is the curve evaluated at
 * (animationTime - totalDelay) / time. animationTime is in seconds and includes the delay. Only an
 * independent tween advances itself in Update; any other tween disables itself and has its
 * animationTime set from outside. The group delay is shared by all GTweens on an object and adds
 * the delay inherited from ancestors with the same GroupName.
 */
using System;
using UnityEngine;

public abstract class GTween:MonoBehaviour
{
    public float time=1;
    public string GroupName = string.Empty;
    public float independentDelay = 0;
    public float _groupDelay = 0;
    [SerializeField]
    protected float _animationTime = 0;
    public bool independent;
    public bool specificTween = false;

    public virtual void ForceInitialize()
    {
        initialized = true;
        enabled = false;
    }

    protected abstract void OnAnimationTimeChange();
    
    protected abstract void Initialize();

    public float totalDelay { get { return groupDelay + independentDelay; } }
    /// <summary>
    /// The largest time plus delay among the GTweens on this object. Example: one tween with time 1
    /// and delay 0.5 and another with time 2 and no delay give 2.
    /// </summary>
    public float totalTime
{
        get
        {
            var tweens = GetComponents<GTween>();
            float maxTime = 0;
            foreach (var tween in tweens)
{
                maxTime = Mathf.Max(maxTime, tween.time + tween.totalDelay);
}

            return maxTime;

}
}

    public float groupDelay
    {
        get
{
            return _groupDelay + FindHierarhyGroupDelay(transform, true);
}
        set
{
            var tweens = GetComponents<GTween>();
            foreach (var tween in tweens)
{
                tween._groupDelay = value;
}
}
   }

    /// <summary>
    /// Walks up the hierarchy. A GTweenController with the same GroupName ends the search with 0.
    /// At any node except the starting one, a GTween with the same GroupName returns its own
    /// groupDelay, which recurses in turn. The first call skips this object's tweens so that a
    /// tween does not count its own delay.
    /// </summary>
    float FindHierarhyGroupDelay(Transform node, bool searchFromLeaf = false)
{
        if (node != null)
{
            var controllers = node.GetComponents<GTweenController>();
            foreach (var controller in controllers)
            {
                if (controller.GroupName == GroupName)
                { 
                    return 0;
                }
            }

            if (searchFromLeaf == false)
            {
                var tweens = node.GetComponents<GTween>();
                foreach (var tween in tweens)
                {
                    if (tween.GroupName == GroupName)
                    {
                        return tween.groupDelay;
                    }
                }
            }
    

            return FindHierarhyGroupDelay(node.parent);
        }
        return 0;

    }

public float animationTime
    {
        get { return _animationTime; }
        set
        {
            _animationTime = value;
            OnAnimationTimeChange();
        }
    }

    bool playingForward = true;
    protected float effectiveAnimationTime
    {
        get
        {

            // The input is not clamped here. Example: time 2, delay 0.5 and animationTime 1.5
            // evaluate the curve at 0.5; during the delay the input is negative.
            return animationCurve.Evaluate((animationTime-totalDelay)/time);
        }
    }

    public AnimationCurve animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    
    public Action OnFinished;
    void Update()
    {
        if (!independent)
        {
            enabled = false;
            return;
        }

        if (playingForward)
        {
            animationTime += Time.unscaledDeltaTime;
        }
        else
        {
            // Playing backwards runs at twice the forward speed.
            animationTime -= Time.unscaledDeltaTime*2;
        }

        // Going below 0 clamps to 0. Reaching totalTime stops without clamping, so the value can
        // slightly overshoot.
        if (animationTime < 0f)
        {
            animationTime = 0;
            enabled = false;
            if (OnFinished != null)
                OnFinished();
        }
        else if (animationTime >= totalTime)
        {
            enabled = false;
            if (OnFinished != null)
                OnFinished();

        }
    }

    
    [SerializeField]
    protected bool initialized;
    /// <summary>
    /// The direction is chosen only at the two ends; anywhere in between, the previous direction is
    /// kept.
    /// </summary>
    void OnEnable()
    {
        if (animationTime == 0)
    {
        playingForward = true;
    }
        else if (animationTime  >=  totalTime)
        {
            playingForward = false;
        }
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

    public void ResetToBeginning()
    {
        animationTime = 0;
    }

    public void ResetToEnd()
    {
        animationTime = totalTime;
    }

    /// <summary>
    /// Runs the subclass Initialize once; the initialized flag is serialized, so it persists across
    /// loads.
    /// </summary>
    public void _Initialize()
{
        if (!initialized)
        {
            Initialize();
            initialized = true;
            enabled = false;
        }
}
}

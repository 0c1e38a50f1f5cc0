/*
 * Drives every GTween of one group on this transform and its descendants from a single shared
 * animation time. FindTweens builds a tree of GTweenNode objects, and setting animationTime pushes
 * that time down the tree to each tween that is not independent. Update moves the time forward,
 * after an optional delay, or backward, and clamps it to the range 0 to totalTime. On reaching
 * either end it stops the tween and fires OnFinished. In edit mode, enabling or disabling the
 * component shows the end or the start pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GTweenController : MonoBehaviour
{
    protected virtual bool changeScriptEnabling { get { return true; } }
    [HideInInspector] public string GroupName = string.Empty;
    [HideInInspector] public int maxDepth;
    public bool recreateAllTree = false;
    protected float delayTime;

    bool _tweenEnabled;
    /// <summary>
    /// When changeScriptEnabling is true, setting this flag also switches the component's enabled
    /// state, and reading it is true only while the component is enabled as well. When it is false,
    /// the enabled state is left alone.
    /// </summary>
    protected bool tweenEnabled { get { return changeScriptEnabling ? enabled && _tweenEnabled : _tweenEnabled; } set { _tweenEnabled = value; enabled = changeScriptEnabling? _tweenEnabled : enabled; } }

    GTweenNode _mainNode;
    [HideInInspector] public GTweenNode MainNode
    {
        get
        {
            // Created lazily, so totalTime and the animationTime setter work even before Awake or
            // FindTweens has run.
            if (_mainNode == null)
                _mainNode = new GTweenNode(transform, string.Empty, 0);
            return _mainNode;
        }
        set
        {
            _mainNode = value;
        }
    }

    protected Action OnFinished;
    /// <summary>
    /// Holds one removal action for each pending one-shot callback, so ClearOnFinished can drop the
    /// callbacks that have not fired yet.
    /// </summary>
    protected Action OnFinished_StackToClear;



    /// <summary>
    /// Runs every stored removal action, which unsubscribes each one-shot callback that has not
    /// fired, and then empties the stack.
    /// </summary>
    public void ClearOnFinished()
    {
        if (OnFinished_StackToClear != null)
        {
            OnFinished_StackToClear();
            OnFinished_StackToClear = null;
        }

    }
    /// <summary>
    /// Wraps the action so it runs only once. When it fires, it removes itself and its matching
    /// entry in the clear stack before calling the action.
    /// </summary>
    public void OnFinishedActionAdd( Action action)
    {
        Action runOnce = null;
        Action clear = null;
        clear = () => { this.OnFinished -= runOnce;};
        runOnce = () => { this.OnFinished_StackToClear -= clear; this.OnFinished -= runOnce; action(); };
        OnFinished_StackToClear += clear;
        OnFinished += runOnce;

    }

    /// <summary>
    /// Setting tweenEnabled to false also disables the component, so in edit mode the component is
    /// turned back on to keep OnEnable, OnDisable and OnValidate previews working.
    /// </summary>
    public virtual void Awake()
    {
        MainNode = new GTweenNode(transform, string.Empty, 0);
        FindTweens();
        tweenEnabled = false;
        if (falseInNoEditMode)
        {
            if(enabled == false)
            enabled = true;
        }
    }

    [ContextMenu("Find Tweens")]
    public void FindTweens()
    {
        maxDepth = 0;
        var list = new List<GTween>();
        foreach (var item in transform.GetComponents<GTween>())
        {
            if (item.GroupName == GroupName)
                list.Add(item);

		}

        MainNode = new GTweenNode(transform, GroupName, 0, list, null, false, false);
        FindTweens(transform, MainNode, 0);
    }

    private void FindTweens(Transform transform, GTweenNode parent, int realDepth)
    {
        realDepth++;
        foreach (Transform item in transform)
        {
            var controller = item.GetComponent<GTweenController>();
            // A child that has its own controller for the same group is skipped along with its
            // whole subtree, so that controller alone drives it.
            if (controller ==null || (controller != null && controller.GroupName != this.GroupName))
            {
                var list = new List<GTween>();
                foreach (var tween in item.GetComponents<GTween>())
                {
                    if (tween.GroupName == GroupName)
                        list.Add(tween);
				}

                if (list.Count > 0)
                {
                    // realDepth counts transform levels below the controller, including levels
                    // that have no tweens.
                    var newParent = new GTweenNode(item, GroupName, realDepth, list, parent,recreateAllTree);
                    maxDepth = Mathf.Max(maxDepth, realDepth);
                    FindTweens(item, newParent, realDepth);
                }
                else
                    FindTweens(item, parent,realDepth);
            }
		}
    }

    [SerializeField]
    [HideInInspector]
    float _animationTime;
    public float animationTime
    {
        get { return _animationTime; }
        // Every assignment, including the clamping in Update, resends the time to the whole tree.
        set
        {
            _animationTime = value;
            OnAnimationTimeChange();
        }
    }

    public float delay;
    public float totalTime { get { return MainNode.totalTime; } }

    void OnAnimationTimeChange()
    {
        onAnimationTimeChange(MainNode);
    }

    void onAnimationTimeChange(GTweenNode node) 
    {
        foreach (var item in node.Tweens)
        {
            // Independent tweens keep their own time and are not driven by the controller.
            if(item.independent)
            {
                continue;
            }
            item.animationTime = animationTime;
        }

        if (node.Childs.Count > 0)
        {
            foreach (var item in node.Childs)
            {
                onAnimationTimeChange(item);
            }
        }
    }

    /// <summary>
    /// True only outside play mode, despite the name.
    /// </summary>
    protected bool falseInNoEditMode { get { return !Application.isPlaying; } }

    void OnEnable()
    {

        if (falseInNoEditMode == false)
            return;



        ResetToEnd();
    }
    void OnDisable()
    {
        if (falseInNoEditMode == false)
            return;
        ResetToBeginning();
    }

    [HideInNormalInspector] public bool playingForward = true; 
    [Range(0, 40)]
    public int spaceMultiplayer = 15;
    public float timeCompression = 1f;
    public float backwardBoost = 1f;

    public float _tooto;
    bool forceTween;
    /// <summary>
    /// Example: with timeCompression 1 and delay 0.5, the first 0.5 seconds of smoothed unscaled
    /// time only use up delayTime, and after that animationTime grows at one unit per second.
    /// </summary>
    protected virtual void Update()
    {
      
        if (tweenEnabled || forceTween)
        {
    
            if (playingForward)
            {
                if (delayTime > 0)
                    delayTime -= TimeController.smoothUnscaledDeltaTime * timeCompression;
                else
                    animationTime += TimeController.smoothUnscaledDeltaTime * timeCompression;
            }
            else
            {
                // Backward playback ignores the delay and, with backwardBoost 1, runs twice as
                // fast as forward playback.
                animationTime -= TimeController.smoothUnscaledDeltaTime * timeCompression* (1f+backwardBoost);
            }

            if (animationTime < 0)
            {
                animationTime = 0f;
                tweenEnabled = false;

                if (OnFinished != null)
                    OnFinished();
            }
            else if (animationTime >= totalTime)
            {
                animationTime = totalTime;
                tweenEnabled = false;
              
                if(OnFinished != null)
                OnFinished();
            }
        }
    }

    /// <summary>
    /// Update runs the end checks only while the tween is enabled, so a reset while stopped just
    /// poses the tree.
    /// </summary>
    public void ResetToBeginning()
    {
        animationTime = 0f;
        delayTime = delay;
        Update();
    }
    public void ResetToEnd()
    {
        animationTime = totalTime;
        delayTime = 0;
        Update();

    }
    /// <summary>
    /// Restarts the delay but keeps the current time, so playback resumes from wherever the tween
    /// is.
    /// </summary>
    public void PlayForward()
    {
        tweenEnabled = true;
        playingForward = true;
        delayTime = delay;
    }

    public void PlayBackwards()
    {
        tweenEnabled = true;
        playingForward = false;
    }

    public void OnValidateForEditor()
    {
         OnValidate();
    }

  /// <summary>
  /// Edit mode only. It keeps the component enabled and shows the start pose for objects inactive
  /// in the hierarchy and the end pose otherwise.
  /// </summary>
  private void OnValidate()
    {
      
        if (falseInNoEditMode == false)
            return;

        if(enabled == false)
        enabled = true;

        if (!gameObject.activeInHierarchy)
            ResetToBeginning();
        else if (gameObject.activeSelf)
            ResetToEnd();

    }


    /// <summary>
    /// One transform in the tween tree, holding that transform's tweens for the group. Depth counts
    /// node levels, while RealDepth counts transform levels.
    /// </summary>
    public class GTweenNode
    {
        public int Depth;
        public int RealDepth;
        public Transform Transform;
        public GTweenNode Parent;
        public string GroupName = string.Empty;
        public List<GTween> Tweens;
        public List<GTweenNode> Childs;

        /// <summary>
        /// The longest time among this node's tweens and, through recursion, all of its
        /// descendants. An empty subtree gives 0.
        /// </summary>
        public float totalTime { get { 

                float val = 0;
                foreach (var item in Tweens)
                {
                    val = Mathf.Max(val, item.totalTime); 
				}
                foreach (var item in Childs)
                {
                    val = Mathf.Max(val, item.totalTime);
				}
                return val;
            } 
        }
        /// <summary>
        /// Links the node under the given parent. If that parent is not the direct transform
        /// parent, the node attaches to the matching existing child or to a new intermediate node.
        /// </summary>
        public GTweenNode(Transform transform, string groupName = "", int realDepth = 0, List<GTween> tweens = null, GTweenNode parent = null,bool allowRecreate = false, bool recreate = false)
        {
            Transform = transform;
            RealDepth = realDepth;
            GroupName = groupName;
            Tweens =  tweens == null ? new List<GTween> () : tweens;
            Childs = new List<GTweenNode>();
            
            if (parent != null)
            {
                if (Transform.parent == parent.Transform || (recreate == true && allowRecreate == false))
                {
                    Parent = parent;
                    Parent.Childs.Add(this);
                    Depth = Parent.Depth + 1;
                }
                else
                {
                    int index = -1;

                    // trying to find parent
                    if((index = parent.Childs.IndexOf(parent.Childs.Find(x=>x.Transform== Transform.parent))) >-1)
                    {
                        Parent = parent.Childs[index];
			     		Parent.Childs.Add(this);
			     		Depth = Parent.Depth+1;
                       
                    }
                    else // can't find parent ... making new one
                    {
                      // Example: for root R, child A with no tweens and grandchild B with tweens,
                      // a node for A is created under R and B goes under it. The intermediate node
                      // gets recreate set to true, so when allowRecreate is false it attaches
                      // straight to the given parent. When allowRecreate is true it repeats this
                      // search, adding a node for each transform level in between.
                      var newParent = new GTweenNode(Transform.parent, GroupName, RealDepth-1, null, parent,allowRecreate,true);
                        newParent.Childs.Add(this);
                        Parent = newParent;
                        Depth = Parent.Depth + 1;
                    }
                }
            }
        }
    }

}

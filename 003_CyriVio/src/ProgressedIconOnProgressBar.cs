/*
 * Places an icon along a main bar at uniformedPosition of that bar's width, and fills the icon by
 * how much of its own width the main bar's progress has reached. Update repositions the icon when
 * its position changes; otherwise it redraws when the parent value changes.
 */
using UnityEngine;


    [ExecuteInEditMode]
    public class ProgressedIconOnProgressBar : ProgressBar
    {


    public ProgressBar mainProgressBar;

    float _uniformedPosition;
    [Range(0, 1)]
    public float uniformedPosition;

    float _uniformParentValue = -1;

    public float uniformParentValue { get { return mainProgressBar.value; } }

    public override void Refresh()
    {
        float spanStart, spanEnd;

        var position = recTransform.anchoredPosition;

        spanEnd = position.x;

        var size = recTransform.sizeDelta;


        spanStart = position.x - size.x;

        // The icon spans from x minus its width to x. For example, at x = 100 with width 20,
        // parent progress reaching 90 gives 0.5, and InverseLerp clamps the result to 0..1. The
        // cached parent value is used.
        _value = value = Mathf.InverseLerp(spanStart, spanEnd, _uniformParentValue * mainProgressBar.recTransform.sizeDelta.x);
        base.Refresh();
    }

    protected override void Update()
    {
        var refreshed = false;
        if (_uniformedPosition != uniformedPosition)
        {
            _uniformedPosition = uniformedPosition;

            recTransform.anchoredPosition = new Vector2(mainProgressBar.recTransform.sizeDelta.x * uniformedPosition, recTransform.anchoredPosition.y);
            Refresh();
            refreshed = true;
        }

        if (!refreshed && _uniformParentValue != uniformParentValue)
        {
            _uniformParentValue = uniformParentValue;
            Refresh();
            refreshed = true;
        }
    }
}

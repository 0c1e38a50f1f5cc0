/*
 * Tweens the RectTransform's sizeDelta.x, which is its width relative to the anchors, while
 * keeping the height.
 */
using UnityEngine;

public class GTweenWidth : GTween {

	public float from, to;
	
	
	RectTransform _rectT;
	/// <summary>
	/// Fetched on first use and cached afterwards.
	/// </summary>
	RectTransform rectTransform{ get { if(_rectT == null)_rectT = GetComponent<RectTransform> ();return _rectT; } }
	
	protected override void Initialize ()
	{
		// Without a RectTransform, from and to keep their current values.
		if(rectTransform==null)
			return;
		from = rectTransform.sizeDelta.x; 
		to = rectTransform.sizeDelta.x; 
	}
	
	
	protected override void OnAnimationTimeChange ()
	{
		Vector2 v = rectTransform.sizeDelta;
		v.x = Mathf.Lerp(from,to, effectiveAnimationTime);
		rectTransform.sizeDelta = v;
	} 
    
    
    
    
}

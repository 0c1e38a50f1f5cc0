/*
 * Shows a 0..1 value as two complementary image fills, with an optional percent label and an
 * optional rotation along a curve. Update redraws only when the public value differs from the last
 * drawn _value. A scene-loader bar takes its value from AsyncSceneLoader.progress every frame. The
 * component also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour {

    public bool funRotation;

    public bool isSceneLoader;

    public Text percentText;

    [Range(0, 1)]
    public float value;
    public Image leftImage;
    public Image rightImage;
    RectTransform _recTransform;
    public RectTransform recTransform { get {
            return _recTransform = _recTransform ?? GetComponent<RectTransform>(); } }
    public AnimationCurve funRotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// Starts at -1 so the first Update always draws.
    /// </summary>
    protected float _value = -1;


    public bool useEmtpyBar = true;
    /// <summary>
    /// Обновляет визуальное представление.
    /// </summary>
    public virtual void Refresh()
    {
        if (funRotation)
        {
            recTransform.localEulerAngles = - Vector3.forward * funRotationCurve.Evaluate(_value) * 360;
        }
        if (percentText != null)
            percentText.text = (Mathf.Clamp01(_value) * 100).ToString("F0") + "%";

        // The left fill shows the value and the right fill shows the remainder, so together they
        // always cover the bar.
        leftImage.fillAmount = _value;
        rightImage.fillAmount = 1 - _value;
        
    }

    void Start () {
        if (isSceneLoader)
            value = 0;
	}
	

	protected virtual void Update () {
        if (isSceneLoader)
            value = AsyncSceneLoader.progress;
        if (value != _value)
        {
            _value = value;
            Refresh();
        }
	}
}

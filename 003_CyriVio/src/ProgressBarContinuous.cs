/*
 * A spinner bar whose value grows by speed per second without bound; Refresh folds that value into
 * a fill that rises and falls, and into a rotation.
 */
using UnityEngine;

class ProgressBarContinuous : ProgressBar
{

    [SerializeField]
    float speed = 1;

    protected override void Update()
    {
        if (gameObject.activeSelf)
        {
            value += Time.deltaTime * speed;
            base.Update();
        }
    }

    public override void Refresh()
    {
        // 1 - |v mod 2 - 1| is a triangle wave: v = 0.25 gives 0.25, v = 1.25 gives 0.75 and v = 2
        // gives 0, so the fill rises and falls every two units.
        float floatPart = (1 - Mathf.Abs((_value % 2) - 1));
        if (funRotation)
        {
            recTransform.localEulerAngles = -Vector3.forward
                * (((int)(_value) % 2 == 0 ? _value : (_value + 1 - floatPart)) * 360);
        }
        if (percentText != null)
            percentText.text = (Mathf.Clamp01(_value) * 100).ToString("F0") + "%";

        leftImage.fillAmount = floatPart;
        rightImage.fillAmount = 1 - floatPart;
    }
}

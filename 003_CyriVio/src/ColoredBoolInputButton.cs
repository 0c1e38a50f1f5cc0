/*
 * Tints the button's Image with the pressed or unpressed colour whenever BoolInputButton reports a
 * state change; Awake caches that Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColoredBoolInputButton : BoolInputButton {

    public Color nonPresedStateColor;
    public Color presedStateColor;
    Image cimage;
	void Awake () 
    {
        cimage = GetComponent<Image>();
	}

    public override void ModifeOnChangeState(bool state)
    {
        cimage.color = state ? presedStateColor : nonPresedStateColor;
    }
	


    
}

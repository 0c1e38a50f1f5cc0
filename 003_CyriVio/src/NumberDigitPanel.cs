/*
 * Writes an integer across a row of Text slots, with textDigits[0] as the least significant slot.
 * In number mode, each slot shows one decimal digit. In time mode, the value is split into
 * fractions of a second, seconds, minutes and hours, with ":" and "." separator slots between
 * them. Each write records how many low slots hold significant digits, and ForceColorsRefresh
 * lights those slots and darkens the leading ones. Attention mode switches colour and the red
 * spots on for the first half of each second.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberDigitPanel : MonoBehaviour {

    public GUIFastFadeout[] RedSpots;
    public Text[] textDigits;
    public Text floorValueText;
    
    public Color lightColor, darkColor, attencionColor, freezColor;

    public bool useAttencion = false;

    public bool useFreenzColor = false;
    
    public bool isTime = false;

    /// <summary>
    /// Number of decimal places for fractions of a second in time mode; the value then counts units
    /// of 10^-secTenths seconds.
    /// </summary>
    public int secTenths = 0;

    private bool attencionSwitcher = false;

    public int floorValue
    {
        set
        {
            floorValueText.text = value.ToString();
        }
    }

    int _value = int.MinValue;

    int numberOfDigits = 1;

    public int value
    {
        set
        {
            _value = value;
            // In number mode, d starts at 1, so a value of 0 still lights one slot.
            int d = 1;
            if (!isTime)
            {
                for (int i = 0, step = 1; i < textDigits.Length; i++, step *= 10)
                {
                    // For example, 305 in four slots writes 5, 0, 3, 0 from slot 0 upward. d ends
                    // at 3, so slots 0 to 2 are lit and slot 3 is dark.
                    int result = (value / step) % 10;
                    textDigits[i].text = result.ToString();
                    d = result == 0 ? d : i + 1;
                }
                numberOfDigits = d;
            }
            else
            {
                // In time mode, d starts at 0, so a value of 0 darkens every slot.
                d = 0;

                if (secTenths > 0)
                {
                    int tenstepsForSecondTenths = 1;
                    for (int i = 0; i < secTenths; i++)
                    {
                        tenstepsForSecondTenths *= 10;
                    }
                    int[] values = new int[4];
                    // For example, with secTenths 1 and a value of 754, the multiplier is 10,
                    // giving 4 tenths, 15 seconds, 1 minute and 0 hours.
                    values[0] = _value % tenstepsForSecondTenths;
                    values[1] = (_value / tenstepsForSecondTenths) % 60;
                    values[2] = (_value / (60 * tenstepsForSecondTenths));
                    values[3] = (_value / (3600 * tenstepsForSecondTenths));

                    // This is true when the fraction is under half a second. It is only computed
                    // in this branch; elsewhere it keeps its last value.
                    attencionSwitcher = (float)values[0] / tenstepsForSecondTenths < 0.5f;

                    int k = 0;
                    int j = 0;
                    // Tracing 754 with secTenths 1 and seven slots gives "4", ".", "5", "1", ":",
                    // "1", "0" from slot 0 upward, which reads as 01:15.4 from the top slot down.
                    // d ends at 6, so only the top slot is dark.
                    for (; k < textDigits.Length; k++)
                    {
                        if (j >= values.Length)
                        {
                            break;
                        }
                        int num = 0;
                        if (j == 0)
                        {
                            for (int i = 0, step = 1; i < secTenths; i++)
                            {
                                if (k < textDigits.Length)
                                {
                                    num = ((values[j] / step) % 10);
                                    textDigits[k].text = num.ToString();
                                    d = num > 0 ? k + 1 : d;
                                }
                                k++;

                                step *= 10;
                            }

                            j++;

                        }
                        if (k < textDigits.Length)
                        {
                            // The separator right after the fraction digits is ".", and every
                            // later separator is ":".
                            if (k == secTenths)
                            {
                                textDigits[k].text = ".";
                            }
                            else
                            {
                                textDigits[k].text = ":";
                            }

                        }

                        if (++k < textDigits.Length)
                        {
                            num = values[j] % 10;
                            d = num > 0 ? k + 1 : d;
                            textDigits[k].text = num.ToString();
                        }

                        if (++k < textDigits.Length)
                        {
                            num = (values[j] / 10);
                            textDigits[k].text = num.ToString();
                            d = num > 0 ? k + 1 : d;
                        }
                        j += 1;
                    }
                }
                else
                {
                    int[] values = new int[3];
                    values[0] = _value % 60;
                    values[1] = (_value / 60) % 60;
                    values[2] = (_value / 3600);

                    int k = 0;
                    int j = 0;
                    for (; k < textDigits.Length; k++)
                    {
                        if (j >= values.Length)
                        {
                            break;
                        }
                        int num = 0;
                        // Puts ":" before every group except the first, and never in the last
                        // slot. For example, 125 in five slots writes "5", "0", ":", "2", "0" from
                        // slot 0 upward, which reads as 02:05, with slot 4 dark.
                        if (k > 0 && k < textDigits.Length - 1)
                        {

                            textDigits[k].text = ":";
                            k++;
                        }

                        num = values[j] % 10;
                        d = num > 0 ? k + 1 : d;
                        textDigits[k].text = num.ToString();

                        if (k < textDigits.Length - 1)
                        {
                            k++;
                            num = values[j] / 10;
                            textDigits[k].text = num.ToString();
                            d = num > 0 ? k + 1 : d;
                        }
                        j++;
                    }
                }
            }
            numberOfDigits = d;
            ForceColorsRefresh();
        }
    }

    /// <summary>
    /// The colour priority is freezColor, then attencionColor while the switcher is on, then
    /// lightColor. Slots at or above numberOfDigits, including separators, get darkColor instead.
    /// </summary>
    public void ForceColorsRefresh()
    {
        for (int i = 0; i < textDigits.Length; i++)
        {
            Color color = lightColor;
            if (useFreenzColor)
            {
                color = freezColor;
            }
            else if (useAttencion)
            {
                if (attencionSwitcher)
                {
                    color = attencionColor;
                }              
            }
            
            textDigits[i].color = i < numberOfDigits ? color : darkColor;

        }
        // The red spots change only when the switcher flips. Because the last value starts as
        // true, spots that begin active are left alone until the switcher first turns off.
        if (useAttencion && lastAttencionSwitcherValue!=attencionSwitcher)
        {
            lastAttencionSwitcherValue = attencionSwitcher;
            foreach (var item in RedSpots)
            {
                item.gameObject.SetActive(attencionSwitcher);
            }
        }
    }
    private bool lastAttencionSwitcherValue = true;
}

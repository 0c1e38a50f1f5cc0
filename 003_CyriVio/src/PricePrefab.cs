/*
 * Keeps a hidden price template: Awake deactivates any instance not marked as a copy, and
 * Instantiate clones the template while copyMark is set, so the clone carries the mark and stays
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PricePrefab : MonoBehaviour
{

    public Text priceText;
    public Text noPriceText;


    public bool copyMark = false;

    public PricePrefab Instantiate()
    {
        
        gameObject.SetActive(false);
        copyMark = true;

        var copy = Instantiate(gameObject).GetComponent<PricePrefab>();
        copy.gameObject.SetActive(true);
        copyMark = false;

        return copy;
    }

    void Awake()
    {
        if (!copyMark)
            gameObject.SetActive(false);
    }
}

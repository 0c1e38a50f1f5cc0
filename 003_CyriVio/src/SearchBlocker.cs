/*
 * Holds a single selfBlock flag, false by default, with no behaviour here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchBlocker : MonoBehaviour
{
    public bool selfBlock = false;
}

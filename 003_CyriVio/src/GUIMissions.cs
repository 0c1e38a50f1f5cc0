/*
 * Declares the missions panel as a singleton panel and adds no behaviour of its own.
 */
using UnityEngine;

public class GUIMissions : GUIPanelSingleton<GUIMissions> {

    
}

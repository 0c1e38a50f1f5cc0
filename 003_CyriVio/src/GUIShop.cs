/*
 * Pages through a list of shop panels, showing one at a time, with next and previous buttons that
 * wrap around. Before each page change, the from.x of the outgoing and incoming pages'
 * GTweenPosition is adjusted with inverseHigher or inverseLower, using opposite pairs for the two
 * directions. Activate hides all pages, then shows the current one and turns the menu camera off
 * when the open tween finishes. Deactivate hides the pages and turns the camera back on.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIShop : GUIPanelSingleton<GUIShop> {
  public Button buttonNext;

	public Button buttonPrevious;

	public List<GUIPanel> panels = new List<GUIPanel>();

	/// <summary>
	/// This is the visible page and starts at 0. Activate does not reset it, so reopening the shop
	/// shows the last viewed page. Next and previous index into panels, so they need at least one
	/// page.
	/// </summary>
	int panelIndex;

  public override void Awake() {
    base.Awake();
    // Both buttons are optional and are wired only when assigned.
    if (buttonNext)
    {  buttonNext.onClick.AddListener(nextPanel);
    }
    if (buttonPrevious)
    {   buttonPrevious.onClick.AddListener(previousPanel);
    }
  }



	public override void Start()
	{
		base.Start();
		// Every page is initialized and hidden before the current one is shown.
		foreach(GUIPanel panel in panels){
			panel.InitAndHide();
		}
		// A shop hidden at load starts when first opened, after Activate showed its page.
		activatePanel();
	}

	public override void Activate(bool instant = false) 
	{
		base.Activate(instant);
		deactivateAllPanels(instant);
		activatePanel();
		// The camera turns off only after this panel's tween finishes, not at once.
		this.tweenController.OnFinishedActionAdd(MenuCameraControler.instance.TurnOffCamera);
	}

	public override void Deactivate(bool instant) 
	{
		base.Deactivate(instant);
		deactivateAllPanels(instant);
		MenuCameraControler.instance.TurnOnCamera();
	}

  void nextPanel() 
	{
    // Only pages whose specificTween is a GTweenPosition are adjusted; other pages change without
    // this step.
    if(panels[panelIndex].specificTween != null && panels[panelIndex].specificTween is GTweenPosition)
			((GTweenPosition) panels[panelIndex].specificTween).from.x = ((GTweenPosition) panels[panelIndex].specificTween).from.x.inverseHigher();
    panelIndex ++;
    // The index wraps past the end: with 3 pages, 2 becomes 3 and then 0.
    if(panelIndex == panels.Count) panelIndex = 0;
    if(panels[panelIndex].specificTween != null && panels[panelIndex].specificTween is GTweenPosition)
			((GTweenPosition) panels[panelIndex].specificTween).from.x = ((GTweenPosition) panels[panelIndex].specificTween).from.x.inverseLower();
    activatePanel();
	}

	void previousPanel()
	{
		if(panels[panelIndex].specificTween != null && panels[panelIndex].specificTween is GTweenPosition)
			((GTweenPosition) panels[panelIndex].specificTween).from.x = ((GTweenPosition) panels[panelIndex].specificTween).from.x.inverseLower();
		panelIndex --;
		// The index wraps before the start: with 3 pages, 0 becomes -1 and then 2.
		if(panelIndex == -1) panelIndex = panels.Count -1;
		if(panels[panelIndex].specificTween != null && panels[panelIndex].specificTween is GTweenPosition)
			((GTweenPosition) panels[panelIndex].specificTween).from.x = ((GTweenPosition) panels[panelIndex].specificTween).from.x.inverseHigher();
		activatePanel();
	}


	void activatePanel() {

		for(int i = 0; i < panels.Count; i++) {
			if(i == panelIndex) {
				// Default instant is used here, so page changes animate. Activate's instant flag
				// applies only to the hiding step.
				panels[i].Activate();
			}
			else {
				panels[i].Deactivate();
			}
		}
	}

	void deactivateAllPanels(bool instant) {
		for(int i = 0; i < panels.Count; i++) {
			panels[i].Deactivate(instant);
		}
	}
}

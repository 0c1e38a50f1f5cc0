using UnityEngine.UI;

public class GUIPopUpAntyaliasing : GUIPanelSingleton<GUIPopUpAntyaliasing>
{
  public Text text;

  protected override void OnEnable()
  {
    base.OnEnable();
    // Subscribed only while enabled; opening the pop-up after a toggle shows the new state too.
    Settings.GFXSettings.onAntyaliasingChanged += Refresh;
    Refresh();
  }

  private void OnDisable()
  {
    Settings.GFXSettings.onAntyaliasingChanged -= Refresh;
  }

  void Refresh()
  {
    text.text = Settings.GFXSettings.AntyAliasing ? "antyaliasing on" : "antyaliasing off";
  }
}

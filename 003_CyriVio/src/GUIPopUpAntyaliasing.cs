using UnityEngine.UI;

public class GUIPopUpAntyaliasing : GUIPanelSingleton<GUIPopUpAntyaliasing>
{
  public Text text;

  protected override void OnEnable()
  {
    base.OnEnable();
    // Subscribed only while enabled; the text updates on changes, not on enable.
    Settings.GFXSettings.onAntyaliasingChanged += Refresh;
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

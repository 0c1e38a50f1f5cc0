using UnityEngine.UI;

/// <summary>
/// The back button's panel: its button goes back through GUIManager's history.
/// </summary>
public class GUIPanelBack : GUIPanelSingleton<GUIPanelBack>
{
    public Button button;

    public override void Awake()
    {
        base.Awake();
        button.onClick.AddListener(GUIManager.instance.BackAction);
    }
}

/// <summary>
/// A panel of which the GUI holds one. Awake registers it, so hidden panels are still reachable;
/// the lookup is SingletonBehaviour's.
/// </summary>
public class GUIPanelSingleton<T> : GUIPanel where T : GUIPanel
{
    public static T instance
    {
        get { return SingletonBehaviour<T>.instance; }
        set { SingletonBehaviour<T>.instance = value; }
    }

    public override void Awake()
    {
        instance = this as T;
        base.Awake();
    }
}

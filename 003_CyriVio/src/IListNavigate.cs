/// <summary>
/// A list stepped by the garage buttons; returns whether the current item is owned afterwards.
/// </summary>
public interface IListNavigate
{
    bool ListNavigate(ListNavigateAction navigateAction);
}

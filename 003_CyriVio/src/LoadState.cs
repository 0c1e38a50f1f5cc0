/// <summary>
/// Where a load stands; saves are dropped while LOADING or RELOADING.
/// </summary>
public enum LoadState
{
    NULL,
    LOADING,
    LOADED,
    RELOADING
}

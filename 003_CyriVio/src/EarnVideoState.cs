/// <summary>
/// What a GUIEarnVideoPanel shows: nothing, an advert ready or loading, or an outcome.
/// </summary>
public enum EarnVideoState
{
    HIDDEN,
    READY,
    LOADING,
    CONNECTION_FAIL,
    ITERRUPTED,
    NO_ADD,
    NO_COIN,
    SUCCESS
}

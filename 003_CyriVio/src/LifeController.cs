/// <summary>
/// Holds the static life state, starting at the enum default, and raises onLifeStateChanged only
/// when an assignment changes it.
/// </summary>
public class LifeController {
	public static System.Action<GamePlay.LifeState> onLifeStateChanged;

	static GamePlay.LifeState _lifeState = default(GamePlay.LifeState);
	public static GamePlay.LifeState lifeState{
		get{return _lifeState;}
		set{
			if(_lifeState!=value){
				_lifeState = value;
				if(onLifeStateChanged!=null)
					onLifeStateChanged(_lifeState);
			}
		}

	}
}

/// <summary>
/// The tutorial's view of the track: checkpoints passed and distance made (in track points) since
/// the last Clear.
/// </summary>
public class TrackTutorial
{
	TrackController track;
	int checkPointsAtClear;
	float progressAtClear;

	public void SetTrack(TrackController track)
	{
		this.track = track;
	}

	public void Reset()
	{
		Clear();
	}

	public void Clear()
	{
		checkPointsAtClear = track != null ? track.CheckPointsPassed : 0;
		progressAtClear = track != null ? track.Progress : 0;
	}

	public int CheckPointsPassed { get { return track != null ? track.CheckPointsPassed - checkPointsAtClear : 0; } }

	public float DistancePassed { get { return track != null ? track.Progress - progressAtClear : 0; } }
}

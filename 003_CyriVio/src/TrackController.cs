using System;
using System.Collections.Generic;
using GamePlay;
using UnityEngine;

/// <summary>
/// A track: its TrackPoint children in driving order, some of them checkpoints. While unlocked it
/// follows the target (the car) and, as the target crosses each next point's gate (the line through
/// the point across the way from the previous point), raises TrackPointReached with the target's
/// distance from the point, then CheckPointReached for a checkpoint. A track-mode race finishes at
/// the last point (SUCCESS, TrackFinished); other modes go round again.
/// </summary>
public class TrackController : MonoBehaviour
{
	/// <summary>
	/// The layout used when the track has no points: "x,z" per point in the track's space, ",c"
	/// marks a checkpoint. An oval of 308 m: up 60 m, a right half-circle of radius 30, back down, and
	/// round to the start; four segments.
	/// </summary>
	public const string plainLayout = "0,15;0,30;0,45;0,60;4,75;15,86;30,90,c;45,86;56,75;60,60;60,45;60,30,c;60,15;60,0;56,-15;45,-26;30,-30,c;15,-26;4,-15;0,0,c";

	public string layout;
	public bool Locked = true;

	public event Action<TrackPoint, float> TrackPointReached;
	public event Action<int> CheckPointReached;
	public event Action TrackFinished;

	List<TrackPoint> points;
	List<int> checkPoints = new List<int>();
	Transform target;
	int next;
	int lapsPointsPassed;

	/// <summary>Checkpoints passed since the target was set.</summary>
	public int CheckPointsPassed { get; private set; }

	/// <summary>Points passed since the target was set, plus the way made to the next one.</summary>
	public float Progress
	{
		get
		{
			if (target == null || Points.Count == 0)
				return 0;
			Vector3 from = PreviousPosition(next), to = Points[next].transform.position;
			Vector3 way = Flat(to - from);
			float part = way.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(Flat(target.position - from), way) / way.sqrMagnitude) : 0;
			return lapsPointsPassed + part;
		}
	}

	List<TrackPoint> Points
	{
		get
		{
			if (points == null)
				Build();
			return points;
		}
	}

	public int CheckPointsCount { get { return Points != null ? checkPoints.Count : 0; } }

	void Build()
	{
		points = new List<TrackPoint>(GetComponentsInChildren<TrackPoint>(true));
		if (points.Count == 0)
		{
			foreach (string entry in (string.IsNullOrEmpty(layout) ? plainLayout : layout).Split(';'))
			{
				string[] parts = entry.Split(',');
				TrackPoint point = new GameObject("Point " + points.Count).AddComponent<TrackPoint>();
				point.transform.parent = transform;
				point.transform.localPosition = new Vector3(Parse(parts[0]), 0, Parse(parts[1]));
				point.isCheckPoint = parts.Length > 2 && parts[2].Trim() == "c";
				points.Add(point);
			}
		}
		checkPoints.Clear();
		for (int i = 0; i < points.Count; i++)
			if (points[i].isCheckPoint || i == points.Count - 1)
				checkPoints.Add(i);
	}

	static float Parse(string value)
	{
		return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static Vector3 Flat(Vector3 v)
	{
		v.y = 0;
		return v;
	}

	Vector3 PreviousPosition(int index)
	{
		return index > 0 ? Points[index - 1].transform.position : transform.position;
	}

	public void ClearEvents()
	{
		TrackPointReached = null;
		CheckPointReached = null;
		TrackFinished = null;
	}

	/// <summary>
	/// Follows a new target from the start: every point is shown again and nothing is passed.
	/// </summary>
	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
		next = 0;
		lapsPointsPassed = 0;
		CheckPointsPassed = 0;
		ShowPoints();
	}

	void ShowPoints()
	{
		foreach (TrackPoint point in Points)
			point.gameObject.SetActive(true);
	}

	/// <summary>
	/// A collected point is hidden until the next lap.
	/// </summary>
	public void CollectPoint(TrackPoint point)
	{
		point.gameObject.SetActive(false);
	}

	int CheckPointIndex(int index)
	{
		return (index % CheckPointsCount + CheckPointsCount) % CheckPointsCount;
	}

	/// <summary>
	/// The number of points before checkpoint index (counted round the laps), the checkpoint not
	/// included.
	/// </summary>
	public int GetTrackPoints(int index)
	{
		int c = CheckPointIndex(index);
		return checkPoints[c] - (c > 0 ? checkPoints[c - 1] + 1 : 0);
	}

	public Vector3 GetCheckPointPosition(int index)
	{
		return Points[checkPoints[CheckPointIndex(index)]].transform.position;
	}

	/// <summary>
	/// The length of the way through the segment's points up to checkpoint index.
	/// </summary>
	public float GetTrackDistance(int index)
	{
		int c = CheckPointIndex(index);
		float distance = 0;
		for (int i = c > 0 ? checkPoints[c - 1] + 1 : 0; i <= checkPoints[c]; i++)
			distance += Flat(Points[i].transform.position - PreviousPosition(i)).magnitude;
		return distance;
	}

	bool finishes
	{
		get { return CareerModeManager.careerMode == CareerMode.TRACK || CareerModeManager.careerMode == CareerMode.TRACKTUTORIAL; }
	}

	void Update()
	{
		if (Locked || target == null || Points.Count == 0)
			return;
		TrackPoint point = Points[next];
		Vector3 way = Flat(point.transform.position - PreviousPosition(next)).normalized;
		Vector3 offset = Flat(target.position - point.transform.position);
		float along = Vector3.Dot(offset, way);
		if (along < 0)
			return;
		float distance = (offset - way * along).magnitude;
		int index = next;
		next = (next + 1) % Points.Count;
		lapsPointsPassed++;
		if (TrackPointReached != null)
			TrackPointReached(point, distance);
		if (checkPoints.Contains(index))
		{
			int passed = CheckPointsPassed++;
			if (CheckPointReached != null)
				CheckPointReached(passed);
		}
		if (next == 0)
		{
			if (finishes)
			{
				Locked = true;
				GameplayController.gameplayState = GameplayState.SUCCESS;
				if (TrackFinished != null)
					TrackFinished();
			}
			else
				ShowPoints();
		}
	}
}

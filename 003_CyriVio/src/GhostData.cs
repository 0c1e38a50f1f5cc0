using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One recorded ride: frames of time, position, heading and score. It is kept in the preferences
/// per level and track, and Save can also send it with the score to the game server (PHPBinding).
/// </summary>
public class GhostData : MonoBehaviour
{
	const int stride = 6;
	public List<float> frames = new List<float>();

	public int Count { get { return frames.Count / stride; } }

	public void Clear()
	{
		frames.Clear();
	}

	public void Add(float time, Vector3 position, float yaw, int score)
	{
		frames.AddRange(new float[] { time, position.x, position.y, position.z, yaw, score });
	}

	/// <summary>
	/// The ride at time: position and heading between the frames around it, the score of the last
	/// frame reached. False when there are no frames.
	/// </summary>
	public bool Sample(float time, out Vector3 position, out float yaw, out int score)
	{
		position = Vector3.zero;
		yaw = 0;
		score = 0;
		if (Count == 0)
			return false;
		int i = 0;
		while (i < Count - 1 && frames[(i + 1) * stride] <= time)
			i++;
		int j = Mathf.Min(i + 1, Count - 1);
		float span = frames[j * stride] - frames[i * stride];
		float t = span > 0 ? Mathf.Clamp01((time - frames[i * stride]) / span) : 0;
		position = Vector3.Lerp(Position(i), Position(j), t);
		yaw = Mathf.LerpAngle(frames[i * stride + 4], frames[j * stride + 4], t);
		score = (int)frames[i * stride + 5];
		return true;
	}

	Vector3 Position(int i)
	{
		return new Vector3(frames[i * stride + 1], frames[i * stride + 2], frames[i * stride + 3]);
	}

	public byte[] ToBytes()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(frames.Count);
		foreach (float value in frames)
			writer.Write(value);
		return stream.ToArray();
	}

	/// <summary>
	/// Reads a ride written by ToBytes; anything else leaves it empty.
	/// </summary>
	public void FromBytes(byte[] data)
	{
		frames.Clear();
		try
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			int count = reader.ReadInt32();
			if (count < 0 || count % stride != 0 || count * 4 > data.Length)
				return;
			for (int i = 0; i < count; i++)
				frames.Add(reader.ReadSingle());
		}
		catch (Exception)
		{
			frames.Clear();
		}
	}

	static string Key(int levelId, int trackId)
	{
		return "ghost_" + levelId + "_" + trackId;
	}

	/// <summary>
	/// The ride kept for this level and track; false when there is none.
	/// </summary>
	public bool Load(int levelId, int trackId)
	{
		string saved = PlayerPrefs.GetString(Key(levelId, trackId), string.Empty);
		FromBytes(string.IsNullOrEmpty(saved) ? new byte[0] : Convert.FromBase64String(saved));
		return Count > 0;
	}

	/// <summary>
	/// Keeps the ride for the level and track; upload also sends it, with the score and the car's
	/// settings, to the game server.
	/// </summary>
	public void Save(string userId, int levelId, int trackId, int score, string carSettings, bool upload)
	{
		byte[] data = ToBytes();
		PlayerPrefs.SetString(Key(levelId, trackId), Convert.ToBase64String(data));
		PlayerPrefs.SetInt(Key(levelId, trackId) + "_score", score);
		if (upload && SingletonBehaviour<PHPBinding>.instance != null)
			SingletonBehaviour<PHPBinding>.instance.UpdateScore(userId, levelId, trackId, score, data, carSettings, delegate(bool succeed, string text, byte[] output)
			{
				Debug.Log("Ghost sent: " + succeed);
			});
	}
}

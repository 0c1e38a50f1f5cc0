using System;
using System.Collections.Generic;

/// <summary>
/// A leaderboard page from the game server. Its first line holds how many seconds the page stays
/// valid; each further line is a BoardUser, best first.
/// </summary>
public class LeaderboardData
{
    public DateTime validityEndTime;

    List<BoardUser> m_users = new List<BoardUser>();

    public int Count
    {
        get { return m_users.Count; }
    }

    public BoardUser this[int index]
    {
        get { return m_users[index]; }
    }

    /// <summary>
    /// null when the text is empty, the first line is not a number of seconds or a user line is
    /// malformed. Blank lines are skipped.
    /// </summary>
    public static LeaderboardData Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
            return null;
        string[] lines = text.Split('\n');
        int seconds;
        if (!int.TryParse(lines[0].Trim(), out seconds) || seconds < 0)
            return null;
        var data = new LeaderboardData { validityEndTime = DateTime.UtcNow.AddSeconds(seconds) };
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
                continue;
            BoardUser user = BoardUser.Parse(lines[i]);
            if (user == null)
                return null;
            data.m_users.Add(user);
        }
        return data;
    }
}

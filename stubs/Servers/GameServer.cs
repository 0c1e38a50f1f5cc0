// Stand-in for the game's PHP server (drift/UserAdd.php, UserGet.php, LevelUpdateData.php,
// LevelGetData.php, Duel.php, UpdateDividers.php): keeps users, level scores, ghosts and duels from
// what it is sent and answers from them. Every request but UpdateDividers carries a Hash, the MD5
// of its fields joined as text and the secret key, as PHPBinding computes it; a wrong hash is 403.
// A user goes out as one line: Id|FBId|Name|Score|Country|PictureUrl. A leaderboard starts with a
// line holding the seconds the page stays valid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace StandInServers
{
    public class GameServer : LocalHttpServer
    {
        public class User
        {
            public int Id;
            public string FBId, Name, Country, Picture;
            public int Score;
        }

        public class Ride
        {
            public int Score;
            public byte[] Ghost;
            public string CarSettings;
        }

        class Duel
        {
            public int Id, Level, Track;
            public int[] Users = new int[2];
            public Ride[] Rides = new Ride[2];
            public bool[] EndAccepted = new bool[2];
        }

        public string SecretKey = "123456789";
        public int LeaderboardValiditySeconds = 60;

        public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        /// <summary>The best ride per user, level and track.</summary>
        public readonly Dictionary<(int user, int level, int track), Ride> Rides = new Dictionary<(int, int, int), Ride>();
        readonly List<Duel> m_duels = new List<Duel>();
        string m_dividers = string.Empty;

        protected override Response Handle(Request r)
        {
            if (r.Method == "GET" && r.Path.Length == 0)
                return Text("drift server");
            switch (r.Path)
            {
                case "drift/UserAdd.php":
                    return Checked(r, r.Field("FBId") + r.Field("UserName") + r.Field("Country"), AddUser);
                case "drift/UserGet.php":
                    if (r.Field("Offset") != null)
                        return Checked(r, r.Field("Offset") + r.Field("Count"), Leaderboard);
                    if (r.Field("Spread") != null)
                        return Checked(r, r.Field("Score") + r.Field("LevelId"), Opponent);
                    if (r.Field("FriendsIds") != null)
                        return Checked(r, r.Field("FriendsIds"), Friends);
                    return Checked(r, r.Field("UserId"), GetUser);
                case "drift/LevelUpdateData.php":
                    return Checked(r, r.Field("UserId") + r.Field("LevelId"), UpdateRide);
                case "drift/LevelGetData.php":
                    return Checked(r, r.Field("UserId") + r.Field("LevelId"), GetRide);
                case "drift/Duel.php":
                    return DuelRequest(r);
                case "drift/UpdateDividers.php":
                    if (r.Field("dividers") != null)
                        m_dividers = r.Field("dividers");
                    return Text(r.Field("update") != null ? Users.Count.ToString() : m_dividers);
            }
            return Text("Not found", 404);
        }

        Response Checked(Request r, string fields, Func<Request, Response> answer)
        {
            return r.Field("Hash") == Md5(fields + SecretKey) ? answer(r) : Text("Wrong hash", 403);
        }

        Response AddUser(Request r)
        {
            string fbid = r.Field("FBId") ?? string.Empty;
            User user = Users.Values.FirstOrDefault(u => fbid.Length > 0 && u.FBId == fbid);
            if (user == null)
            {
                user = new User { Id = Users.Count + 1, FBId = fbid };
                Users[user.Id] = user;
            }
            user.Name = r.Field("UserName") ?? string.Empty;
            user.Country = r.Field("Country") ?? string.Empty;
            user.Picture = r.Field("Picture") ?? string.Empty;
            user.Score = r.IntField("Score") ?? 0;
            return Text(user.Id.ToString());
        }

        /// <summary>The user's score on a level's track, or their total score without a level.</summary>
        int? ScoreOf(User user, int? level, int track)
        {
            if (level == null)
                return user.Score;
            Ride ride;
            return Rides.TryGetValue((user.Id, level.Value, track), out ride) ? ride.Score : (int?)null;
        }

        Response Leaderboard(Request r)
        {
            int? level = r.IntField("LevelId");
            int track = r.IntField("TrackId") ?? 0;
            string locale = r.Field("Locale");
            HashSet<string> friends = r.Field("FriendsIds") != null ? new HashSet<string>(r.Field("FriendsIds").Split(',')) : null;
            int uid = r.IntField("UID") ?? -1;
            var rows = Users.Values
                .Where(u => locale == null || Region(u.Country) == Region(locale))
                .Where(u => friends == null || friends.Contains(u.FBId) || u.Id == uid)
                .Select(u => new { u, score = ScoreOf(u, level, track) })
                .Where(x => x.score != null)
                .OrderByDescending(x => x.score).ThenBy(x => x.u.Id)
                .Skip(Math.Max(0, r.IntField("Offset") ?? 0)).Take(Math.Max(0, r.IntField("Count") ?? 0));
            var sb = new StringBuilder().Append(LeaderboardValiditySeconds).Append('\n');
            foreach (var x in rows)
                sb.Append(Line(x.u, x.score.Value)).Append('\n');
            return Text(sb.ToString());
        }

        Response Friends(Request r)
        {
            var ids = new HashSet<string>(r.Field("FriendsIds").Split(','));
            var sb = new StringBuilder();
            foreach (User u in Users.Values.Where(u => ids.Contains(u.FBId)).OrderByDescending(u => u.Score).ThenBy(u => u.Id))
                sb.Append(Line(u, u.Score)).Append('\n');
            return Text(sb.ToString());
        }

        Response GetUser(Request r)
        {
            User user;
            if (!Users.TryGetValue(r.IntField("UserId") ?? -1, out user))
                return Text(string.Empty);
            return Text(Line(user, ScoreOf(user, r.IntField("LevelId"), r.IntField("Track") ?? r.IntField("TrackId") ?? 0) ?? 0));
        }

        /// <summary>The user other than the asker, with a ghost on the level's track, whose score is
        /// nearest the given one and within the spread; empty when there is none.</summary>
        Response Opponent(Request r)
        {
            int score = r.IntField("Score") ?? 0, spread = r.IntField("Spread") ?? 0;
            int level = r.IntField("LevelId") ?? 0, track = r.IntField("Track") ?? 0, asker = r.IntField("ScoreUser") ?? -1;
            var best = Rides.Where(x => x.Key.level == level && x.Key.track == track && x.Key.user != asker && x.Value.Ghost != null
                    && Users.ContainsKey(x.Key.user) && Math.Abs(x.Value.Score - score) <= spread)
                .OrderBy(x => Math.Abs(x.Value.Score - score)).ThenBy(x => x.Key.user).ToList();
            return Text(best.Count == 0 ? string.Empty : Line(Users[best[0].Key.user], best[0].Value.Score));
        }

        Response UpdateRide(Request r)
        {
            var key = (r.IntField("UserId") ?? -1, r.IntField("LevelId") ?? 0, r.IntField("Track") ?? 0);
            var ride = NewRide(r);
            Ride old;
            bool better = !Rides.TryGetValue(key, out old) || ride.Score >= old.Score;
            if (better)
                Rides[key] = ride;
            return Text(better ? "1" : "0");
        }

        /// <summary>The stored ghost, '*' and the car settings; only the car settings when asked for
        /// them; empty when there is no ride.</summary>
        Response GetRide(Request r)
        {
            Ride ride;
            if (!Rides.TryGetValue((r.IntField("UserId") ?? -1, r.IntField("LevelId") ?? 0, r.IntField("Track") ?? 0), out ride))
                return Text(string.Empty);
            return r.Field("CarSettings") != null ? Text(ride.CarSettings) : Ghost(ride);
        }

        static Ride NewRide(Request r)
        {
            byte[] ghost;
            r.Parts.TryGetValue("RideData", out ghost);
            return new Ride { Score = r.IntField("Score") ?? 0, Ghost = ghost ?? new byte[0], CarSettings = r.Field("CarSettings") ?? string.Empty };
        }

        static Response Ghost(Ride ride)
        {
            if (ride == null)
                return Text(string.Empty);
            byte[] settings = Encoding.UTF8.GetBytes(ride.CarSettings ?? string.Empty);
            byte[] body = new byte[ride.Ghost.Length + 1 + settings.Length];
            ride.Ghost.CopyTo(body, 0);
            body[ride.Ghost.Length] = (byte)'*';
            settings.CopyTo(body, ride.Ghost.Length + 1);
            return new Response { Body = body };
        }

        Response DuelRequest(Request r)
        {
            string method = r.Field("method");
            string user = method == "SDF" ? r.Field("UserId1") : r.Field("UserId");
            string second = method == "SDU" || method == "SDF" ? r.Field("LevelId") : method == "GAD" || method == "GTA" ? string.Empty : r.Field("DuelId");
            if (r.Field("Hash") != Md5(user + second + SecretKey))
                return Text("Wrong hash", 403);
            int me = r.IntField(method == "SDF" ? "UserId1" : "UserId") ?? -1;
            Duel duel = m_duels.FirstOrDefault(d => d.Id == r.IntField("DuelId") && d.Users.Contains(me));
            int side = duel != null ? Array.IndexOf(duel.Users, me) : -1;
            var sb = new StringBuilder();
            switch (method)
            {
                case "SDU":
                case "SDF":
                    int level = r.IntField("LevelId") ?? 0, track = r.IntField("TrackId") ?? 0;
                    Ride mine;
                    Rides.TryGetValue((me, level, track), out mine);
                    int other = method == "SDF" ? r.IntField("UserId2") ?? -1 : Rides.Where(x => x.Key.level == level && x.Key.track == track && x.Key.user != me)
                        .OrderBy(x => Math.Abs(x.Value.Score - (mine != null ? mine.Score : 0))).Select(x => x.Key.user).DefaultIfEmpty(-1).First();
                    if (!Users.ContainsKey(other) || other == me)
                        return Text(string.Empty);
                    duel = new Duel { Id = m_duels.Select(d => d.Id).DefaultIfEmpty(0).Max() + 1, Level = level, Track = track };
                    duel.Users[0] = me;
                    duel.Users[1] = other;
                    duel.Rides[0] = mine;
                    m_duels.Add(duel);
                    return Text(duel.Id.ToString());
                case "GAD":
                    foreach (Duel d in m_duels.Where(d => d.Users[1] == me && d.Rides[1] == null))
                        sb.Append(d.Id + "|" + d.Users[0] + "|" + d.Level + "|" + d.Track + "\n");
                    return Text(sb.ToString());
                case "GTA":
                    foreach (Duel d in m_duels.Where(d => d.Rides[0] != null && d.Rides[1] != null && d.Users.Contains(me) && !d.EndAccepted[Array.IndexOf(d.Users, me)]))
                    {
                        int s = Array.IndexOf(d.Users, me);
                        sb.Append(d.Id + "|" + d.Users[1 - s] + "|" + d.Level + "|" + d.Track + "|" + d.Rides[s].Score + "|" + d.Rides[1 - s].Score + "\n");
                    }
                    return Text(sb.ToString());
                case "GDG":
                    return duel == null ? Text(string.Empty) : Ghost(duel.Rides[1 - side]);
                case "UDD":
                    if (duel == null)
                        return Text("0");
                    duel.Rides[side] = NewRide(r);
                    return Text("1");
                case "ADE":
                    if (duel == null)
                        return Text("0");
                    duel.EndAccepted[side] = true;
                    if (duel.EndAccepted[1 - side])
                        m_duels.Remove(duel);
                    return Text("1");
            }
            return Text("Unknown method", 400);
        }

        static string Line(User u, int score)
        {
            return u.Id + "|" + u.FBId + "|" + u.Name + "|" + score + "|" + u.Country + "|" + u.Picture;
        }

        /// <summary>The country of a locale or country code, as ISO alpha-3 where known:
        /// "en_US", "US" and "USA" all give "USA".</summary>
        static string Region(string code)
        {
            code = (code ?? string.Empty).Replace('-', '_');
            code = code.Substring(code.LastIndexOf('_') + 1).ToUpperInvariant();
            try
            {
                if (code.Length == 2)
                    return new RegionInfo(code).ThreeLetterISORegionName;
            }
            catch (ArgumentException)
            {
            }
            return code;
        }
    }
}

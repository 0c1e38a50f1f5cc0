/*
 * Wraps a set of HTTP endpoints for users, leaderboards, ghost replays, duels and divider files
 * behind one Unity singleton component. At Awake it probes every entry of ServerAddresses in
 * parallel and keeps the first one that answers as ActiveServerAddress, and every request URL is
 * that address plus an endpoint constant. Each call builds a WWWForm, adds an MD5 hash of selected
 * fields plus SecretKey, and hands it to Execute. Execute starts a SendData coroutine that reports
 * progress every frame and finally invokes a ServerEventHandler. The parameterless methods are
 * test hooks that feed this component's own fields into the full overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// USAGE:
/// 
/// 1. On Awake, check what address is active - FindActiveServer()
/// 2. set the server address on which you work
/// 3. prepare form
/// 4. subscribe onFinish action
/// 5. call Execute
/// 
/// onFinish gets all (input and server) download output form
/// </summary>
public class PHPBinding : SingletonBehaviour<PHPBinding>
{
    /// <summary>
    /// Appended last to every hashed string below; it is never sent as a form field itself.
    /// </summary>
    private const string SecretKey = "123456789"; // Edit this value and make sure it's the same as the one stored on the server
    /// <summary>
    /// Each path is joined to ActiveServerAddress with a plain +. The paths have no leading slash,
    /// so the separator has to come from the end of the server address.
    /// </summary>
    private const string AddUserUrl = "drift/UserAdd.php";        //be sure to add a traling slash to the path
    private const string GetUserUrl = "drift/UserGet.php";        //be sure to add a traling slash to the path
    private const string UpdateDataUrl = "drift/LevelUpdateData.php";        //be sure to add a traling slash to the path
    private const string LevelGetDataUrl = "drift/LevelGetData.php";        //be sure to add a traling slash to the path
    private const string DuelUrl = "drift/Duel.php";        //be sure to add a traling slash to the path
    private const string DividersdUrl = "drift/UpdateDividers.php";        //be sure to add a traling slash to the path

    /// <summary>
    /// server and database for friends and leaderboard calls
    /// </summary>
    public List<string> ServerAddresses = new List<string>();

    public string highscoreURL = "http://localhost/unity_test/display.php";

    /// <summary>
    /// number of users to fetch
    /// </summary>
    public int UsersFetchCount = 10;

    private List<BoardUser> _userCache = new List<BoardUser>();

    /// <summary>
    /// in case if we want to trace what server is responding - default is the first one
    /// </summary>
    private string ActiveServerAddress;

    /// <summary>
    /// skip first users
    /// </summary>
    public int UsersFetchOffset;

    public InputField NameInput;
    public InputField ScoreInput;

    /// <summary>
    /// facebook id
    /// </summary>
    public string FBID = string.Empty;

    /// <summary>
    /// Used together with FBID, Country, Picture and Score only by the AddUser test hook.
    /// </summary>
    public string UserName = string.Empty;

    /// <summary>
    /// Overwritten with LanguageHelper.GetLocaleCode() on every AddOrUpdateUser call, whatever was
    /// set in the inspector.
    /// </summary>
    public string Country = string.Empty;

    /// <summary>
    /// url of the picture - can be set to Facebook avatar url
    /// </summary>
    public string Picture = string.Empty;

    /// <summary>
    /// UserId, Score and DuelId feed the parameterless test methods. UserId is turned into a string
    /// for the endpoints that take string ids.
    /// </summary>
    [Header("Add User", order = 0)]
    public int UserId = 0;

    public int Score = 0;

	public int DuelId = 0;

    /// <summary>
    /// Registers the singleton instance before starting the probes. With an empty ServerAddresses
    /// list no probe runs and ActiveServerAddress stays empty, so every later request fails at once
    /// through CheckIfServerIsActive.
    /// </summary>
    private void Awake()
    {
        SingletonBehaviour<PHPBinding>.instance = this;

        FindActiveServer();
    }

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Test hook: sends the inspector fields and only logs the response.
    /// </summary>
    public void AddUser()
    {
        AddOrUpdateUser(FBID, UserName, Country, Picture, Score, (succeed, text, output) =>
        {
            Debug.Log("AddUser: " + succeed);
            Debug.Log("AddUser content: " + text);
        });
    }

    /// <summary>
    /// Add user
    /// </summary>
    public void AddOrUpdateUser(string fbid, string userName, string country, string pictureUrl, int score, ServerEventHandler callback)
    {
        // The result is stored into the Country field, not into the country parameter. The form
        // and the hash below use the parameter as passed.
        Country = LanguageHelper.GetLocaleCode();
        // The hash covers fbid, userName and country but not pictureUrl or score. Example: fbid
        // "7", userName "Ann" and country "de" hash "7Annde" followed by SecretKey.
        string hash = Md5Sum(fbid + userName + country + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("FBId", fbid);
        form.AddField("UserName", userName);
        form.AddField("Country", country);
        Debug.Log(pictureUrl);
        form.AddField("Picture", pictureUrl);
        form.AddField("Score", score);

        form.AddField("Hash", hash);

        // Progress is only logged here; the caller learns the outcome solely through callback.
        Execute(
           ActiveServerAddress + AddUserUrl,
           form,
           (value) => { Debug.Log("Progress: " + value); },
           callback
       );
    }
    /// <summary>
    /// fetch users data
    /// </summary>
    public void FetchUser(string userId, string levelId, ServerEventHandler callback)
    {
        // Only userId is hashed; LevelId, when present, goes unhashed.
        string hash = Md5Sum(userId + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("UserId", userId);
        form.AddField("Hash", hash);
        // LevelId is sent only for a non-empty levelId; null and "" both leave the field out.
        if (string.IsNullOrEmpty(levelId) == false)
        {
            form.AddField("LevelId", levelId);
        }
        
        Execute(
           ActiveServerAddress + GetUserUrl,
           form,
           (value) => { Debug.Log("Progress: " + value); },
           callback
       );
    }
    /// <summary>
    /// fetch leaderboard
    /// </summary>
    public void FetchLeaderboard(int offset, int count, int? levelId, int trackId, string locale, string ids, ServerEventHandler callback, string userId = null)
    {
        // Only offset and count are hashed. For example, offset 0 and count 10 hash the string
        // "010" followed by SecretKey. The optional filters are not covered.
        string hash = Md5Sum(offset.ToString() + count.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("Offset", offset);
        form.AddField("Count", count);
        form.AddField("Hash", hash);
        // A null levelId leaves the field out entirely; a value is sent as its decimal string.
        if (levelId.HasValue)
        {
            form.AddField("LevelId", levelId.ToString());
        }
        // TrackId is always sent, including 0.
        form.AddField("TrackId", trackId);

        if (string.IsNullOrEmpty(locale) == false)
        {
            form.AddField("Locale", locale);
        }

        if (string.IsNullOrEmpty(ids) == false)
        {
            form.AddField("FriendsIds", ids);
        }
        if (string.IsNullOrEmpty(userId) == false)
        {
            form.AddField("UID", userId);
        }
        
        // Posts to the same endpoint as FetchUser, FetchFriendsData and FetchOponents; only the
        // set of fields differs between these calls.
        Execute(
           ActiveServerAddress + GetUserUrl,
           form,
           (value) => { Debug.Log("Progress: " + value); },
           callback
       );
    }
    /// <summary>
    /// fetch friends data
    /// </summary>
    public void FetchFriendsData(string ids, string userId, ServerEventHandler callback)
    {
        // The ids string is hashed exactly as given; userId is sent unhashed.
        string hash = Md5Sum(ids + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("FriendsIds", ids);
        form.AddField("Hash", hash);
        form.AddField("UID", userId);

        Execute(
           ActiveServerAddress + GetUserUrl,
           form,
           (value) => { Debug.Log("Progress: " + value); },
           callback
       );
    }
    /// <summary>
    /// test leaderboard (uses fields from inspector
    /// </summary>
    public void FetchLeaderboard()
    {
        // Null levelId, locale and ids leave those fields out, but trackId 0 is still sent.
        FetchLeaderboard(UsersFetchOffset, UsersFetchCount, null, 0,null, null, (succeed, text, output) =>
        {
            Debug.Log("GetUser: " + succeed);
            Debug.Log("GetUser content: " + text);
        });
    }

    /// <summary>
    /// Requests an opponent and parses the reply with BoardUser.Parse. It then downloads the
    /// opponent's picture before handing the user to callack. The picture stage reports into the
    /// upper half of onUpdate's 0–1 range.
    /// </summary>
    public void FetchOponent(string userId, int score, int spread, int levelId, int trackId, Action<BoardUser> callack, Action<float> onUpdate)
    {
        FetchOponents(userId, score, spread, levelId, trackId, (succeed, text, output) =>
        {
            Debug.Log("GetOponnent: " + succeed);
            // A null parse result skips the picture download and reports null to callack.
            BoardUser user = BoardUser.Parse(text);
            if (user != null)
            {
                DownloadPicture(user.PictureUrl, ratio =>
                {
                    // Example: a download ratio of 0.4 becomes 0.5 + 0.2 = 0.7.
                    onUpdate(0.5f + (ratio * 0.5f));
                }, (done, texture) =>
                {
                    // On a failed download the user is still delivered, only without Picture and
                    // Sprite.
                    if (done)
                    {
                        user.Picture = texture;
                        // The sprite spans the whole texture, with a centred pivot and 100 pixels
                        // per unit.
                        user.Sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                    }
                    callack(user);
                });
            }
            else
            {
                callack(null);
            }
            Debug.Log("GetOponnent content: " + text);
        }, 
        ratio =>
        {
            // This lambda maps a ratio into 0–0.5; for example, 0.6 becomes 0.3.
            onUpdate(ratio * 0.5f);
        });
    }

    public void FetchOponents(string userId, int score, int spread, int levelId, int trackId, ServerEventHandler callback, Action<float> onUpdate)
    {
        // The hash covers score and levelId only; userId, spread and trackId go unhashed. Example:
        // score 1500 and levelId 2 hash "15002" followed by SecretKey.
        string hash = Md5Sum(score.ToString() + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("Score", score);
        form.AddField("LevelId", levelId);
        form.AddField("ScoreUser", userId);
        form.AddField("Spread", spread);
        form.AddField("Track", trackId);
        form.AddField("Hash", hash);

        Debug.Log("Url: " + ActiveServerAddress + GetUserUrl);

        Execute(
            ActiveServerAddress + GetUserUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            callback
        );
    }

    public void FetchOponents()
    {
        // Test hook asking for a spread of 1000 around the inspector Score on level 0, track 1.
        FetchOponents(UserId.ToString(), Score, 1000, 0, 1, (succeed, text, output) =>
        {
            Debug.Log("GetOponnent: " + succeed);
            Debug.Log("GetOponnent content: " + text);
        }, value => { Debug.Log("Progress: " + value); });
    }
    /// <summary>
    /// UI BUTTON - testing purpose - update score
    /// </summary>
    public void UpdateScore()
    {
        // When a GhostData component sits on the same object, the save is delegated to it.
        // Otherwise fixed sample bytes are uploaded directly.
        if (GetComponent<GhostData>() != null)
        {
            GetComponent<GhostData>().Save("1", 0, 1, 200, "settings", true);
        }
        else
        {
            UpdateScore(UserId.ToString(), 0, 1, Score, new byte[] { 1,2,3,4,8,3 }, "settings", (succeed, text, output) =>
            {
                Debug.Log("GetUser: " + succeed);
                Debug.Log("GetUser content: " + text);
            });
        }
    }

    public void UpdateScore(string userId, int levelId, int trackId, int score, byte[] ghostData, string carSettings, ServerEventHandler callback)
    {
        // The hash covers userId and levelId; score, track, car settings and ride data go
        // unhashed.
        string hash = Md5Sum(userId + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("UserId", userId);
        form.AddField("LevelId", levelId);
        form.AddField("Score", score);
        form.AddField("Track", trackId);
        form.AddField("CarSettings", carSettings);
        // Adding binary data makes WWWForm send the request as a multipart form.
        form.AddBinaryData("RideData", ghostData);
        form.AddField("Hash", hash);

        Execute(
           ActiveServerAddress + UpdateDataUrl,
           form,
           (value) => { Debug.Log("Progress: " + value); },
           callback
       );
        // Runs right after Execute returns, which is before the request completes.
        Debug.Log(ActiveServerAddress + UpdateDataUrl);
    }
    /// <summary>
    /// UI BUTTON - testing purpose, get user score
    /// </summary>
    public void GetMyLevelScore()
    {
        // Passes the literal "level" as levelId, so the LevelId field is sent.
        FetchUser(UserId.ToString(), "level", (succeed, text, output) =>
        {
            Debug.Log("GetUser: " + succeed);
            Debug.Log("GetUser content: " + text);
        });
    }
    /// <summary>
    /// UI BUTTON 
    /// </summary>
    public void GetLevelTopScore()
    {
        FetchLeaderboard(UsersFetchOffset, UsersFetchCount, 1, 1, null, null, (succeed, text, output) =>
        {
            Debug.Log("GetUser: " + succeed);
            Debug.Log("GetUser content: " + text);
        });
    }
    /// <summary>
    /// UI BUTTON - testing purpose
    /// NOTE: fake data - in this case GhostController needs to load It's own ghost!
    /// </summary>
    public void GetLevelGhost()
    {
        // Uses level 0, track 1 and the inspector UserId. The bytes go to a GhostController on the
        // same object when one exists.
        GetLevelGhost(UserId.ToString(), 0, 1, (data) =>
        {
            if (GetComponent<GhostController>() != null)
            {
                GetComponent<GhostController>().LoadGhost(data);
            }
        });
    }
    /// <summary>
    /// dataCallback receives output whatever the outcome. After a failed request it gets the error
    /// response bytes, and it gets null when no server is active.
    /// </summary>
    public void GetLevelGhost(string userId, int levelId, int trackId, Action<byte[]> dataCallback)
    {
        string hash = Md5Sum(userId + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("UserId", userId);
        form.AddField("LevelId", levelId);
        form.AddField("Track", trackId);
        form.AddField("Hash", hash);


        Execute(
            ActiveServerAddress + LevelGetDataUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("GetLevelGhost: " + succeed);
                Debug.Log("GetLevelGhost content: " + text);
                Debug.Log("GetLevelGhost: " + (output != null ? output.Length : 0));
                dataCallback(output);
            }
        );
    }

    /// <summary>
    /// Adds CarSettings "Car" to the request and passes only the success flag and response text to
    /// onFinish. The raw bytes are logged and dropped. onUpdate receives request progress directly.
    /// </summary>
    public void GetLevelGhostCar(string userId, int levelId, int trackId, Action<bool, string> onFinish, Action<float> onUpdate)
    {
        string hash = Md5Sum(userId + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("UserId", userId);
        form.AddField("LevelId", levelId);
        form.AddField("Track", trackId);
        form.AddField("CarSettings", "Car");
        form.AddField("Hash", hash);


        Execute(
            ActiveServerAddress + LevelGetDataUrl,
            form, 
            onUpdate,
            (succeed, text, output) => {
                Debug.Log("GetLevelGhost: " + succeed);
                Debug.Log("GetLevelGhost content: " + text);
                Debug.Log("GetLevelGhost: " + (output != null ? output.Length : 0));
                onFinish(succeed, text);
            }
        );
    }

    /// <summary>
    /// output has as [GHOST DATA] * [CAR DATA] form - car data is in binary format
    /// </summary>
    public void GetLevelGhost(string userId, int levelId, int trackID, Action<bool, string, byte[]> onFinish, Action<float> onUpdate)
    {
        string hash = Md5Sum(userId + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("UserId", userId);
        form.AddField("LevelId", levelId);
        form.AddField("Track", trackID);
        form.AddField("Hash", hash);

        Debug.Log(levelId + "_" + trackID + "_" + userId);

        Execute(
            ActiveServerAddress + LevelGetDataUrl,
            form,
            onUpdate,
            (succeed, text, output) => {
                Debug.Log("GetLevelGhost: " + succeed);
                Debug.Log("GetLevelGhost content: " + text);

                // A failed request, an empty text or a text without a '*' separator gives onFinish
                // false, empty text and null bytes.
                if (!succeed || string.IsNullOrEmpty(text) || text.IndexOf('*') < 0)
                {
                    onFinish(false, string.Empty, null);
                    return;
                }

                // Text before the first '*' is the ghost part, and the bytes after it are the car
                // settings. Example: for response "abc*XY", IndexOf gives 3 and textSize is 4, so
                // the car array holds 2 bytes from offset 4 and the ghost text is "abc". Byte and
                // character offsets agree only while every ghost character is one byte.
                int textSize = text.IndexOf('*') + 1;
                Byte[] carSettings = new Byte[output.Length - textSize];
                Array.Copy(output, textSize, carSettings, 0, output.Length - textSize);
                onFinish(succeed, text.Substring(0, textSize-1), carSettings);
            }
        );
    }

    /// <summary>
    /// Sends the dividers text without a hash and only logs whether the request succeeded.
    /// </summary>
    public void SendDividersFile(string dividers)
    {
        WWWForm form = new WWWForm();
        form.AddField("dividers", dividers);

        Execute(
            ActiveServerAddress + DividersdUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Update dividers: " + succeed);
            }
        );
    }

    /// <summary>
    /// Posts only a fixed update field to the dividers endpoint and logs the response.
    /// </summary>
    public void AdaptDatabaseToDividerFile()
    {
        WWWForm form = new WWWForm();
        form.AddField("update", "123456");

        Execute(
            ActiveServerAddress + DividersdUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Update DB for dividers: " + succeed);
                Debug.Log("Update DB for dividers: " + text);
            }
        );
    }

    /// <summary>
    /// onFinish runs only on success. After a failed request, or with no active server, it is never
    /// called.
    /// </summary>
    public void GetDividerFile(Action<string> onFinish)
    {
        WWWForm form = new WWWForm();
        form.AddField("get", "123456");

        Execute(
            ActiveServerAddress + DividersdUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Get dividers: " + succeed);
                Debug.Log("Get dividers: " + text);

                if (succeed)
                {
                    onFinish(text);
                }
            }
        );
    }

    /// <summary>
    /// fetch duels to accept
    /// </summary>
    public void FetchDuels()
    {
        // Test hook for the inspector UserId; the result is only logged.
        FetchDuels(UserId, (succeed, text, output) =>
        {
            Debug.Log("Fetch duels: " + succeed);
            Debug.Log("Fetch duels content: " + text);
        });
    }

    /// <summary>
    /// fetch duels to accept
    /// </summary>
    /// <param name="userId">asking user</param>
    /// <param name="onFinish">duels result</param>
    public void FetchDuels(int userId, Action<bool, string, byte[]> onFinish)
    {
        string hash = Md5Sum(userId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        // Every duel call posts to the same endpoint with a different three-letter method code in
        // this field. The code itself is never hashed.
        form.AddField("method", "GAD");
        form.AddField("UserId", userId);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Fetch duels: " + succeed);
                Debug.Log("Fetch duels content: " + text);
                onFinish(succeed, text, output);
            }
        );
    }

    /// <summary>
    /// fetch duels which the user before need to accept
    /// </summary>
    public void FetchDuelsToAcceptEnd()
    {
        FetchDuelsToAcceptEnd(UserId, (succeed, text, output) =>
        {
            Debug.Log("Fetch duels to acept end: " + succeed);
            Debug.Log("Fetch duels to acept end content: " + text);
        });
    }

    /// <summary>
    /// fetch duels which the user before need to accept
    /// </summary>
    /// <param name="userId">asking user</param>
    /// <param name="onFinish">duels result</param>
    public void FetchDuelsToAcceptEnd(int userId, Action<bool, string, byte[]> onFinish)
    {
        // Same form as FetchDuels apart from the method code.
        string hash = Md5Sum(userId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("method", "GTA");
        form.AddField("UserId", userId);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Fetch duels to acept end: " + succeed);
                Debug.Log("Fetch duels to acept end content: " + text);
                onFinish(succeed, text, output);
            }
        );
    }

    /// <summary>
    /// get ghost according to duel
    /// </summary>
    public void GetDuelGhost()
    {
        // Test hook using the inspector UserId and DuelId.
        GetDuelGhost(UserId, DuelId, (succeed, text, output) =>
        {
            Debug.Log("Get duel ghost: " + succeed);
            Debug.Log("Get duel ghost: " + text);
        });
    }

    /// <summary>
    /// get ghost according to duel
    /// </summary>
    /// <param name="userId">asking user</param>
    /// <param name="duelId">id of the duel asking for data</param>
    /// <param name="onFinish">ghost data</param>
    public void GetDuelGhost(int userId, int duelId, Action<bool, string, byte[]> onFinish)
    {
        // The hash covers userId and duelId.
        string hash = Md5Sum(userId.ToString() + duelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("method", "GDG");
        form.AddField("UserId", userId);
        form.AddField("DuelId", duelId);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("GetLevelGhost: " + succeed);
                Debug.Log("GetLevelGhost content: " + text);
                Debug.Log("GetLevelGhost: " + (output != null ? output.Length : 0));
                // Splits the response like GetLevelGhost: text before the first '*' and bytes
                // after it. On failure or without a '*', onFinish gets false, empty text and null.
                if (succeed && text.IndexOf('*') >= 0)
                {
                    int textSize = text.IndexOf('*') + 1;
                    Byte[] carSettings = new Byte[output.Length - textSize];
                    Array.Copy(output, textSize, carSettings, 0, output.Length - textSize);
                    onFinish(succeed, text.Substring(0, textSize - 1), carSettings);
                }
                else
                {
                    onFinish(false, string.Empty, null);
                }
            }
        );
    }

    /// <summary>
    /// upate duel according to possed data
    /// </summary>
    public void UpdateDuel()
    {
        // Test hook uploading fixed sample ghost bytes with the inspector Score.
        UpdateDuel(UserId, DuelId, Score, "settings", new byte[] { 1, 2, 3, 4, 8, 3 });
    }

    /// <summary>
    /// update duel according to parameters
    /// </summary>
    /// <param name="userId">user who was in the filed</param>
    /// <param name="duelId">id of the duel</param>
    /// <param name="score">time of the user</param>
    public void UpdateDuel(int userId, int duelId, int score, string carSettings, byte[] ghostData)
    {
        // The hash covers userId and duelId; score, car settings and ride data go unhashed.
        string hash = Md5Sum(userId.ToString() + duelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("method", "UDD");
        form.AddField("UserId", userId);
        form.AddField("DuelId", duelId);
        form.AddField("Score", score);
        form.AddField("CarSettings", carSettings);
        form.AddBinaryData("RideData", ghostData);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                // The result is only logged; callers get no completion signal.
                Debug.Log("Update duel: " + succeed);
                Debug.Log("Update duel: " + text);
                Debug.Log("Update duel: " + (output != null ? output.Length : 0));
            }
        );
    }

    public void StartDuel()
    {
        // Test hook on level 1, track 1.
        StartDuel(UserId, 1, 1);
    }

    public void StartDuel(int userId, int levelId, int trackId)
    {
        // TrackId is sent but not hashed.
        string hash = Md5Sum(userId.ToString() + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("method", "SDU");
        form.AddField("UserId", userId);
        form.AddField("LevelId", levelId);
        form.AddField("TrackId", trackId);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Start duel: " + succeed);
                Debug.Log("Start duel: " + text);
            }
        );
    }

    public void AcceptDuelEnd()
    {
        // Test hook using the inspector UserId and DuelId; the result is only logged.
        AcceptDuelEnd(UserId, DuelId);
    }

    /// <param name="userId">asking user</param>
    /// <param name="duelId">id of the duel</param>
    public void AcceptDuelEnd(int userId, int duelId)
    {
        // The hash covers userId and duelId.
        string hash = Md5Sum(userId.ToString() + duelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("method", "ADE");
        form.AddField("UserId", userId);
        form.AddField("DuelId", duelId);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Accept duel end: " + succeed);
                Debug.Log("Accept duel end content: " + text);
            }
        );
    }

    /// <summary>
    /// start duel with friend
    /// </summary>
    public void StartDuelWithFriend()
    {
        // Test hook that uses UserId + 2 as the second player; for example, UserId 5 challenges
        // user 7.
        StartDuelWithFriend(UserId, UserId + 2, 1, 1, (succeed, text, output) =>
        {
            Debug.Log("Start duel with friend: " + succeed);
            Debug.Log("Start duel with friend: " + text);
        });
    }

    /// <summary>
    /// start duel with friend
    /// </summary>
    /// <param name="userId1">user starting duel</param>
    /// <param name="userId2">user who's entered</param>
    /// <param name="levelId">id of the level</param>
    /// <param name="trackId">number of the track</param>
    /// <param name="onFinish">games</param>
    public void StartDuelWithFriend(int userId1, int userId2, int levelId, int trackId, Action<bool, string, byte[]> onFinish)
    {
        // The hash covers userId1 and levelId only; userId2 and trackId go unhashed.
        string hash = Md5Sum(userId1.ToString() + levelId.ToString() + SecretKey);

        WWWForm form = new WWWForm();
        form.AddField("method", "SDF");
        form.AddField("UserId1", userId1);
        form.AddField("UserId2", userId2);
        form.AddField("LevelId", levelId);
        form.AddField("TrackId", trackId);
        form.AddField("Hash", hash);

        Execute(
            ActiveServerAddress + DuelUrl,
            form,
            (value) => { Debug.Log("Progress: " + value); },
            (succeed, text, output) => {
                Debug.Log("Start duel with friend: " + succeed);
                Debug.Log("Start duel with friend: " + text);
                onFinish(succeed, text, output);
            }
        );
    }

    /// <summary>
    /// Refused with (false, null) while no server is active, even though url is fetched as given
    /// rather than joined to ActiveServerAddress.
    /// </summary>
    public void DownloadPicture(string url, Action<float> onUpdate, Action<bool, Texture2D> onFinish)
    {
        if (CheckIfServerIsActive(onFinish) == false)
        {
            return;
        }

        WWW www = new WWW(url);
        StartCoroutine(SendData(www, onUpdate, onFinish));
    }

    /// <summary>
    /// Generic send form function
    /// </summary>
    public void Execute(string url, WWWForm form, Action<float> onUpdate, ServerEventHandler onFinish)
    {
		
        // With no active server, onFinish is invoked synchronously, before Execute returns.
        if (CheckIfServerIsActive(onFinish) == false)
        {
            return;
        }

        // A null form issues a GET request; otherwise the form is posted.
        WWW www = form == null ? new WWW(url) : new WWW(url, form);

        StartCoroutine(SendData(www, onUpdate, onFinish));
    }

    /// <summary>
    /// Polls once per frame until the request finishes or an error appears. Progress shows upload
    /// progress until download progress rises above zero. onFinish runs once, with either the error
    /// text or the response text, together with the raw bytes.
    /// </summary>
    private IEnumerator SendData(WWW www, Action<float> onUpdate, ServerEventHandler onFinish)
    {
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (onUpdate != null)
            {
                onUpdate(www.progress > 0.0f ? www.progress : www.uploadProgress);
            }
            yield return null;
        }
        if (www.error != null)
        {
            onFinish(false, www.error, www.bytes);
        }
        else
        {
            onFinish(true, www.text, www.bytes);
        }
    }

    private IEnumerator SendData(WWW www, Action<float> onUpdate, Action<bool, Texture2D> onFinish)
    {
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (onUpdate != null)
            {
                onUpdate(www.progress > 0.0f ? www.progress : www.uploadProgress);
            }
            yield return null;
        }
        if (www.error != null)
        {
            onFinish(false, www.texture);
        }
        else
        {
            onFinish(true, www.texture);
        }
    }

    /// <summary>
    /// md5 of id and score
    /// </summary>
    /// <param name="strToEncrypt"></param>
    /// <returns></returns>
    public string Md5Sum(string strToEncrypt)
    {
        // Hashes the UTF-8 bytes with MD5 and returns lowercase hex. MD5 always yields 16 bytes,
        // so the hex string is already 32 characters long and PadLeft never changes it.
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hashed bytes back to a string (base 16)
        string hashString = BitConverter.ToString(hashBytes).Replace("-", string.Empty);

        return hashString.ToLower().PadLeft(32, '0');
    }

    /// <summary>
    /// go through the servers and find one along which the friends functionality works
    /// </summary>
    private void FindActiveServer()
    {
        // All probes run at once. The first response to arrive without error wins, whatever its
        // place in the list, and later successes are ignored because the address is already set.
        // Until some probe finishes, every request fails through CheckIfServerIsActive.
        for (int i = 0; i < ServerAddresses.Count; i++)
        {
            WWW www = new WWW(ServerAddresses[i]);
            StartCoroutine(CheckServer(www, (success, url) =>
            {
                if (success && string.IsNullOrEmpty(ActiveServerAddress))
                {
                    ActiveServerAddress = url;
                }
            }));
        }
    }

    /// <summary>
    /// Waits frame by frame like SendData but reports no progress. It returns the probed URL
    /// together with the outcome.
    /// </summary>
    private IEnumerator CheckServer(WWW www, Action<bool, string> onFinish)
    {
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }
        if (www.error != null)
        {
            onFinish(false, www.url);
        }
        else
        {
            onFinish(true, www.url);
        }
    }

    /// <summary>
    /// Called before every request. On failure it invokes callback itself, so callers only need to
    /// return.
    /// </summary>
    private bool CheckIfServerIsActive(ServerEventHandler callback)
    {
        if (string.IsNullOrEmpty(ActiveServerAddress))
        {
            callback(false, "No Active server", null);
            return false;
        }
        return true;
    }

    private bool CheckIfServerIsActive(Action<bool, Texture2D> callback)
    {
        if (string.IsNullOrEmpty(ActiveServerAddress))
        {
            callback(false, null);
            return false;
        }
        return true;
    }

}

/// <summary>
/// succeed is false on a transport error or when no server is active. text then holds the error
/// message, and data holds the response bytes, or null when no request was made.
/// </summary>
public delegate void ServerEventHandler(bool succeed, string text, byte[] data);

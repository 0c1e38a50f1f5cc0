/*
 * Checks the prefs helpers and two event helpers. Attribute-marked fields are saved by SavePrefs
 * and read back by LoadPrefs, under keys taken from an explicit name, the type name or an IPath
 * prefix. PrefsExtension picks its typed getters and setters by value type, EventPriority orders
 * its listeners and drops one-shots, and RefreshController keeps a list per context.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AIUnityToolsTests : GameTest
{
    /// <summary>
    /// One field per stored type. Each attribute's value is what LoadPrefs gives when the key is
    /// missing, and editorOnly carries the editor-only attribute.
    /// </summary>
    public class Options
    {
        [AutoPlayerPreff("explicit.count", 3)] public int count;
        [AutoPlayerPreff(0.5f)] public float volume;
        [AutoPlayerPreff("nick")] public string nick;
        [AutoPlayerPreff(true)] public bool music;
        [AutoEditorPreff(7)] public int editorOnly;
    }

    /// <summary>
    /// The path "ui" replaces the type name as the key prefix, so volume is stored under ui.volume.
    /// </summary>
    public class PathOptions : IPath
    {
        public string path { get { return "ui"; } }
        [AutoPlayerPreff(1)] public int volume;
    }

    [Fact]
    public void AttributePrefsSaveAndLoadAcrossARestart()
    {
        var saved = new Options { count = 9, volume = 0.25f, nick = "ace", music = false, editorOnly = 42 };
        saved.SavePrefs();
        new PathOptions { volume = 4 }.SavePrefs();
        // The restart sits between saving and loading, so the loaded values can only come from
        // stored prefs.
        Restart();

        // editorOnly starts at 5, so a 5 after LoadPrefs shows the saved 42 never came back.
        var loaded = new Options { editorOnly = 5 };
        loaded.LoadPrefs();
        Assert.Equal(9, loaded.count);
        Assert.Equal(0.25f, loaded.volume);
        Assert.Equal("ace", loaded.nick);
        Assert.False(loaded.music);
        Assert.Equal(5, loaded.editorOnly);
        // Key naming: explicit name, TypeName.field, path.field; editor prefs are not written outside the editor.
        Assert.Equal(9, PlayerPrefs.GetInt("explicit.count"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Options.volume"));
        Assert.Equal(4, PlayerPrefs.GetInt("ui.volume"));
        Assert.False(PlayerPrefs.HasKey("Options.editorOnly"));

        // A null string is kept as an empty one, and the fields after it are still saved.
        new Options { nick = null, music = true }.SavePrefs();
        loaded.LoadPrefs();
        Assert.Equal("", loaded.nick);
        Assert.True(loaded.music);
    }

    [Fact]
    public void MissingPrefsLoadTheDefaults()
    {
        // Nothing was saved in this test, so each field takes its attribute's default.
        var loaded = new Options();
        loaded.LoadPrefs();
        Assert.Equal(3, loaded.count);
        Assert.Equal("nick", loaded.nick);
        Assert.True(loaded.music);
    }

    [Fact]
    public void PrefsExtensionStoresBoolsAsLettersAndPicksTheGetterByTheDefault()
    {
        // A true bool is stored as the string "t". The stored "yes" is not that letter, so GetBool
        // gives false even with a true default.
        PrefsExtension.SetBool("b", true);
        Assert.Equal("t", PlayerPrefs.GetString("b"));
        PlayerPrefs.SetString("b", "yes");
        Assert.False(PrefsExtension.GetBool("b", true));
        PrefsExtension.Set("n", 12);
        // A double is not one of the handled types, so Set writes no key for it.
        PrefsExtension.Set("skipped", 1.5);
        Assert.False(PlayerPrefs.HasKey("skipped"));
        Assert.Equal(12, PrefsExtension.Get("n", 0));
        // The getter follows the default's type: a long default gives null, although the key holds
        // the int 12.
        Assert.Null(PrefsExtension.Get("n", 0L));
        // The editor flag works both ways: what SetInt writes with it, GetInt reads back with it.
        PrefsExtension.SetInt("e", 1, editor: true);
        Assert.Equal(1, PrefsExtension.GetInt("e", 0, editor: true));
    }

    [Fact]
    public void EventPriorityRunsLowestFirstAndOneShotsOnce()
    {
        var log = new List<string>();
        var ev = new EventPriority();
        // Priorities 5, 1 and 0 are added out of order, and the middle one is a one-shot.
        ev.AddListener(() => log.Add("late"), 5);
        ev.AddListener(() => log.Add("once"), 1, true);
        ev.AddListener(() => log.Add("early"), 0);
        ev.Invoke();
        // The two extra actions wrap each listener, and the one-shot is already gone. This call
        // therefore logs "<", "early", ">", "<", "late", ">", which with the first call's three
        // entries makes nine.
        ev.Invoke(() => log.Add("<"), () => log.Add(">"));
        Assert.Equal(new[] { "early", "once", "late", "<", "early", ">", "<", "late", ">" }, log);
        ev.RemoveAllListeners();
        // With no listeners left nothing is logged, so the count stays at nine.
        ev.Invoke();
        Assert.Equal(9, log.Count);
    }

    [Fact]
    public void RefreshRunsStaticActionsFirstThenObjectsInOrder()
    {
        var log = new List<string>();
        object a = new object(), b = new object();
        var context = new RefreshContext { id = 100 };
        System.Action stat = () => log.Add("static");
        RefreshController.Add(a, () => log.Add("a"), context);
        RefreshController.Add(b, () => log.Add("b"), context);
        // The same static action is added twice but runs once, ahead of the object actions, which
        // keep the order they were added in.
        RefreshController.AddStatic(stat, context);
        RefreshController.AddStatic(stat, context);
        RefreshController.Refresh(context);
        Assert.Equal(new[] { "static", "a", "b" }, log);

        log.Clear();
        // Removing object a and the static action leaves only b's action to run.
        RefreshController.Remove(a, context);
        RefreshController.RemoveStatic(stat, context);
        RefreshController.Refresh(context);
        Assert.Equal(new[] { "b" }, log);
        // Context 101 was never registered, so Refresh throws rather than doing nothing.
        Assert.Throws<KeyNotFoundException>(() => RefreshController.Refresh(new RefreshContext { id = 101 }));
    }
}

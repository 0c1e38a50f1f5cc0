/*
 * Runs the start scene through the player harness and checks menu navigation, the back-action
 * history, pop-ups and the wiring from panel names to fields. Navigation is driven by tap and key
 * commands through Run, while the history and pop-ups are called directly on the GUIManager and
 * GUIPopUpManager singletons. Separate classes build bare game objects to check panel tweens and
 * toggle groups without the GUI scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : PlayerTest
{
    /// <summary>
    /// These are the screens reachable from the main menu plus the quit prompt; none may be visible
    /// at start.
    /// </summary>
    static readonly string[] Screens = { "Panel Garage", "Panel Ride", "Panel Shop", "Panel Settings", "Panel Friends", "Panel Quit" };

    [Fact]
    public void StartOpensTheMainMenuWithTheNewPlayersCash()
    {
        Assert.True(Shown("GUI/Panel Main Menu"));
        Assert.True(Shown("GUI/Panel Main Bar"));
        foreach (var screen in Screens)
            Assert.False(Shown("GUI/" + screen), screen);
        Assert.False(Shown("GUI/Panel Back"));
        // A new player starts with 100 cash, shown as plain digits.
        Assert.Equal("100", Find("GUI/Panel Main Bar/textCash").GetComponent<Text>().text);
    }

    [Fact]
    public void MenuButtonsOpenTheirScreensAndBackReturns()
    {
        var buttons = new Dictionary<string, string> { { "buttonGarage", "Panel Garage" }, { "buttonRide", "Panel Ride" }, { "buttonShop", "Panel Shop" }, { "buttonSettings", "Panel Settings" }, { "buttonFriends", "Panel Friends" } };
        foreach (var pair in buttons)
        {
            Run("tap GUI/Panel Main Menu/" + pair.Key);
            Assert.True(Shown("GUI/" + pair.Value), pair.Value);
            Assert.False(Shown("GUI/Panel Main Menu"));
            Assert.True(Shown("GUI/Panel Back"));
            // Garage is left with the Back panel's button and the other screens with Escape, so
            // both back paths are covered; each must restore the MainMenu state.
            Run(pair.Key == "buttonGarage" ? "tap GUI/Panel Back/button" : "key Escape");
            Assert.True(Shown("GUI/Panel Main Menu"), "back from " + pair.Value);
            Assert.False(Shown("GUI/" + pair.Value));
            Assert.Equal(GUIManager.GUIstate.MainMenu, GUIManager.instance.State);
        }
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksToQuit()
    {
        Run("key Escape");
        Assert.True(Shown("GUI/Panel Quit"));
        Run("tap GUI/Panel Quit/buttonBack");
        Assert.True(Shown("GUI/Panel Main Menu"));
        Assert.False(Shown("GUI/Panel Quit"));
        Run("key Escape");
        Run("tap GUI/Panel Quit/buttonQuit");
        // Quitting is checked through the recorded quit request.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BackHistoryKeepsTheFloorAndIgnoresPushesWhileGoingBack()
    {
        var gui = GUIManager.instance;
        var log = new List<string>();
        gui.OpenShop();
        // Appends to the shop's own back entry instead of pushing a new one, so it runs when the
        // shop closes.
        gui.AddeToLastBackAcction(() => log.Add("shop extra"));
        // This action pushes while it is being replayed. The test expects that push to be ignored,
        // since "pushed while back" never reaches the log.
        gui.PushAction(() => { log.Add("replayed"); gui.PushAction(() => log.Add("pushed while back")); });
        gui.PushNullAction();
        // One Back passes the null entry and runs the pushed action.
        gui.BackAction();
        Assert.Equal(new[] { "replayed" }, log);
        gui.BackAction();
        // The second Back runs the shop's appended action, yet the state stays Shop.
        Assert.Equal(new[] { "replayed", "shop extra" }, log);
        Assert.Equal(GUIManager.GUIstate.Shop, gui.State);
        // With every back action removed, two Backs reach the main menu and the stack keeps
        // exactly one entry, the floor.
        gui.RemoveAllBackActions();
        gui.BackAction();
        gui.BackAction();
        Assert.Equal(GUIManager.GUIstate.MainMenu, gui.State);
        Assert.Single(gui.stackAction);
    }

    [Fact]
    public void DisableAllShowsOnlyTheExcludedPanels()
    {
        var popUps = GUIPopUpManager.instance;
        popUps.OpenAntyaliasingInfo();
        Run("wait 1");
        Assert.True(Shown("GUI/Panel Pop Up/Panel Antyaliasing"));
        Assert.False(Shown("GUI/Panel Pop Up/Panel No Cash"));
        // Hides the pop-ups except the ones the arguments exclude; the antialiasing panel is not
        // among them.
        popUps.DisableAll(true, false, null);
        Assert.False(Shown("GUI/Panel Pop Up/Panel Antyaliasing"));
    }

    [Fact]
    public void PanelNamesWireToFieldsByTitleCase()
    {
        // The first word's initial is lowercased, later words are title-cased, and spaces are
        // dropped even when doubled. A single word is fully lowercased, so "MainMenu" becomes
        // "mainmenu", and null gives null.
        Assert.Equal("panelMainMenu", GUIPanelsContainer.TitleCaseString("Panel  Main Menu"));
        Assert.Equal("mainmenu", GUIPanelsContainer.TitleCaseString("MainMenu"));
        Assert.Null(GUIPanelsContainer.TitleCaseString(null));
        // Panel fields are filled by matching the converted object names, keeping the names' own
        // spelling.
        Assert.Same(Find("GUI/Panel Leadderboard").GetComponent<GUIPanel>(), GUIManager.instance._panels.panelLeadderboard);
        Assert.Same(Find("GUI/Panel Pop Up/Panel Connection Faild").GetComponent<GUIPanel>(), GUIPopUpManager.instance.popUpPanels.panelConnectionFaild);
    }
}

public class PanelAnimationTests : GameTest
{
    [Fact]
    public void ShowingAndHidingPlaysTheTweensOverFramesAndInstantSkips()
    {
        var go = new GameObject("panel", typeof(RectTransform));
        var scale = go.AddComponent<GTweenScale>();
        scale.from = Vector3.zero;
        scale.to = Vector3.one;
        scale.time = 0.5f;
        go.AddComponent<GTweenController>();
        var panel = go.AddComponent<GUIPanel>();
        // Instant deactivation hides the object at once without playing the tween.
        panel.Deactivate(true);
        Assert.False(go.activeSelf);

        panel.Activate();
        // After 0.2 s of a 0.5 s scale tween from zero to one, the scale has only partly grown.
        PlayerLoop.Run(0.2f);
        Assert.True(go.activeSelf);
        Assert.InRange(go.transform.localScale.x, 0.05f, 0.95f);
        PlayerLoop.Run(0.5f);
        Assert.Equal(1f, go.transform.localScale.x, 3);

        panel.Deactivate();
        // An animated Deactivate keeps the object active for a frame and disables it once the 0.5
        // s tween has finished.
        PlayerLoop.RunFrame();
        Assert.True(go.activeSelf);
        PlayerLoop.Run(0.5f);
        Assert.False(go.activeSelf);

        // Instant activation jumps straight to the tween's end scale.
        panel.Activate(instant: true);
        Assert.Equal(1f, go.transform.localScale.x, 3);
        panel.Deactivate(instant: true);
        Assert.False(go.activeSelf);
    }
}

public class ToggleGroupTests : GameTest
{
    [Fact]
    public void ATappedToggleIsTheGroupsOneSelection()
    {
        var group = new GameObject("group").AddComponent<GToggleGroup>();
        for (int i = 0; i < 3; i++)
        {
            var t = new GameObject("t" + i).AddComponent<GToggle>();
            t.transform.SetParent(group.transform);
            // Toggles report enumIndex rather than their position, so tapping the second and third
            // toggles reports 10 and 20.
            t.enumIndex = i * 10;
            group.toggles.Add(t);
            t.AttachToToggleGroup(group);
        }
        var selected = new List<int>();
        group.onSelect = selected.Add;
        // Clicks go through pointer input so the toggle's own click handling drives the group.
        UnityEngine.EventSystems.PointerInput.Click(group.toggles[1].gameObject);
        Assert.True(group.toggles[1].state);
        UnityEngine.EventSystems.PointerInput.Click(group.toggles[2].gameObject);
        // Selecting another toggle turns the previous one off.
        Assert.False(group.toggles[1].state);
        Assert.True(group.toggles[2].state);
        Assert.Equal(new[] { 10, 20 }, selected);

        // This group has no game object; toggles join it through AttachToToggleGroup.
        var auto = new AutoGToggleGroup();
        var a = new GameObject("a").AddComponent<GToggle>();
        var b = new GameObject("b").AddComponent<GToggle>();
        a.enumIndex = 1; b.enumIndex = 2;
        a.AttachToToggleGroup(auto);
        b.AttachToToggleGroup(auto);
        int chosen = -1;
        auto.onSelect = i => chosen = i;
        // Select takes an enum value, not a list position.
        auto.Select(2);
        Assert.True(b.state);
        Assert.Equal(2, chosen);
        // Setting a toggle's state directly also updates the group, turning the other toggle off
        // and changing currentEnumValue.
        a.state = true;
        Assert.False(b.state);
        Assert.Equal(1, auto.currentEnumValue);
    }

    class Tabs
    {
        /// <summary>
        /// Fields that share the key "tabs" are tied to this group, and each indexer's number
        /// becomes that toggle's enum index.
        /// </summary>
        [AutoGToogleGroupSetup("tabs")] public AutoGToggleGroup group = new AutoGToggleGroup();
        [AutoGToogleIndexer("tabs", 0)] public GToggle first;
        [AutoGToogleIndexer("tabs", 1)] public GToggle missing;
        [AutoGToogleIndexer("tabs", 2)] public GToggle last;
    }

    [Fact]
    public void TheGroupSetupSkipsAnUnassignedToggleAndSetsUpTheRest()
    {
        var tabs = new Tabs { first = new GameObject("first").AddComponent<GToggle>(), last = new GameObject("last").AddComponent<GToggle>() };
        // Setup skips the unassigned field, so the group holds only first and last, and last gets
        // index 2 rather than its position 1.
        AutoGToogleGroupSetup.Setup(tabs);
        Assert.Equal(new[] { tabs.first, tabs.last }, tabs.group.toggles);
        Assert.Equal(2, tabs.last.enumIndex);
        tabs.group.Select(2);
        Assert.True(tabs.last.state);
        Assert.Equal(2, tabs.group.currentEnumValue);
    }
}

/*
 * Tests the daily action list and the profiles. It covers reordering and its command guards,
 * moving to an action's page and back, adding, deleting, saving and loading profiles, and BotCore
 * following the selected profile. Each test instance builds its own container or temporary file,
 * so tests never see each other's profiles.
 */
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using BRIDATEC.MVVM.Models;
using BRIDATEC.MVVM;
using BRIDATEC.MVVM.Services;
using BRIDATEC.MVVM.ViewModels;

namespace BRIDATEC.Tests;

public class DailySettingsTests
{
    private readonly IServiceProvider _services = App.Build();

    private DailySettingsViewModel Daily => _services.GetRequiredService<DailySettingsViewModel>();

    [Fact]
    public async Task UpAndDownMoveTheActionAndRenumber()
    {
        // A snapshot of the starting order, because the moves reorder DailyActions itself; the
        // default profile holds three actions.
        var actions = Daily.BotCore.DailyActions.ToList();

        // Moving the third action up swaps it with the second, giving 0,2,1, and priorities are
        // renumbered 1 to 3.
        await Daily.ActionUp(actions[2]);
        Assert.Equal([actions[0], actions[2], actions[1]], Daily.BotCore.DailyActions);
        Assert.Equal([1, 2, 3], Daily.BotCore.DailyActions.Select(a => a.Priority));

        // From 0,2,1, moving action 0 down gives 2,0,1.
        await Daily.ActionDown(actions[0]);
        Assert.Equal([actions[2], actions[0], actions[1]], Daily.BotCore.DailyActions);
        Assert.Equal([1, 2, 3], Daily.BotCore.DailyActions.Select(a => a.Priority));
    }

    [Fact]
    public void UpAndDownAreDisabledAtTheEnds()
    {
        var actions = Daily.BotCore.DailyActions;

        // Up is refused for the first action and for one not in the list; down is refused for the
        // last.
        Assert.False(Daily.ActionUpCommand.CanExecute(actions[0]));
        Assert.False(Daily.ActionUpCommand.CanExecute(new BotAction()));
        Assert.True(Daily.ActionUpCommand.CanExecute(actions[1]));
        Assert.False(Daily.ActionDownCommand.CanExecute(actions[^1]));
        Assert.True(Daily.ActionDownCommand.CanExecute(actions[0]));
    }

    [Fact]
    public async Task OpensTheActionsPageAndGoesBack()
    {
        var navigation = _services.GetRequiredService<NavigationService>();
        var action = Daily.BotCore.DailyActions[1];

        // Records the action as SelectedAction and shows a new DailySettingsItemViewModel that
        // reads it.
        await Daily.GoToActionItem(action);

        Assert.Same(action, Daily.SelectedAction);
        var page = Assert.IsType<DailySettingsItemViewModel>(navigation.CurrentView);
        Assert.Same(action, page.BotAction);
        // Going back must show the same singleton DailySettingsViewModel again.
        await page.GoBack(action);
        Assert.Same(Daily, navigation.CurrentView);
    }
}

public class ProfileTests
{
    /// <summary>
    /// A fresh, empty folder, so the first ProfileService finds no file and starts with one default
    /// profile.
    /// </summary>
    private readonly string _file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "profiles.json");

    [Fact]
    public void AddAndDeleteKeepTheLastProfile()
    {
        var profiles = new ProfileService(_file);
        var first = profiles.SelectedProfile;

        // The new profile is selected and gets the three default actions.
        profiles.AddProfile();
        Assert.Equal(2, profiles.Profiles.Count);
        Assert.NotSame(first, profiles.SelectedProfile);
        Assert.Equal(3, profiles.SelectedProfile.DailyActions.Count);

        // Deleting the second profile selects the one before it. The next delete leaves the last
        // profile in place.
        profiles.DeleteProfile();
        Assert.Same(first, Assert.Single(profiles.Profiles));
        Assert.Same(first, profiles.SelectedProfile);

        profiles.DeleteProfile();
        Assert.Same(first, Assert.Single(profiles.Profiles));
    }

    [Fact]
    public void SavedProfilesLoadWithTheirActionOrder()
    {
        var profiles = new ProfileService(_file);
        profiles.AddProfile();
        // Moves the first action to the end, so the saved order differs from the default.
        profiles.SelectedProfile.DailyActions.Move(0, 2);
        profiles.Save();

        // The file now exists, so this constructor loads it instead of making a default profile.
        var loaded = new ProfileService(_file);

        Assert.Equal(profiles.Profiles.Select(p => p.Name), loaded.Profiles.Select(p => p.Name));
        Assert.Equal(profiles.Profiles[1].DailyActions.Select(a => a.Name), loaded.Profiles[1].DailyActions.Select(a => a.Name));
    }

    [Fact]
    public void BotCoreRunsTheSelectedProfilesActions()
    {
        var services = App.Build();
        var profiles = services.GetRequiredService<ProfileService>();
        var bot = services.GetRequiredService<BotCore>();
        var changed = new List<string?>();
        bot.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // Selecting the new profile must make BotCore raise its DailyActions change and return
        // that profile's own collection, not a copy.
        profiles.AddProfile();

        Assert.Same(profiles.Profiles[1].DailyActions, bot.DailyActions);
        Assert.Contains(nameof(BotCore.DailyActions), changed);
        profiles.SelectedProfile = profiles.Profiles[0];
        Assert.Same(profiles.Profiles[0].DailyActions, bot.DailyActions);
    }
}

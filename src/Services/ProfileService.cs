using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIDATEC.MVVM.Models;

namespace BRIDATEC.MVVM.Services;

public partial class ProfileService : ObservableObject
{
    private readonly string _filePath;

    [ObservableProperty] private ObservableCollection<Profile> profiles;

    /// <summary>
    /// The profile whose daily actions BotCore runs.
    /// </summary>
    [ObservableProperty] private Profile selectedProfile;

    /// <summary>
    /// Loads the profiles from the file, by default profiles.json beside the program; without a
    /// file there is one profile with the default daily actions.
    /// </summary>
    public ProfileService(string? filePath = null)
    {
        _filePath = filePath ?? Path.Combine(AppContext.BaseDirectory, "profiles.json");
        profiles = File.Exists(_filePath)
            ? JsonSerializer.Deserialize<ObservableCollection<Profile>>(File.ReadAllText(_filePath))!
            : [NewProfile("Default")];
        selectedProfile = profiles[0];
    }

    public void AddProfile()
    {
        var profile = NewProfile($"Profile {Profiles.Count + 1}");
        Profiles.Add(profile);
        SelectedProfile = profile;
    }

    /// <summary>
    /// Removes the selected profile and selects its neighbour; the last profile stays.
    /// </summary>
    public void DeleteProfile()
    {
        if (Profiles.Count < 2)
            return;

        var profile = SelectedProfile;
        var index = Profiles.IndexOf(profile);
        SelectedProfile = Profiles[index == 0 ? 1 : index - 1];
        Profiles.Remove(profile);
    }

    public void Save()
    {
        File.WriteAllText(_filePath, JsonSerializer.Serialize(Profiles));
    }

    private static Profile NewProfile(string name) => new()
    {
        Name = name,
        DailyActions = JsonSerializer.Deserialize<ObservableCollection<BotAction>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "DailyActions.json")))!
    };
}

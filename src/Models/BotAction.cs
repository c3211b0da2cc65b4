using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Models;

/// <summary>
/// One daily action: BotCore searches its template image on the screen and clicks where found.
/// </summary>
public partial class BotAction : ObservableObject
{
    [ObservableProperty] private string name = string.Empty;
    [ObservableProperty] private int priority;
    [ObservableProperty] private bool isEnabled;

    /// <summary>
    /// The template image, relative to the program's folder.
    /// </summary>
    [ObservableProperty] private string templateFile = string.Empty;
}

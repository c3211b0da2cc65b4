/*
 * A named profile that owns its own list of daily actions, which ProfileService saves and loads as
 * JSON.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Models;

public partial class Profile : ObservableObject
{
    [ObservableProperty] private string name = string.Empty;
    [ObservableProperty] private ObservableCollection<BotAction> dailyActions = [];
}

/*
 * Holds the latest status message and HP percentage, which services write and views bind to.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Services;

public partial class LogService : ObservableObject
{
    /// <summary>
    /// The latest message.
    /// </summary>
    [ObservableProperty] private string log = string.Empty;
    /// <summary>
    /// The tests expect 30 here for a bar whose first 30 of 100 columns are bright.
    /// </summary>
    [ObservableProperty] private int hpPercent;
}

using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Services;

public partial class CancellationService : ObservableObject
{
    [ObservableProperty] private bool botIsRunning;
    [ObservableProperty] private bool needToStop;
    [ObservableProperty] private bool needToPause;

    /// <summary>
    /// Asks the run to stop before its next action.
    /// </summary>
    public void Cancel()
    {
        NeedToStop = true;
    }

    /// <summary>
    /// Readies the next run.
    /// </summary>
    public void New()
    {
        NeedToStop = false;
        NeedToPause = false;
    }
}

namespace BRIDATEC.MVVM.ViewModels;

/// <summary>
/// No code names a hunt setting yet, so the screen holds none.
/// </summary>
public class HuntSettingsViewModel : Core.ViewModel
{
}

using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.Core;

/// <summary>
/// The base of every view model.
/// </summary>
public abstract class ViewModel : ObservableObject
{
}

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using BRIDATEC.Core;

namespace BRIDATEC.MVVM.Services;

public partial class NavigationService(IServiceProvider services) : ObservableObject
{
    /// <summary>
    /// The view model that the main window shows.
    /// </summary>
    [ObservableProperty] private ViewModel? currentView;

    public void NavigateTo<T>() where T : ViewModel
    {
        CurrentView = services.GetRequiredService<T>();
    }
}

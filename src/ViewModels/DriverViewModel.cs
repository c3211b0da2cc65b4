/*
 * Exposes InputService so the driver view can bind to its driver status.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class DriverViewModel(InputService inputService) : Core.ViewModel
{
    [ObservableProperty] private InputService inputService = inputService;
}

/*
 * Exposes LogService so the statistics view can bind to its log and HP percentage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class StatisticsViewModel(LogService logService) : Core.ViewModel
{
    [ObservableProperty] private LogService logService = logService;
}

/*
 * Shows the daily action the user picked and navigates back to the daily settings screen. The
 * constructor reads SelectedAction from the DailySettingsViewModel resolved through the app's
 * service provider, so that property must be set before this view model is created.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using BRIDATEC.MVVM.Models;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class DailySettingsItemViewModel : Core.ViewModel
{
    [ObservableProperty] private BotAction botAction;

    private NavigationService _navigationService;

    public DailySettingsItemViewModel(NavigationService navigationService)
    {
        _navigationService = navigationService;
        DailySettingsViewModel dailySettingsViewModel = App.Current.Services.GetRequiredService<DailySettingsViewModel>();
        BotAction = dailySettingsViewModel.SelectedAction;
    }

    [RelayCommand]
    public async Task GoBack(BotAction selectedBotAction)
    {
        // The parameter is not used: the command always navigates to DailySettingsViewModel.
        await Task.Run(() =>
        {
            _navigationService.NavigateTo<DailySettingsViewModel>();
        });
    }
}

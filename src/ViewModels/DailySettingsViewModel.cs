/*
 * Manages the ordered list of daily bot actions held by BotCore, letting the user move an action
 * up or down and open one for editing. Moving swaps the Priority values of an action and its
 * neighbour, rebuilds DailyActions sorted by Priority, and renumbers priorities from 1. Opening an
 * action stores it in SelectedAction before navigating, because DailySettingsItemViewModel reads
 * that property when it is constructed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BRIDATEC.MVVM.Models;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class DailySettingsViewModel : Core.ViewModel
{
    private NavigationService _navigationService;

    [ObservableProperty] private BotCore botCore;
    [ObservableProperty] private LogService logService;
    [ObservableProperty] private BotAction selectedAction;

    public DailySettingsViewModel(BotCore botCore, LogService logService, NavigationService navigationService)
    {
        BotCore = botCore;
        LogService = logService;
        _navigationService = navigationService;
    }

    [RelayCommand(CanExecute = nameof(ActionUpCanExecute))]
    public async Task ActionUp(BotAction botAction)
    {
        await Task.Run(() =>
        {
            if (!BotCore.DailyActions.Contains(botAction))
                return;

            var index = BotCore.DailyActions.IndexOf(botAction);

            if (index < 1)
                return;

            // Example: actions at index 0 and 1 with priorities 1 and 2 become 2 and 1, so sorting
            // puts the moved action first.
            BotCore.DailyActions.ElementAt(index).Priority--;
            BotCore.DailyActions.ElementAt(index - 1).Priority++;

            // OrderBy is a stable sort, so actions with equal priorities keep their current
            // relative order.
            BotCore.DailyActions = new ObservableCollection<BotAction>(BotCore.DailyActions.OrderBy(o => o.Priority));

            // Renumbering to 1..Count keeps priorities contiguous and matching positions, so the
            // next ±1 swap lands on the neighbour.
            for (int i = 0; i < BotCore.DailyActions.Count; i++)
                BotCore.DailyActions.ElementAt(i).Priority = i + 1;
        });
    }

    /// <summary>
    /// Allows moving up only from index 1 or later. IndexOf returns -1 for an action not in the
    /// list, which is also rejected, and any exception disables the command.
    /// </summary>
    private bool ActionUpCanExecute(BotAction botAction)
    {
        try
        {
            int index = BotCore.DailyActions.IndexOf(botAction);

            if (index < 1)
                return false;
        }
        catch
        {
            return false;
        }

        return true;
    }

    [RelayCommand(CanExecute = nameof(ActionDownCanExecute))]
    public async Task ActionDown(BotAction botAction)
    {
        await Task.Run(() =>
        {
            if (!BotCore.DailyActions.Contains(botAction))
                return;

            var index = BotCore.DailyActions.IndexOf(botAction);

            // An action at index Count - 1, the last one, cannot move down.
            if (index >= BotCore.DailyActions.Count - 1)
                return;

            BotCore.DailyActions.ElementAt(index).Priority++;
            BotCore.DailyActions.ElementAt(index + 1).Priority--;

            BotCore.DailyActions = new ObservableCollection<BotAction>(BotCore.DailyActions.OrderBy(o => o.Priority));

            for (int i = 0; i < BotCore.DailyActions.Count; i++)
                BotCore.DailyActions.ElementAt(i).Priority = i + 1;
        });
    }

    private bool ActionDownCanExecute(BotAction botAction)
    {
        try
        {
            // An action not in the list gives -1, which passes this check and leaves the command
            // enabled. The body's Contains check then makes it do nothing.
            if (BotCore.DailyActions.IndexOf(botAction) >= BotCore.DailyActions.Count - 1)
                return false;
        }
        catch
        {
            return false;
        }

        return true;
    }

    [RelayCommand]
    public async Task GoToActionItem(BotAction selectedBotAction)
    {
        SelectedAction = selectedBotAction;

        await Task.Run(() =>
        {
            _navigationService.NavigateTo<DailySettingsItemViewModel>();
        });
    }
}

/*
 * Sends the typed message through the user service on a thread-pool task and logs each step
 * through the log service. On success, it keeps the sent text as the last message and clears the
 * input.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Threading.Tasks;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class ContactsViewModel : Core.ViewModel
{
    LogService logService;
    UserService userService;

    [ObservableProperty] private string message;
    [ObservableProperty] private bool lastMessageExists;
    [ObservableProperty] private string lastMessage;

    public ContactsViewModel(LogService logService, UserService userService)
    {
        this.logService = logService;
        this.userService = userService;
    }

    [RelayCommand]
    public async Task SendMessage()
    {
        try
        {
            await Task.Run(() =>
            {
                logService.Log = "Sending a message";

                if (userService.SendMessage(Message))
                {
                    LastMessageExists = true;
                    // LastMessage is assigned before Message is cleared, so it receives the same
                    // text that was passed to SendMessage.
                    LastMessage = Message;
                    Message = string.Empty;
                    logService.Log = "The message has been sent";
                }
                else
                    logService.Log = "Error";
            });
        }
        catch { }
    }
}

/*
 * Drives a desktop bot's main window. It installs Home/End hotkeys through an input-interception
 * driver, starts and stops a long-running BotCore loop, signs users in and out, opens web pages,
 * downloads and launches an update, and switches views. Run and Stop coordinate only through the
 * shared CancellationService flags: Run claims BotIsRunning under a lock and resets every flag in
 * its finally block, while Stop only requests cancellation. The profile is saved before each run
 * and again when the main window closes.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using InputInterceptorNS;
using Microsoft.Extensions.DependencyInjection;
using BRIDATEC.Core;
using BRIDATEC.MVVM.Models;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class MainViewModel : ViewModel
{

    /// <summary>
    /// Holds the BotCore task that Run starts; it is only assigned and awaited inside Run.
    /// </summary>
    private Task task;
    /// <summary>
    /// Guards the check-and-set of BotIsRunning in Run.
    /// </summary>
    private object locker = new object();

	#region ObservableProperties

	[ObservableProperty] private GameService gameService;

	[ObservableProperty] private LogService logService;

    [ObservableProperty] private InputService inputService;

    [ObservableProperty] private NavigationService navigationService;

	[ObservableProperty] private UserService userService;

	[ObservableProperty] private CancellationService cancellationService;

	[ObservableProperty] private ProfileService profileService;

	[ObservableProperty] private string fieldLogin = string.Empty;
    [ObservableProperty] private string fieldPassword = string.Empty;

	/// <summary>
	/// Resolved from the application's service container when the view model is created, not passed
	/// to the constructor like the other services.
	/// </summary>
	[ObservableProperty] private BotCore botCore = App.Current.Services.GetRequiredService<BotCore>();

    #endregion ObservableProperties
    /// <summary>
    /// The hooks are installed only when the driver is initialized, so without it the Home/End
    /// hotkeys never fire but the buttons still work. App.Current.MainWindow must already exist
    /// when this runs, because its Closing event is subscribed here.
    /// </summary>
    public MainViewModel(LogService logService, NavigationService navigationService, GameService gameService, InputService inputService,
        CancellationService cancellationService, UserService userService, ProfileService profileService)
    {
        NavigationService = navigationService;
        GameService = gameService;
		LogService = logService;
        // This writes the backing field directly, so unlike the neighbouring assignments it raises
        // no property-changed notification.
        this.cancellationService = cancellationService;
        InputService = inputService;
        UserService = userService;
        this.profileService = profileService;

        if (InputService.IsInitialized)
        {
            InputService.MouseHook = new MouseHook(MouseCallback);
            InputService.KeyboardHook = new KeyboardHook(KeyCallback);
        }

        App.Current.MainWindow.Closing += MainWindow_Closing;
    }

    /// <summary>
    /// Save errors are swallowed so that closing the window is never blocked.
    /// </summary>
    private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            ProfileService.Save();
        }
        catch
        {
        }
    }

    /// <summary>
    /// The driver checks return before the lock, so a rejected start leaves BotIsRunning untouched.
    /// </summary>
    [RelayCommand] public async Task Run()
	{
        if (!InputService.IsDriverInstalled)
        {
            LogService.Log = "Driver not installed";
            return;
        }

        if (!InputService.IsInitialized)
        {
            LogService.Log = "Driver not initialized";
            return;
        }

        // The hotkey runs this on another thread than the button, so the check and the set are one step.
        lock (locker)
        {
            if (CancellationService.BotIsRunning)
                return;
            CancellationService.BotIsRunning = true;
        }

		// Clears stop or pause requests left over from earlier runs before the bot starts.
		CancellationService.NeedToStop = false;
		CancellationService.NeedToPause = false;


        LogService.Log = "Saving settings";
        try
        {
            // If saving fails, the run continues with the settings held in memory.
            ProfileService.Save();
        }
        catch
        {
            // ignored
        }

        LogService.Log = "Preparation";
        try
        {
			await Task.Run(() =>
            {
                NavigationService.NavigateTo<StatisticsViewModel>();
            });

            // Falls back to the first listed game when none is selected or its window handle is
            // zero. For example, with two running games and no selection, GameList[0] is chosen.
            // The return on an empty list still goes through finally, so the flags are reset.
            if (GameService.SelectedGame == null || GameService.SelectedGame.MainWindowHandle == IntPtr.Zero)
            {
                if(GameService.GameList.Count > 0)
                {
                    GameService.SelectedGame = GameService.GameList[0];
                }
                else
                {
                    LogService.Log = "Game is not running";
                    return;
                }
            }
                
			InputService.SetEmulatorWindowForeground();
			// LongRunning asks for a dedicated thread, so the blocking BotCore.Run does not occupy
			// a pool thread. An exception thrown inside it reaches the await and is logged by the
			// catch below.
			task = Task.Factory.StartNew(() => { BotCore.Run(); }, TaskCreationOptions.LongRunning);
			await task;

			LogService.Log = "Done";
        }
        catch
        {
            LogService.Log = "Run error";
        }
		finally
		{
			// The cancellation state is renewed before BotIsRunning is cleared, so a Run that gets
			// past the lock afterwards starts from reset state.
			CancellationService.New();
			CancellationService.BotIsRunning = false;
			CancellationService.NeedToPause = false;
			CancellationService.NeedToStop = false;
        }
    }


	[RelayCommand] public async Task Stop()
	{
		// Does nothing when no run is active or a stop is already requested. It does not wait for
		// the bot to finish; Run's finally block clears the flags once BotCore returns.
		if (!CancellationService.BotIsRunning || CancellationService.NeedToStop)
			return;

		await Task.Run(() =>
		{
			try
			{
				CancellationService.Cancel();
			}
			catch
			{
				//ignore
			}
		});
	}

    [RelayCommand] public async Task Login()
    {
        try
        {
            // The credential fields are cleared only after a successful sign-in, so after a
            // failure they stay filled for a retry.
            await UserService.TryAuthAsync(FieldLogin, FieldPassword);
            if(UserService.User.IsLoggedIn)
            {
                FieldLogin = string.Empty;
                FieldPassword = string.Empty;
            }
        }
        catch
        {
            LogService.Log = "Login error";
        }
        
    }

    [RelayCommand] public async Task Logout()
    {
        try
        {
			// Logging out when no one is signed in is a no-op.
			if (!UserService.User.IsLoggedIn)
				return;
            await UserService.Logout();
		}
		catch
        {
            LogService.Log = "Logout error";
        }

	}

	[RelayCommand] public async Task CyletixHome()
    {
        await Task.Run(() =>
        {
            try
            {
				using Process newProcess = new();
				// Shell execution hands the address to the operating system, which opens it in the
				// default browser.
				newProcess.StartInfo.UseShellExecute = true;
				newProcess.StartInfo.FileName = "https://cyletix.example/home";
                newProcess.Start();	
			}
            catch
            {
                //ignore
            }
        });
    }

	[RelayCommand] public async Task CyletixBuyPage()
	{
		await Task.Run(() =>
		{
			try
			{
				using Process newProcess = new();
				newProcess.StartInfo.UseShellExecute = true;
				newProcess.StartInfo.FileName = "https://cyletix.example/nc-bot/buy";
				newProcess.Start();
			}
			catch
			{
				//ignore
			}
		});
	}

	[RelayCommand] public async Task CyletixRegistrationPage()
	{
		await Task.Run(() =>
		{
			try
			{
				using Process newProcess = new();
				newProcess.StartInfo.UseShellExecute = true;
				newProcess.StartInfo.FileName = "https://cyletix.example/register";
				newProcess.Start();
			}
			catch
			{
				//ignore
			}
		});
	}

	[RelayCommand] public async Task DownloadUpdate()
	{
		try
		{
			// The whole download runs on a pool thread because WebClient.DownloadFile blocks. The
			// file name comes from the user's version with dots replaced, so "1.2.3" gives
			// CyleTix_NC_Bot_1_2_3.exe in the temp folder.
			await Task.Run(() =>
			{
				LogService.Log = "Preparing for the download";
				using WebClient webClient = new();
				string tempPath = Path.GetTempPath();
				string fileName = $"CyleTix_NC_Bot_{UserService.User.StandartFileVersion.Replace(".", "_")}.exe";

				LogService.Log = "Downloading";
				webClient.DownloadFile($"https://cyletix.example/files/{fileName}", Path.Combine(tempPath, fileName));

				LogService.Log = "Launching the update";
				try
				{
					using Process newProcess = new();
					newProcess.StartInfo.UseShellExecute = true;
					newProcess.StartInfo.FileName = Path.Combine(tempPath, fileName);
					newProcess.Start();
				}
				catch
				{
					LogService.Log = "Update launch error";
					// If the downloaded file cannot be started, the application stays open.
					return;
				}

				LogService.Log = "Closing the application";

				try
				{
					// Kills every process whose name matches the app domain's friendly name,
					// ignoring any failure, then exits with code 1.
					foreach (var process in Process.GetProcessesByName(AppDomain.CurrentDomain.FriendlyName))
						process.Kill();
				}
				catch
				{
					//ignore
				}
				Environment.Exit(1);
			});

			
		}
		catch
		{
			//ignore
		}
    }

    #region NavigationCommands

	#region SettingsViews

	/// <summary>
	/// Each navigation command runs NavigateTo on a pool thread and awaits it.
	/// </summary>
	[RelayCommand] public async Task NavigateToMainSettingsView()
	{
		await Task.Run(() =>
        {
            NavigationService.NavigateTo<MainSettingsViewModel>();
        });
    }

	[RelayCommand] public async Task NavigateToHuntSettingsView()
	{
		await Task.Run(() =>
        {
            NavigationService.NavigateTo<HuntSettingsViewModel>();
        });
    }

    [RelayCommand] public async Task NavigateToDailySettingsView()
    {
		await Task.Run(() =>
        {
            NavigationService.NavigateTo<DailySettingsViewModel>();
        });
    }

	#endregion SettingsViews

    [RelayCommand] public async Task NavigateToStatisticsView()
	{
		await Task.Run(() =>
        {
            NavigationService.NavigateTo<StatisticsViewModel>();
        });
    }


    [RelayCommand] public async Task NavigateToContactsView()
	{
        await Task.Run(() =>
        {
            NavigationService.NavigateTo<ContactsViewModel>();
        });
    }

    [RelayCommand] public async Task NavigateToDriverView()
    {
        await Task.Run(() =>
        {
            NavigationService.NavigateTo<DriverViewModel>();
        });
    }

    #endregion NavigationCommands

    /// <summary>
    /// Called by the keyboard hook for each key stroke. Home starts a run and End stops it. The
    /// BotIsRunning checks here are only a quick filter, because Run re-checks under the lock and
    /// Stop re-checks its own conditions.
    /// </summary>
    private void KeyCallback(ref KeyStroke keyStroke)
    {
        if(keyStroke.Code == KeyCode.Home)
        {
            if (!CancellationService.BotIsRunning)
            {
                // The task is not awaited; Run logs its own errors.
                Task.Run(() => Run());
            }
        }

        if (keyStroke.Code == KeyCode.End)
        {
            if (CancellationService.BotIsRunning)
            {
                Task.Run(() => Stop());
            }
        }
    }

    /// <summary>
    /// Mouse strokes are registered with this hook but receive no handling.
    /// </summary>
    private void MouseCallback(ref MouseStroke mouseStroke) 
    {

    }
}

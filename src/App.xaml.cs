/*
 * Starts the WPF program. The constructor builds one dependency-injection container that holds the
 * services and view models. OnStartup then hands the primary screen's size to the screen capture
 * service and opens the main window with MainViewModel as its data context. Every registration
 * except DailySettingsItemViewModel is a singleton, so all view models resolved from Services
 * share one instance of each service and of its state.
 */
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using BRIDATEC.MVVM.Services;
using BRIDATEC.MVVM.ViewModels;
using BRIDATEC.MVVM.Views;

namespace BRIDATEC.MVVM;

public partial class App : Application
{
    /// <summary>
    /// Typed access to this App, so any code can reach Services; the cast holds only while the
    /// running Application is this class.
    /// </summary>
    public new static App Current => (App)Application.Current;

    public IServiceProvider Services { get; }

    public App()
    {
        var services = new ServiceCollection();
        services.AddSingleton<LogService>();
        services.AddSingleton<NavigationService>();
        services.AddSingleton<CancellationService>();
        services.AddSingleton<GameService>();
        services.AddSingleton<InputService>();
        services.AddSingleton<ScreenCaptureService>();
        services.AddSingleton<ImageProcessingService>();
        services.AddSingleton<ProfileService>();
        services.AddSingleton<UserService>();
        services.AddSingleton<BotCore>();
        services.AddSingleton<MainViewModel>();
        services.AddSingleton<MainSettingsViewModel>();
        services.AddSingleton<HuntSettingsViewModel>();
        // One instance: DailySettingsItemViewModel reads its SelectedAction.
        services.AddSingleton<DailySettingsViewModel>();
        // Made anew on each navigation, for the action selected then.
        services.AddTransient<DailySettingsItemViewModel>();
        services.AddSingleton<StatisticsViewModel>();
        services.AddSingleton<ContactsViewModel>();
        services.AddSingleton<DriverViewModel>();
        // Built in the constructor, before OnStartup runs, so Services is ready when startup
        // resolves from it.
        Services = services.BuildServiceProvider();
    }

    [DllImport("user32.dll")]
    private static extern int GetSystemMetrics(int index);

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // SM_CXSCREEN and SM_CYSCREEN: the primary screen in pixels.
        Services.GetRequiredService<ScreenCaptureService>().ScreenSize = new(GetSystemMetrics(0), GetSystemMetrics(1));

        // MainViewModel's constructor hooks MainWindow.Closing, so the window comes first.
        MainWindow = new MainWindow();
        // Resolving MainViewModel here also builds the singletons it depends on, on first use.
        MainWindow.DataContext = Services.GetRequiredService<MainViewModel>();
        MainWindow.Show();
    }
}

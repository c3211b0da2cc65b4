using Microsoft.Extensions.DependencyInjection;
using BRIDATEC.MVVM.Services;
using BRIDATEC.MVVM.ViewModels;

namespace BRIDATEC.MVVM;

/// <summary>
/// The tests' own App (the program's is WPF): DailySettingsItemViewModel reads App.Current.Services.
/// </summary>
public class App
{
    public static App Current { get; } = new();

    public IServiceProvider Services { get; private set; } = null!;

    /// <summary>
    /// Registers the program's WPF-free classes as the program's App does; the profiles live in a
    /// temporary file and the screen is the Xvfb screen that .ci/run starts.
    /// </summary>
    public static IServiceProvider Build()
    {
        var services = new ServiceCollection();
        services.AddSingleton<LogService>();
        services.AddSingleton<NavigationService>();
        services.AddSingleton<CancellationService>();
        services.AddSingleton<GameService>();
        services.AddSingleton<InputService>();
        services.AddSingleton(new ScreenCaptureService { ScreenSize = new(1280, 720) });
        services.AddSingleton<ImageProcessingService>();
        services.AddSingleton(new ProfileService(Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.json")));
        services.AddSingleton<UserService>();
        services.AddSingleton<BotCore>();
        services.AddSingleton<DailySettingsViewModel>();
        services.AddTransient<DailySettingsItemViewModel>();
        services.AddSingleton<ContactsViewModel>();
        return Current.Services = services.BuildServiceProvider();
    }
}

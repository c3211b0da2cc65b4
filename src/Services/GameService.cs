using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Services;

public partial class GameService : ObservableObject
{
    [ObservableProperty] private Process? selectedGame;

    /// <summary>
    /// The processes that have a main window, read each time it is asked for.
    /// </summary>
    public List<Process> GameList => Process.GetProcesses().Where(p => p.MainWindowHandle != IntPtr.Zero).ToList();
}

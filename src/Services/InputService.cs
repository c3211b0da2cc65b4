/*
 * Wraps the input driver and window focus. The constructor records whether the driver is installed
 * and initializes it only if it is. Click moves the cursor and clicks through MouseHook.
 */
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using InputInterceptorNS;

namespace BRIDATEC.MVVM.Services;

public partial class InputService : ObservableObject
{
    private readonly GameService _gameService;

    public InputService(GameService gameService)
    {
        _gameService = gameService;
        IsDriverInstalled = InputInterceptor.CheckDriverInstalled();
        IsInitialized = IsDriverInstalled && InputInterceptor.Initialize();
    }

    public bool IsDriverInstalled { get; }

    public bool IsInitialized { get; }

    [ObservableProperty] private MouseHook? mouseHook;
    [ObservableProperty] private KeyboardHook? keyboardHook;

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    public void SetEmulatorWindowForeground()
    {
        // Does nothing when no game process is selected.
        if (_gameService.SelectedGame != null)
            SetForegroundWindow(_gameService.SelectedGame.MainWindowHandle);
    }

    /// <summary>
    /// MouseHook must be assigned first, because Click dereferences it without a null check.
    /// </summary>
    public void Click(System.Drawing.Point point)
    {
        MouseHook!.SetCursorPosition(point.X, point.Y);
        MouseHook.SimulateLeftButtonClick();
    }
}

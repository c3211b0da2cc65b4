using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using InputInterceptorNS;

namespace BRIDATEC.MVVM.Services;

public partial class InputService(GameService gameService) : ObservableObject
{
    public bool IsDriverInstalled { get; } = InputInterceptor.CheckDriverInstalled();

    public bool IsInitialized { get; } = InputInterceptor.CheckDriverInstalled() && InputInterceptor.Initialize();

    [ObservableProperty] private MouseHook? mouseHook;
    [ObservableProperty] private KeyboardHook? keyboardHook;

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    public void SetEmulatorWindowForeground()
    {
        if (gameService.SelectedGame != null)
            SetForegroundWindow(gameService.SelectedGame.MainWindowHandle);
    }

    public void Click(System.Drawing.Point point)
    {
        MouseHook!.SetCursorPosition(point.X, point.Y);
        MouseHook.SimulateLeftButtonClick();
    }
}

// Stand-in for the library of the Interception input device driver (a device, not served here).
// It only holds the members that the program calls: it reports the driver installed and
// initialized, keeps the callbacks that the hooks are given, and keeps the cursor position and
// the clicks that it is sent instead of moving a real mouse.
using System.Drawing;

namespace InputInterceptorNS;

public enum KeyCode : ushort
{
    Home = 0x47,
    End = 0x4F
}

public struct KeyStroke
{
    public KeyCode Code;
}

public struct MouseStroke
{
}

public delegate void KeyStrokeCallback(ref KeyStroke keyStroke);

public delegate void MouseStrokeCallback(ref MouseStroke mouseStroke);

public static class InputInterceptor
{
    public static bool CheckDriverInstalled() => true;

    public static bool Initialize() => true;
}

public class KeyboardHook(KeyStrokeCallback callback)
{
    public KeyStrokeCallback Callback { get; } = callback;
}

public class MouseHook(MouseStrokeCallback callback)
{
    public MouseStrokeCallback Callback { get; } = callback;

    public Point Position { get; private set; }

    public List<Point> Clicks { get; } = [];

    public void SetCursorPosition(int x, int y) => Position = new Point(x, y);

    public void SimulateLeftButtonClick() => Clicks.Add(Position);
}

/*
 * Copies the primary screen from its top-left corner into a new bitmap and swaps it into Picture.
 */
using System.Drawing;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Services;

public partial class ScreenCaptureService : ObservableObject
{
    [ObservableProperty] private Bitmap picture = null!;

    /// <summary>
    /// The primary screen's size in pixels, handed over at start.
    /// </summary>
    public Size ScreenSize { get; set; }

    public void UpdatePicture()
    {
        var bitmap = new Bitmap(ScreenSize.Width, ScreenSize.Height);
        using (var graphics = Graphics.FromImage(bitmap))
            graphics.CopyFromScreen(0, 0, 0, 0, ScreenSize);

        // Picture is swapped first and the previous bitmap disposed after; on the first call
        // Picture is still null, hence the ?.
        var old = Picture;
        Picture = bitmap;
        old?.Dispose();
    }
}

// Replacement for OpenCvSharp.Extensions.BitmapConverter (the OpenCvSharp4.Extensions package is
// not served): copies a Bitmap into a Mat of 3 channels (24-bit) or 4 channels (any other
// format, read as 32-bit), row by row with the bitmap's stride.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenCvSharp.Extensions;

public static class BitmapConverter
{
    public static Mat ToMat(Bitmap bitmap)
    {
        var format = bitmap.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
        var channels = format == PixelFormat.Format24bppRgb ? 3 : 4;
        var mat = new Mat(bitmap.Height, bitmap.Width, MatType.CV_8UC(channels));
        var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, format);
        try
        {
            var row = new byte[bitmap.Width * channels];
            for (var y = 0; y < bitmap.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                Marshal.Copy(row, 0, mat.Ptr(y), row.Length);
            }
        }
        finally
        {
            bitmap.UnlockBits(data);
        }

        return mat;
    }
}

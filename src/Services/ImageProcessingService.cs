/*
 * Captures the screen through ScreenCaptureService, finds a template bitmap in a chosen region
 * with OpenCV's normalized correlation, and publishes the match position, score range and hit
 * count as observable properties. SimpleImageSearch runs under a lock, so concurrent calls cannot
 * interleave their writes to the shared result properties. It re-captures and retries every 100 ms
 * until a match is accepted or waitMS has passed, and it resets those properties on each attempt.
 * HPPercent measures the share of bright pixels in a fixed strip of the capture and writes it to
 * LogService.HpPercent.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using CommunityToolkit.Mvvm.ComponentModel;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using Point = OpenCvSharp.Point;

namespace BRIDATEC.MVVM.Services;

public partial class ImageProcessingService(ScreenCaptureService screenCaptureService, LogService logService)
    : ObservableObject
{
    /// <summary>
    /// Counts score cells above the threshold, not distinct matches, because the cells around one
    /// peak often also pass.
    /// </summary>
    [ObservableProperty] private int foundResultsCount;
    [ObservableProperty] private bool result;
    /// <summary>
    /// Both values are read from the score map after thresholding, so the minimum is usually 0.
    /// </summary>
    [ObservableProperty] private double findImageMinVal;
    [ObservableProperty] private double findImageMaxVal;
    /// <summary>
    /// A random point inside the central half of the matched rectangle, in full-screen coordinates.
    /// </summary>
    [ObservableProperty] private System.Drawing.Point foundCoords = new(0,0);
    [ObservableProperty] private System.Drawing.Point foundCoordsLT = new(0,0);
    [ObservableProperty] private System.Drawing.Point foundCoordsRB = new(0,0);
    /// <summary>
    /// Filled only when onlyOneMatch is false and more than one cell passed, with one random point
    /// per separate peak.
    /// </summary>
    [ObservableProperty] private ObservableCollection<System.Drawing.Point> foundMultiCoords = new();
    private ScreenCaptureService _screenCaptureService = screenCaptureService;
    private LogService _logService = logService;
    /// <summary>
    /// Guards SimpleImageSearch so each search sees and writes the result properties alone.
    /// </summary>
    private object locker = new object();
    

    /// <summary>
    /// Returns true when a match is accepted. Any exception, such as an area outside the capture,
    /// is swallowed and gives false.
    /// </summary>
    public bool SimpleImageSearch(Bitmap imageTemplate, SearchArea searchArea = SearchArea.Full,
        double threshold = 0.97, bool onlyOneMatch = true, int waitMS=0,
        int[]? customCoords = null, bool selectRandomMatch = true, int maskMinBlack = 0, int maskMaxWhite = 255)
    {
        lock (locker)
        {
            try
            {
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();
                var rnd = new Random();
                // Each pass takes a new screen capture, so a waiting search can see the screen
                // change.
                while (true)
                {
                    Result = false;
                    var match = false;
                    _screenCaptureService.UpdatePicture();
                    var width = _screenCaptureService.Picture.Width;
                    var height = _screenCaptureService.Picture.Height;
                    // Holds left, top, right and bottom in capture pixels; each later step
                    // converts match positions back with area[0] and area[1].
                    int[] area;
                    switch (searchArea)
                    {
                        case SearchArea.Left:
                            area = [0, 0, width / 2, height];
                            break;
                        case SearchArea.Top:
                            area = [0, 0, width, height / 2];
                            break;
                        case SearchArea.Right:
                            area = [width / 2, 0, width, height];
                            break;
                        case SearchArea.Bottom:
                            area = [0, height / 2, width, height];
                            break;
                        case SearchArea.LeftTop:
                            area = [0, 0, width / 2, height / 2];
                            break;
                        case SearchArea.RightTop:
                            area = [width / 2, 0, width, height / 2];
                            break;
                        case SearchArea.RightBottom:
                            area = [width / 2, height / 2, width, height];
                            break;
                        case SearchArea.LeftBottom:
                            area = [0, height / 2, width / 2, height];
                            break;
                        case SearchArea.Center:
                            // For a 1280x720 capture this gives [320, 180, 960, 540], the middle
                            // half in each direction.
                            area = [width / 4, (int)(height * 0.25), (int)(width * 0.75), (int)(height * 0.75)];
                            break;
                        case SearchArea.TopCenter:
                            area = [width / 4, 0, (int)(width * 0.75), height / 2];
                            break;
                        case SearchArea.BottomCenter:
                            area = [width / 4, height / 2, (int)(width * 0.75), height];
                            break;
                        case SearchArea.Custom:
                            // A null customCoords falls back to this fixed rectangle, whatever the
                            // capture size is.
                            customCoords ??= [0, 0, 1280, 720];
                            area = customCoords;
                            break;
                        default:
                            area = [0, 0, width, height];
                            break;
                    }

                    using var img = BitmapConverter.ToMat(_screenCaptureService.Picture);
                    // The Rect must lie inside the capture, or OpenCV throws and the method
                    // returns false.
                    using var newImg = new Mat(img, new Rect(new Point(area[0], area[1]),
                        new OpenCvSharp.Size(area[2] - area[0], area[3] - area[1])));
                    var imgRgb = new Mat();
                    using var imgpattern = BitmapConverter.ToMat(imageTemplate);
                    var patternRgb = new Mat();
                    var resThreshold = new Mat();
                    // Both images get the same channel swap, so their channels still line up for
                    // matching.
                    Cv2.CvtColor(newImg, imgRgb, ColorConversionCodes.BGR2RGB);
                    Cv2.CvtColor(imgpattern, patternRgb, ColorConversionCodes.BGR2RGB);
                    // A mask is built only when one bound has been moved from its default.
                    if (maskMinBlack > 0 || maskMaxWhite<255)
                    {
                        var gray = new Mat();
                        var mask = new Mat();
                        Cv2.CvtColor(patternRgb, gray, ColorConversionCodes.RGB2GRAY);
                        if (maskMinBlack > 0)
                        {
                            // Gray values strictly above maskMinBlack become 255 in the mask, and
                            // the rest become 0.
                            Cv2.Threshold(gray, mask, maskMinBlack, 255, ThresholdTypes.Binary);
                        }
                        if (maskMaxWhite < 255)
                        {
                            // This overwrites gray: values above maskMaxWhite become 0 and the
                            // rest 255. The AND then joins this with the dark-side mask, or just
                            // copies it into mask when only this bound is set.
                            Cv2.Threshold(gray, gray, maskMaxWhite, 255, ThresholdTypes.BinaryInv);
                            Cv2.BitwiseAnd(maskMinBlack > 0 ? mask : gray, gray, mask);
                        }
                        // The mask is built from the template's grayscale: it keeps the pixels above
                        // maskMinBlack and up to maskMaxWhite. Pixels where the mask is zero are left
                        // out of the score.
                        Cv2.MatchTemplate(imgRgb, patternRgb, resThreshold, TemplateMatchModes.CCoeffNormed, mask);
                        // With a mask, a flat screen region divides by zero and scores NaN or infinity.
                        // Such scores count as no match; a real score exceeds 1 only by rounding.
                        Cv2.PatchNaNs(resThreshold);
                        // PatchNaNs has already set NaN cells to 0, and this zeroes every cell
                        // above 1.125, which includes infinities.
                        Cv2.Threshold(resThreshold, resThreshold, 1.125, 0, ThresholdTypes.TozeroInv);
                        gray.Dispose();
                        mask.Dispose();
                    }
                    else
                    {
                        Cv2.MatchTemplate(imgRgb, patternRgb, resThreshold, TemplateMatchModes.CCoeffNormed);
                    }

                    imgRgb.Dispose();
                    // Tozero keeps only scores strictly above threshold and sets every other cell
                    // to 0, so later code can count and search nonzero cells.
                    Cv2.Threshold(resThreshold, resThreshold, threshold, 255, ThresholdTypes.Tozero);
                    var nonZeroCount = Cv2.CountNonZero(resThreshold);
                    Point maxLoc = new(0, 0);
                    double minVal;
                    double maxVal;
                    List<Point> multiMaxLoc = [];
                    FoundResultsCount = nonZeroCount;
                    FoundMultiCoords.Clear();
                    // With exactly one passing cell there is just one peak, so the single-match
                    // path below is used and FoundMultiCoords stays empty.
                    if (!onlyOneMatch && nonZeroCount > 1)
                    {
                        while (true)
                        {
                            // The loop finds the current maximum, records it, then erases its
                            // neighbourhood so the next pass finds another peak.
                            Cv2.MinMaxLoc(resThreshold, out minVal, out maxVal, out _, out maxLoc);
                            // Erased cells are 0, so the loop ends once no cell above threshold
                            // remains.
                            if (!(maxVal > threshold))
                            {
                                break;
                            }
                            multiMaxLoc.Add(maxLoc);
                            // The fixed range fills 4-connected cells with scores between
                            // threshold and maxVal. For a 0.99 peak and a 0.97 threshold, it
                            // zeroes the connected cells scoring 0.97 to 0.99.
                            Cv2.FloodFill(resThreshold, maxLoc, new Scalar(0), out _, new Scalar(maxVal - threshold),
                                new Scalar(0), FloodFillFlags.Link4 | FloodFillFlags.FixedRange);
                        }

                        if (selectRandomMatch)
                        {
                            // Peaks are recorded from the highest score down, so index 0 is the
                            // best one.
                            maxLoc = multiMaxLoc[rnd.Next(0, multiMaxLoc.Count)];
                        }
                        else
                        {
                            maxLoc = multiMaxLoc[0];
                        }
                    }
                    else
                    {
                        Cv2.MinMaxLoc(resThreshold, out minVal, out maxVal, out _, out maxLoc);
                    }
                    resThreshold.Dispose();
                    foreach (var item in multiMaxLoc)
                    {
                        // Random.Next excludes its upper bound. For a 40-pixel-wide template at X
                        // 100 in an area starting at 320, x is drawn from 430 to 449.
                        var x = rnd.Next(item.X + area[0]+ patternRgb.Width/4, item.X + area[0] + patternRgb.Width-patternRgb.Width/4);
                        var y = rnd.Next(item.Y + area[1]+ patternRgb.Height/4, item.Y + area[1] + patternRgb.Height-patternRgb.Height/4);
                        FoundMultiCoords.Add(new System.Drawing.Point(x, y));
                    }
                    FindImageMinVal = minVal;
                    FindImageMaxVal = maxVal;
                    // Under onlyOneMatch, a search is accepted only when exactly one cell passed.
                    // More passing cells, even around one peak, give no match.
                    if (nonZeroCount > 0)
                    {
                        match = true;
                        if (onlyOneMatch)
                        {
                            if (nonZeroCount == 1)
                            {
                                match = true;
                            }
                            else
                            {
                                match = false;
                            }
                        }
                    }

                    if (match)
                    {
                        var x = rnd.Next(maxLoc.X + area[0]+ patternRgb.Width/4, maxLoc.X + area[0] + patternRgb.Width-patternRgb.Width/4);
                        var y = rnd.Next(maxLoc.Y + area[1]+ patternRgb.Height/4, maxLoc.Y + area[1] + patternRgb.Height-patternRgb.Height/4);
                        FoundCoords = new System.Drawing.Point(x, y);
                        // These corners give the full template rectangle on screen, while
                        // FoundCoords is the randomized point inside it.
                        FoundCoordsLT = new System.Drawing.Point(maxLoc.X + area[0], maxLoc.Y + area[1]);
                        FoundCoordsRB = new System.Drawing.Point(maxLoc.X + area[0] + patternRgb.Width, maxLoc.Y + area[1] + patternRgb.Height);
                    }
                    else
                    {
                        // Zeros show a failed search, so readers must check Result and not the
                        // coordinates.
                        FoundCoords = new System.Drawing.Point(0, 0);
                        FoundCoordsLT = new System.Drawing.Point(0, 0);
                        FoundCoordsRB = new System.Drawing.Point(0, 0);
                    }

                    patternRgb.Dispose();
                    if (match)
                    {
                        Result = true;
                        return true;
                    }

                    // The time check comes after an attempt, so a waitMS of 0 still makes exactly
                    // one attempt.
                    if (stopwatch.ElapsedMilliseconds >= waitMS)
                    {
                        break;
                    }

                    // Wait 100ms
                    System.Threading.Thread.Sleep(100);
                }

                // This is reached when waitMS runs out, and the return below is reached after an
                // exception.
                return false;
            }
            catch
            {
            }

            return false;
        }
    }
    
    
    /// <summary>
    /// Any argument left at 0 gets a fixed default, so 0 itself can never be used as a threshold or
    /// edge. The rectangle is left, top, right, bottom in capture pixels.
    /// </summary>
    public void HPPercent(double threshold = 0, int posLeft=0, int posTop=0, int posRight=0, int posBottom=0, nint hWnd = 0)
    {
        try
        {
            if (threshold == 0)
            {
                threshold = 45;
            }

            if (posLeft == 0)
            {
                posLeft = 75;
            }

            if (posTop == 0)
            {
                posTop = 681;
            }
            if (posRight == 0)
            {
                posRight = 211;
            }
            if (posBottom == 0)
            {
                posBottom = 687;
            }

            _screenCaptureService.UpdatePicture();
            // With the defaults the strip is 136 by 6 pixels, 816 pixels in all.
            var area = new[] { posLeft, posTop, posRight, posBottom };
            using var img = BitmapConverter.ToMat(_screenCaptureService.Picture);
            using var newImg = new Mat(img, new Rect(new Point(area[0], area[1]),
                new OpenCvSharp.Size(area[2] - area[0], area[3] - area[1])));
            img.Dispose();
            var newImgGray = new Mat();
            Cv2.CvtColor(newImg, newImgGray, ColorConversionCodes.RGB2GRAY);
            newImg.Dispose();
            // Pixels brighter than threshold become 255, and the rest become 0.
            Cv2.Threshold(newImgGray, newImgGray, threshold, 255, ThresholdTypes.Binary);
            int numPoints = newImgGray.Cols * newImgGray.Rows;
            var brightPoints = Cv2.CountNonZero(newImgGray);
            newImgGray.Dispose();
            // The cast truncates, so 407 bright pixels out of 816 (49.9%) store 49.
            _logService.HpPercent = (int)((brightPoints / (double)numPoints) * 100);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Each value names a half, a quarter or a centred part of the capture that SimpleImageSearch
    /// turns into a rectangle, and Custom uses the caller's customCoords.
    /// </summary>
    public enum SearchArea
    {
        Full,
        Left,
        Top,
        Right,
        Bottom,
        LeftTop,
        RightTop,
        RightBottom,
        LeftBottom,
        Center,
        TopCenter,
        BottomCenter,
        Custom
    }
}

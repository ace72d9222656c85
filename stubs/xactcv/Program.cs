// Stand-in for the program's outside indent-finding vision tool (xactcv): finds the indent as the
// bounding box of the pixels clearly darker than the image's background and prints one line:
// CenterX CenterY X1 Y1 X2 Y2 X3 Y3 X4 Y4 SlopeRad, with the left, top, right and bottom corners
// of the diamond and slope 0. Prints nothing when no such region exists. Arguments other than
// --input-image are accepted and ignored.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using StbImageSharp;

const int DarkerBy = 60;
const int MinPixels = 50;

var path = args.First(a => a.StartsWith("--input-image=")).Substring("--input-image=".Length);
ImageResult image;
using (var stream = File.OpenRead(path))
    image = ImageResult.FromStream(stream, ColorComponents.Grey);

var sorted = (byte[])image.Data.Clone();
Array.Sort(sorted);
int threshold = sorted[sorted.Length / 2] - DarkerBy;

int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1, count = 0;
for (int y = 0; y < image.Height; y++)
    for (int x = 0; x < image.Width; x++)
        if (image.Data[y * image.Width + x] < threshold)
        {
            count++;
            left = Math.Min(left, x);
            top = Math.Min(top, y);
            right = Math.Max(right, x + 1);
            bottom = Math.Max(bottom, y + 1);
        }
if (count < MinPixels)
    return;

double cx = (left + right) / 2.0, cy = (top + bottom) / 2.0;
Console.WriteLine(string.Join(" ", new double[] { cx, cy, left, cy, cx, top, right, cy, cx, bottom, 0 }
    .Select(v => v.ToString(CultureInfo.InvariantCulture))));

// Stand-in for the ToolStackPNGWriterLib library: writes a WriteableBitmap as PNG.
using System.IO;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace ToolStackPNGWriterLib
{
    public static class PNGWriter
    {
        public static void WritePNG(WriteableBitmap bitmap, Stream stream) => bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
    }
}

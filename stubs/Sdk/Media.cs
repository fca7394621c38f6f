// Stand-in for the Windows Phone 8 SDK's System.Windows.Media and .Media.Imaging: colours, brushes
// and bitmaps whose pixels are real (ARGB ints), decoded and encoded with SkiaSharp.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using Microsoft.Phone;
using SkiaSharp;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        internal static Color FromArgb(int argb) => FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        internal int Argb => A << 24 | R << 16 | G << 8 | B;

        /// <summary>Reads "#AARRGGBB" or "#RRGGBB".</summary>
        internal static Color Parse(string s)
        {
            uint v = Convert.ToUInt32(s.TrimStart('#'), 16);
            return FromArgb((int)(s.Length == 7 ? v | 0xFF000000 : v));
        }

        public static bool operator ==(Color a, Color b) => a.Argb == b.Argb;
        public static bool operator !=(Color a, Color b) => a.Argb != b.Argb;
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => Argb;
        public override string ToString() => "#" + Argb.ToString("X8");
    }

    public static class Colors
    {
        public static Color Transparent => Color.Parse("#00FFFFFF");
        public static Color White => Color.Parse("#FFFFFF");
        public static Color Black => Color.Parse("#000000");
        public static Color Blue => Color.Parse("#0000FF");
        public static Color Orange => Color.Parse("#FFA500");
        public static Color Red => Color.Parse("#FF0000");
        public static Color Magenta => Color.Parse("#FF00FF");
        public static Color Purple => Color.Parse("#800080");
        public static Color Green => Color.Parse("#008000");
        public static Color Cyan => Color.Parse("#00FFFF");
        public static Color Brown => Color.Parse("#A52A2A");
        public static Color Yellow => Color.Parse("#FFFF00");
    }

    public abstract class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public abstract class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions { None, DelayCreation }

    public abstract class BitmapSource : ImageSource
    {
        /// <summary>
        /// Pixels are kept as unpremultiplied ARGB ints (see Decode and Encode), while the SDK's
        /// WriteableBitmap.Pixels holds premultiplied ARGB. The two differ only where alpha is
        /// below 255: a half-transparent white is 0x80FFFFFF here but 0x80808080 there.
        /// </summary>
        internal int[] pixels = new int[0];
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        public void SetSource(Stream streamSource)
        {
            var data = new MemoryStream();
            streamSource.CopyTo(data);
            Decode(data.ToArray());
        }

        internal void Decode(byte[] data)
        {
            var info = SKBitmap.DecodeBounds(data).WithColorType(SKColorType.Bgra8888).WithAlphaType(SKAlphaType.Unpremul);
            using var bitmap = SKBitmap.Decode(data, info);
            PixelWidth = bitmap.Width;
            PixelHeight = bitmap.Height;
            pixels = bitmap.Pixels.Select(c => (int)(uint)c).ToArray();
        }

        internal void Encode(Stream target, SKEncodedImageFormat format, int quality)
        {
            using var bitmap = new SKBitmap(new SKImageInfo(PixelWidth, PixelHeight, SKColorType.Bgra8888, SKAlphaType.Unpremul));
            bitmap.Pixels = pixels.Select(p => (SKColor)(uint)p).ToArray();
            using var data = bitmap.Encode(format, quality);
            data.SaveTo(target);
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        Uri uriSource;

        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }

        /// <summary>
        /// CreateOptions is only stored. The image is read or queued as soon as UriSource is set,
        /// whatever its value, where the SDK with DelayCreation waits until the image is needed.
        /// </summary>
        public BitmapCreateOptions CreateOptions { get; set; }
        public event EventHandler<RoutedEventArgs> ImageOpened;

        /// <summary>A file of the app is read at once; a web address is downloaded from the UI queue, which then raises ImageOpened.</summary>
        public Uri UriSource
        {
            get => uriSource;
            set
            {
                uriSource = value;
                if (value.IsAbsoluteUri && value.Scheme.StartsWith("http"))
                    Device.Queue.Enqueue(Download);
                else
                    Decode(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, value.OriginalString.TrimStart('/'))));
            }
        }

        void Download()
        {
            try
            {
                using var http = new HttpClient();
                Decode(http.GetByteArrayAsync(uriSource).GetAwaiter().GetResult());
            }
            catch (HttpRequestException)
            {
                return; // the phone raises ImageFailed, which the app doesn't handle
            }
            ImageOpened?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            pixels = new int[pixelWidth * pixelHeight];
        }

        public WriteableBitmap(BitmapSource source) : this(source.PixelWidth, source.PixelHeight)
        {
            source.pixels.CopyTo(pixels, 0);
        }

        public int[] Pixels => pixels;
    }

    public static class Extensions
    {
        /// <summary>Scales the bitmap to the target size and writes it as JPEG.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            bitmap.Resize(targetWidth, targetHeight, WriteableBitmapExtensions.Interpolation.Bilinear).Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}

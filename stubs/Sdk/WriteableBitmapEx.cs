// Stand-in for the WriteableBitmapEx library: Clear, FillRectangle, Blit (scaled, alpha blended)
// and Resize (bilinear) on a WriteableBitmap's ARGB pixels.
using System;

namespace System.Windows.Media.Imaging
{
    public static class WriteableBitmapExtensions
    {
        public enum Interpolation { NearestNeighbor, Bilinear }

        public static void Clear(this WriteableBitmap bmp, Color color) => Array.Fill(bmp.Pixels, color.Argb);

        /// <summary>Both corners are inside the filled area.</summary>
        public static void FillRectangle(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            for (int y = Math.Max(y1, 0); y <= Math.Min(y2, bmp.PixelHeight - 1); y++)
                for (int x = Math.Max(x1, 0); x <= Math.Min(x2, bmp.PixelWidth - 1); x++)
                    bmp.Pixels[y * bmp.PixelWidth + x] = color.Argb;
        }

        /// <summary>Draws sourceRect of source over destRect, scaled to fit, blending by the source's alpha.</summary>
        public static void Blit(this WriteableBitmap bmp, Rect destRect, WriteableBitmap source, Rect sourceRect)
        {
            for (int dy = 0; dy < (int)destRect.Height; dy++)
                for (int dx = 0; dx < (int)destRect.Width; dx++)
                {
                    int x = (int)destRect.X + dx, y = (int)destRect.Y + dy;
                    int sx = (int)(sourceRect.X + dx * sourceRect.Width / destRect.Width);
                    int sy = (int)(sourceRect.Y + dy * sourceRect.Height / destRect.Height);
                    if (x < 0 || y < 0 || x >= bmp.PixelWidth || y >= bmp.PixelHeight || sx >= source.PixelWidth || sy >= source.PixelHeight)
                        continue;
                    Color s = Color.FromArgb(source.Pixels[sy * source.PixelWidth + sx]), d = Color.FromArgb(bmp.Pixels[y * bmp.PixelWidth + x]);
                    double sa = s.A / 255.0, da = d.A / 255.0 * (1 - sa), a = sa + da;
                    byte Mix(byte sc, byte dc) => a == 0 ? (byte)0 : (byte)Math.Round((sc * sa + dc * da) / a);
                    bmp.Pixels[y * bmp.PixelWidth + x] = Color.FromArgb((byte)Math.Round(a * 255), Mix(s.R, d.R), Mix(s.G, d.G), Mix(s.B, d.B)).Argb;
                }
        }

        /// <summary>A new bitmap of the given size, each pixel mixed from the four nearest of the source.</summary>
        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation)
        {
            var result = new WriteableBitmap(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // The interpolation argument is ignored and every pixel is mixed bilinearly.
                    // WriteableBitmapEx instead copies the nearest source pixel for
                    // NearestNeighbor.
                    double fx = Math.Max(0, (x + 0.5) * bmp.PixelWidth / width - 0.5), fy = Math.Max(0, (y + 0.5) * bmp.PixelHeight / height - 0.5);
                    int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, bmp.PixelWidth - 1), y1 = Math.Min(y0 + 1, bmp.PixelHeight - 1);
                    double tx = fx - x0, ty = fy - y0;
                    int Channel(int shift)
                    {
                        int C(int px, int py) => bmp.Pixels[py * bmp.PixelWidth + px] >> shift & 0xFF;
                        return (int)Math.Round((C(x0, y0) * (1 - tx) + C(x1, y0) * tx) * (1 - ty) + (C(x0, y1) * (1 - tx) + C(x1, y1) * tx) * ty);
                    }
                    result.Pixels[y * width + x] = Channel(24) << 24 | Channel(16) << 16 | Channel(8) << 8 | Channel(0);
                }
            return result;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using RealVNC.VNCViewerSDK;

namespace RealVNC.VNCViewerControl
{
    //The remote desktop as drawn by the viewer: pixels arrive in the RFB pixel format in use and are kept
    //in a 32 bpp bitmap, the one depth every System.Drawing (libgdiplus too) can lock and draw.
    public class PixelBuffer : IDisposable
    {
        private readonly VNCViewerControl control;
        private readonly ViewerPixelFormat format;
        private readonly VNCPixelFormat vncFormat;
        private Color[] colorMap = new Color[256];
        private Bitmap bitmap;

        //The RFB pixel format behind each format the viewer can draw.
        public static readonly IDictionary<ViewerPixelFormat, VNCPixelFormat> SupportedPixelFormats =
            new Dictionary<ViewerPixelFormat, VNCPixelFormat>
            {
                { ViewerPixelFormat.Format32bppRgb, new VNCPixelFormat(32, 24, true, 255, 255, 255, 16, 8, 0) },
                { ViewerPixelFormat.Format16bppRgb565, new VNCPixelFormat(16, 16, true, 31, 63, 31, 11, 5, 0) },
                { ViewerPixelFormat.Format16bppRgb555, new VNCPixelFormat(16, 15, true, 31, 31, 31, 10, 5, 0) },
                { ViewerPixelFormat.Format16bppRgb555Mapped, new VNCPixelFormat(16, 15, true, 31, 31, 31, 10, 5, 0) },
                { ViewerPixelFormat.Format8bppIndexed, new VNCPixelFormat(8, 8, false, 0, 0, 0, 0, 0, 0) },
            };

        public static ViewerPixelFormat DefaultPixelFormat
        {
            get { return ViewerPixelFormat.Format32bppRgb; }
        }

        //The viewer format that an RFB pixel format is, Undefined when it is none of them (the Mapped
        //variant is never returned: on the wire it is Rgb555).
        public static ViewerPixelFormat ConvertPixelFormat(VNCPixelFormat pixelFormat)
        {
            foreach (KeyValuePair<ViewerPixelFormat, VNCPixelFormat> supported in SupportedPixelFormats)
            {
                VNCPixelFormat f = supported.Value;
                if (supported.Key != ViewerPixelFormat.Format16bppRgb555Mapped &&
                    f.bitsPerPixel == pixelFormat.bitsPerPixel && f.trueColorFlag == pixelFormat.trueColorFlag &&
                    f.bigEndianFlag == pixelFormat.bigEndianFlag &&
                    (!f.trueColorFlag || (f.depth == pixelFormat.depth &&
                     f.redMax == pixelFormat.redMax && f.greenMax == pixelFormat.greenMax && f.blueMax == pixelFormat.blueMax &&
                     f.redShift == pixelFormat.redShift && f.greenShift == pixelFormat.greenShift && f.blueShift == pixelFormat.blueShift)))
                {
                    return supported.Key;
                }
            }
            return ViewerPixelFormat.Undefined;
        }

        public PixelBuffer(VNCViewerControl control, ViewerPixelFormat pixelFormat, Size size)
        {
            this.control = control;
            format = pixelFormat;
            vncFormat = SupportedPixelFormats[pixelFormat];
            bitmap = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1), PixelFormat.Format32bppRgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Black);
            }
        }

        //A buffer of a new size that keeps the old one's format, colour map and picture.
        public PixelBuffer(VNCViewerControl control, PixelBuffer old, Size size)
            : this(control, old.format, size)
        {
            colorMap = old.colorMap;
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImageUnscaled(old.bitmap, 0, 0);
            }
        }

        //The picture, in the server's orientation.
        public Bitmap Bitmap
        {
            get { return bitmap; }
        }

        //The picture stays in the server's orientation: the box turns it when it draws.
        public void RotateDesktop(VNCRotation rotation)
        {
        }

        public void Dispose()
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }

        public void colorMapChanged(Color[] colorMap)
        {
            this.colorMap = colorMap;
        }

        //Pixels of a rectangle, row by row, in the format in use.
        public void imageRectangle(Rectangle rectangle, byte[] pixelData)
        {
            rectangle.Intersect(new Rectangle(Point.Empty, bitmap.Size));
            if (rectangle.IsEmpty)
            {
                return;
            }
            int bytesPerPixel = vncFormat.bitsPerPixel / 8;
            int stride = rectangle.Width * bytesPerPixel;
            int[] row = new int[rectangle.Width];
            BitmapData data = bitmap.LockBits(rectangle, ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            try
            {
                for (int y = 0; y < rectangle.Height; y++)
                {
                    for (int x = 0; x < rectangle.Width; x++)
                    {
                        row[x] = ToArgb(pixelData, y * stride + x * bytesPerPixel);
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            control.InvalidateServerDesktop(rectangle);
        }

        //Copies the area of destination's size at source to destination.
        public void copyRectangle(Rectangle destination, Point source)
        {
            using (Bitmap area = bitmap.Clone(new Rectangle(source, destination.Size), PixelFormat.Format32bppRgb))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImageUnscaled(area, destination.Location);
            }
            control.InvalidateServerDesktop(destination);
        }

        //Fills a rectangle with one pixel given in the format in use.
        public void fillRectangle(Rectangle rectangle, byte[] pixel)
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(ToArgb(pixel, 0))))
            {
                g.FillRectangle(brush, rectangle);
            }
            control.InvalidateServerDesktop(rectangle);
        }

        private int ToArgb(byte[] pixels, int at)
        {
            uint value = 0;
            int bytes = vncFormat.bitsPerPixel / 8;
            for (int i = 0; i < bytes; i++)
            {
                int shift = vncFormat.bigEndianFlag ? (bytes - 1 - i) * 8 : i * 8;
                value |= (uint)pixels[at + i] << shift;
            }
            if (!vncFormat.trueColorFlag)
            {
                return colorMap[value & 0xFF].ToArgb() | unchecked((int)0xFF000000);
            }
            int r = (int)((value >> vncFormat.redShift) & vncFormat.redMax) * 255 / vncFormat.redMax;
            int g = (int)((value >> vncFormat.greenShift) & vncFormat.greenMax) * 255 / vncFormat.greenMax;
            int b = (int)((value >> vncFormat.blueShift) & vncFormat.blueMax) * 255 / vncFormat.blueMax;
            return unchecked((int)0xFF000000) | r << 16 | g << 8 | b;
        }
    }
}

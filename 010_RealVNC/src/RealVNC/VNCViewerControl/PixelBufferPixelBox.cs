using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RealVNC.VNCViewerSDK;

namespace RealVNC.VNCViewerControl
{
    //Shows a PixelBuffer, scaled to the box and turned by the current rotation, and hands the mouse and
    //the keyboard on to the viewer in server coordinates and X keysyms.
    public class PixelBufferPixelBox : PictureBox
    {
        //Shared by every box, like the control's own statics: the server's unrotated desktop and the
        //rotation it is shown with.
        public static VNCRotation currentRotation = VNCRotation.Rotation0;
        public static Rectangle serverDesktopBounds = Rectangle.Empty;

        private readonly IVNCViewer viewer;
        private readonly PixelBuffer pixelBuffer;
        private VNCPointerDeviceButton buttons;
        //Keysyms sent for keys that are down, by key code, so that the key's release sends the same one.
        private readonly Dictionary<Keys, uint> keysDown = new Dictionary<Keys, uint>();
        private Keys lastKeyDown = Keys.None;

        public PixelBufferPixelBox(IVNCViewer viewer, PixelBuffer pixelBuffer)
        {
            this.viewer = viewer;
            this.pixelBuffer = pixelBuffer;
            SetStyle(ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = true;
        }

        //Size turned by a rotation: a quarter turn swaps width and height.
        public static Size Rotator(Size size, VNCRotation rotation)
        {
            return ((int)rotation % 2 == 1) ? new Size(size.Height, size.Width) : size;
        }

        //A rectangle of the server's desktop (bounds) as it lies on the turned desktop.
        public static Rectangle Rotate(Rectangle r, Rectangle bounds)
        {
            switch (currentRotation)
            {
                case VNCRotation.Rotation90:
                    return new Rectangle(bounds.Height - r.Bottom, r.X, r.Height, r.Width);
                case VNCRotation.Rotation180:
                    return new Rectangle(bounds.Width - r.Right, bounds.Height - r.Bottom, r.Width, r.Height);
                case VNCRotation.Rotation270:
                    return new Rectangle(r.Y, bounds.Width - r.Right, r.Height, r.Width);
                default:
                    return r;
            }
        }

        public void RotateDesktop(VNCRotation rotation)
        {
            currentRotation = rotation;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = pixelBuffer.Bitmap;
            if (bitmap == null)
            {
                return;
            }
            Graphics g = e.Graphics;
            g.InterpolationMode = ClientSize == Rotator(bitmap.Size, currentRotation)
                ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
            g.TranslateTransform(currentRotation == VNCRotation.Rotation90 || currentRotation == VNCRotation.Rotation180 ? ClientSize.Width : 0,
                                 currentRotation == VNCRotation.Rotation180 || currentRotation == VNCRotation.Rotation270 ? ClientSize.Height : 0);
            g.RotateTransform(90 * (int)currentRotation);
            Size drawn = Rotator(ClientSize, currentRotation);
            g.DrawImage(bitmap, new Rectangle(Point.Empty, drawn));
        }

        //Where a point of the box lies on the server's desktop.
        private Point ToServer(Point p)
        {
            Size shown = Rotator(serverDesktopBounds.Size, currentRotation);
            int x = ClientSize.Width > 0 ? p.X * shown.Width / ClientSize.Width : 0;
            int y = ClientSize.Height > 0 ? p.Y * shown.Height / ClientSize.Height : 0;
            switch (currentRotation)
            {
                case VNCRotation.Rotation90: return new Point(y, serverDesktopBounds.Height - 1 - x);
                case VNCRotation.Rotation180: return new Point(serverDesktopBounds.Width - 1 - x, serverDesktopBounds.Height - 1 - y);
                case VNCRotation.Rotation270: return new Point(serverDesktopBounds.Width - 1 - y, x);
                default: return new Point(x, y);
            }
        }

        private static VNCPointerDeviceButton ToButtons(MouseButtons mouseButtons)
        {
            VNCPointerDeviceButton mask = 0;
            if ((mouseButtons & MouseButtons.Left) != 0) mask |= VNCPointerDeviceButton.Left;
            if ((mouseButtons & MouseButtons.Middle) != 0) mask |= VNCPointerDeviceButton.Middle;
            if ((mouseButtons & MouseButtons.Right) != 0) mask |= VNCPointerDeviceButton.Right;
            return mask;
        }

        private void SendPointer(Point location)
        {
            if (VNCViewerControl.suppressResizePointerEventsCount > 0)
            {
                VNCViewerControl.suppressResizePointerEventsCount--;
                return;
            }
            viewer.SendPointerEvent(buttons, ToServer(location));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SendPointer(e.Location);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            buttons |= ToButtons(e.Button);
            SendPointer(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            buttons &= ~ToButtons(e.Button);
            SendPointer(e.Location);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            VNCPointerDeviceButton wheel = e.Delta > 0 ? VNCPointerDeviceButton.WheelUp : VNCPointerDeviceButton.WheelDown;
            viewer.SendPointerEvent(buttons | wheel, ToServer(e.Location));
            viewer.SendPointerEvent(buttons, ToServer(e.Location));
        }

        //Under X the keys reach the box only when it does not pre-process them (see
        //VNCViewerControl.WMKeyMessageFilter); under Windows the filter sees them first.
        public override bool PreProcessMessage(ref Message msg)
        {
            return VNCViewerControl.runningUnderMono ? false : base.PreProcessMessage(ref msg);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        //Special keys go as their keysym at once; a character key waits for its character (KeyPress).
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            uint keySymbol = VNCViewerSDK.VNCViewerSDK.SpecialKeyToXKeySymbol((int)e.KeyCode);
            if (keySymbol != 0)
            {
                PressKey(e.KeyCode, keySymbol);
                e.Handled = true;
            }
            lastKeyDown = e.KeyCode;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            char c = e.KeyChar;
            if (c > 0 && c <= 26 && (ModifierKeys & Keys.Control) != 0)
            {
                c = (char)(c + 'a' - 1);   // Ctrl+letter: the letter's keysym, Ctrl goes on its own
            }
            if (c >= ' ' && !keysDown.ContainsKey(lastKeyDown))
            {
                PressKey(lastKeyDown, c < 0x100 ? c : 0x01000000u | c);
            }
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            uint keySymbol;
            if (keysDown.TryGetValue(e.KeyCode, out keySymbol))
            {
                keysDown.Remove(e.KeyCode);
                viewer.SendKeyEvent(VNCKeyEventType.Up, keySymbol);
            }
        }

        //Whatever is down goes up when the box loses the keyboard.
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            foreach (uint keySymbol in keysDown.Values)
            {
                viewer.SendKeyEvent(VNCKeyEventType.Up, keySymbol);
            }
            keysDown.Clear();
        }

        private void PressKey(Keys key, uint keySymbol)
        {
            keysDown[key] = keySymbol;
            viewer.SendKeyEvent(VNCKeyEventType.Down, keySymbol);
        }
    }
}

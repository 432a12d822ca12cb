using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RealVNC;
using RealVNC.VNCViewerSDK;

namespace RealVNC.VNCViewerControl
{
    //The viewer control UI
    public class VNCViewerControl : System.Windows.Forms.Panel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer resizeTimer;
        private System.Windows.Forms.Timer invalidationTimer;

        //The object implementing IVNCViewer functionality
        private IVNCViewer viewer = null;

        private PixelBuffer pixelBuffer = null;
        private PixelBufferPixelBox pixelBufferPictureBox = null;

        private ViewerPixelFormat desiredPixelFormat = DefaultPixelFormat;
        private ViewerPixelFormat currentPixelFormat = ViewerPixelFormat.Undefined;

        private Size serverDesktopSize = new Size(0, 0);

        private int resizeTimeout = 0;

        private bool relativePointerMonitor = false;
        /// <summary>
        /// Static fields are shared by every instance of this control in the process.
        /// </summary>
        public static bool relativePointerMode = false;

        public static int suppressResizePointerEventsCount = 0;

        public bool useScancodeExtension = false;
        public WMKeyMessageFilter filter;

        // Minimum invalidation timeout. The actual wait might still be
        // shorter depending on how the timeout is implemented.
        private int invalidationTimeout = 0;
        private Rectangle invalidRectangle = Rectangle.Empty;

        public static readonly bool runningUnderWindows =
                Environment.OSVersion.Platform  == PlatformID.Win32NT;
        public static readonly bool runningUnderMono =
                System.Type.GetType("System.MonoType", false) != null;

        //We need to remember the last value of the local clipboard. This is
        //because .Net has no event that allows us to monitor clipboard changes,
        //so we have to check if it has changed manually before sending. However
        //we don't want to send just because we went focus, only because it
        //changed.
        private string lastClipboardText = null;

        /// <summary>
        /// Cleanup runs for both disposal and finalization. It tolerates repeated calls because
        /// each resource is nulled after release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Cleanup();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


      #region Component Designer generated code
        
        /// <summary>
        /// This method is not intended to be called directly.
        /// Expects to be called only by the .NET Windows Forms designer. 
        /// You should not be routinely calling this method or modifying its content.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.resizeTimer = new System.Windows.Forms.Timer(this.components);
            this.invalidationTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // resizeTimer
            // 
            this.resizeTimer.Tick += new System.EventHandler(this.resizeTimer_Tick);
            // 
            // invalidationTimer
            // 
            this.invalidationTimer.Interval = 10;
            this.invalidationTimer.Tick += new System.EventHandler(this.invalidationTimer_Tick);
            this.ResumeLayout(false);
        }
        #endregion

        public VNCViewerControl()
        {
            InitializeComponent();
            
            viewer = VNCViewerSDK.VNCViewerSDK.CreateViewer(false);

            #region Register viewer callback functions
            // The desired format is requested before any connection, so ServerInit can compare the
            // server's format against it.
            viewer.SetPixelFormat(PixelBuffer.SupportedPixelFormats[desiredPixelFormat]);
            viewer.OnStatusCallback += new VNCViewerStatusCallbackHandler(this.StatusCallback);
            viewer.OnServerInitCallback += new VNCViewerServerInitCallbackHandler(this.ServerInitCallback);
            viewer.OnPixelFormatChangedCallback += new VNCViewerPixelFormatChangedCallbackHandler(this.PixelFormatChangedCallback);
            viewer.OnDesktopResizeCallback += new VNCViewerDesktopResizeCallbackHandler(this.DesktopResizeCallback);
            viewer.OnColorMapChangedCallback += new VNCViewerColorMapChangedCallbackHandler(this.ColorMapChangedCallback);
            viewer.OnImageRectangleCallback += new VNCViewerImageRectangleCallbackHandler(this.ImageRectangleCallback);
            viewer.OnCopyRectangleCallback += new VNCViewerCopyRectangleCallbackHandler(this.CopyRectangleCallback);
            viewer.OnFillRectangleCallback += new VNCViewerFillRectangleCallbackHandler(this.FillRectangleCallback);
            viewer.OnServerCutTextCallback += new VNCViewerServerCutTextCallbackHandler(this.ServerCutTextCallback);
            viewer.OnRotationCallback += new VNCViewerRotationCallbackHandler(this.RotationCallback);
            #endregion

            viewer.SetParameter("UseLocalCursor", "0");

            filter = new WMKeyMessageFilter(this);
        }

        public void RefreshScreen()
        {
            // Display updates are re-enabled before invalidating, so the repaint reflects new
            // server changes again.
            DisplayUpdatesEnabled = true;

            if (pixelBufferPictureBox != null)
            {
                // Force the whole picture box to be redrawn.
                pixelBufferPictureBox.Invalidate();
            }
        }
        public void RotateDesktop()
        {
            // Advances one step and wraps after the fourth value. For example, Rotation3 plus 1
            // gives 4, which exceeds 3 and becomes Rotation0.
            VNCRotation r = PixelBufferPixelBox.currentRotation;
            int rotate = (int) r + 1;
            r = (VNCRotation) rotate;

            if (rotate > 3)
            {
                r = VNCRotation.Rotation0;
            }

            // Only a request to the server. The local buffer is rebuilt when RotationCallback
            // arrives and calls rotateDesktop.
            viewer.RotateDesktop(r);
        }

        //The viewer to interact with
        public IVNCViewerEvents ViewerEvents
        {
            get { return viewer; }
        }
        
        public IVNCViewer Viewer
        {
            get { return viewer; }
        }
        
        public static ViewerPixelFormat DefaultPixelFormat 
        {
            get { return PixelBuffer.DefaultPixelFormat; }
        }

        //Whether the display should be updated with changes from the
        //server
        public bool DisplayUpdatesEnabled
        {
            get { return viewer.DisplayUpdatesEnabled; }
            set { viewer.DisplayUpdatesEnabled = value; }
        }

        //Connect to a host.
        //This method can be used at any time, even after a connection
        //  and the viewer will do the right thing (close the current
        //  connection and start a new one).
        public void Connect(string serverName)
        {
            // Rotation is static and shared, so it is reset before each new connection to prevent
            // a previous session's rotation from carrying over.
            PixelBufferPixelBox.currentRotation = VNCRotation.Rotation0;
            viewer.Start(serverName);
        }

        //Stop VNC Viewer if it's connecting or connected.
        //This method is graceful, it queues a call to stop and messages to
        //signal the server for any callbacks that return values.
        public void Disconnect()
        {
            viewer.Stop();
        }

        //Set a viewer parameter
        public void SetParameter(String name, String value)
        {
            viewer.SetParameter(name, value);
        }

        //Get a viewer parameter
        public String GetParameter(String name)
        {
            return viewer.GetParameter(name);
        }

        //Get a viewer property
        public int GetProperty(VNCViewerProperty property)
        {
            return viewer.GetProperty(property);
        }

        //Set the pixel format.
        //This may result in a PixelFormatChangedCallback
        //Will throw an UnsupportedPixelFormatException if an unsupported
        //format is used.
        public void SetPixelFormat(ViewerPixelFormat pixelFormat)
        {
            // Checking first means only formats present in the SupportedPixelFormats table reach
            // the SDK.
            if (!PixelBuffer.SupportedPixelFormats.ContainsKey(pixelFormat))
            {
                throw new UnsupportedPixelFormatException(pixelFormat);
            }
            viewer.SetPixelFormat(PixelBuffer.SupportedPixelFormats[pixelFormat]);
            // Recorded only after the SDK accepted the format. An exception above leaves
            // desiredPixelFormat unchanged.
            desiredPixelFormat = pixelFormat;
        }

        //Get a list of pixel formats supported by this viewer instance
        public static ViewerPixelFormat[] SupportedPixelFormats
        {
            get
            {
                List<ViewerPixelFormat> supportedFormats =
                    new List<ViewerPixelFormat>(PixelBuffer.SupportedPixelFormats.Keys);
                supportedFormats.Sort(ComparePixelFormats);
                return supportedFormats.ToArray();
            }
        }

        //Get the current width and height of the desktop area being displayed
        //on-screen (useful to calculate the scaling factor applied).
        public Size ServerDesktopDisplaySize
        {
            get
            {
                if (pixelBufferPictureBox != null)
                {
                    // This is the scaled on-screen size, not the server's size. Dividing it by the
                    // server size gives the scale factor.
                    return pixelBufferPictureBox.Size;
                }
                return new Size(0, 0);
            }
        }

        //Check if there's something new on the local clipboard, and if so
        //send it to the server, unless it's the same thing we've already
        //sent it.
        public void CheckLocalClipboard()
        {
            if (Clipboard.ContainsText())
            {
                string newText = Clipboard.GetText();
                // Only changed text is sent, so regaining focus with the same clipboard produces
                // no traffic.
                if (newText != lastClipboardText)
                {
                    viewer.SendClientCutText(newText);
                    lastClipboardText = newText;
                }
            }
            else
            {
                // Clearing the memory when the clipboard holds no text means the same text copied
                // again later is treated as new and sent.
                lastClipboardText = null;
            }
        }

        // Amount the use has to wait between the last change and the
        // screen being updated.
        public int InvalidationTimeout
        {
            get
            {
                return invalidationTimeout;
            }
            set
            {
                invalidationTimeout = value;
                // A running timer keeps its current interval. InvalidateServerDesktop applies the
                // new value when it next starts the timer.
                if (value > 0 && !invalidationTimer.Enabled)
                {
                    invalidationTimer.Interval = value;
                }
            }
        }

        //Enable or disable relative pointer motion
        //Because the mouse pointer will be being warped to remain in the middle
        //of the panel (this is the easiest way to block the mouse without
        //windows or mono playing up), we must suppress resize events, so windows
        //doesn't think the user is resizing it.
        public void EnableRelativePointerMode(bool enable)
        {
            if (enable)
            {
                relativePointerMode = true;
                viewer.SetParameter("RelativePtr", "1");
            }
            else
            {
                relativePointerMode = false;
                viewer.SetParameter("RelativePtr", "0");
            }
        }

        //Toggle relative pointer motion
        //Because the mouse pointer will be being warped to remain in the middle
        //of the panel (this is the easiest way to block the mouse without
        //windows or mono playing up), we must suppress resize events, so windows
        //doesn't think the user is resizing it.
        public void ToggleRelativePointerMode()
        {
            string parameter = viewer.GetParameter("RelativePtr");

            // Any value other than "0", including null, counts as on and switches to absolute
            // mode.
            if (parameter == "0")
            {
                relativePointerMode = true;
                viewer.SetParameter("RelativePtr", "1");
            }
            else
            {
                relativePointerMode = false;
                viewer.SetParameter("RelativePtr", "0");
            }
        }

        //Cause the mouse pointer to be gabbed by this application, using
        //mouse motion instead of absolute position in pointer events
        public bool RelativePointerMonitor
        {
            get { return relativePointerMonitor; }
            set
            {
                relativePointerMonitor = value;
                EnableRelativePointerMode(value);
            }
        }

        public bool UseScancodeExtension
        {
            get
            {
                return useScancodeExtension;
            }
            set
            {
                useScancodeExtension = value;
                if (useScancodeExtension)
                {
                    viewer.SetParameter("UseScancode", "1");
                }
                else
                {
                    viewer.SetParameter("UseScancode", "0");
                }
            }
        }

        /// <summary>
        /// ResizeTimeout is the time delay after panel resizing and the RFB
        /// framebuffer update request being sent, in milliseconds.
        /// </summary>
        public int ResizeTimeout
        {
            get { return resizeTimeout; }
            set { resizeTimeout = value; }
        }

        public int SuppressResizePointerEventsCount
        {
            get { return suppressResizePointerEventsCount; }
            set { suppressResizePointerEventsCount = value; }
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Either do the resize straight away, or set a timer to do it
            // later.
            if (resizeTimeout > 0)
            {
                resizeTimer.Stop();
                resizeTimer.Interval = resizeTimeout;
                resizeTimer.Start();
            }
            else
            {
                CalculatePixelBufferRectangle();
            }
        }

        /// <summary>
        /// WMKeyMessageFilter
        /// 
        /// This class is a message filter for keyboard events that should be
        /// forwarded to the application. Windows and X work differently when
        /// it comes to handing keyboard events, so the way in which we receive
        /// these events must depend on whether we're running on Windows or
        /// Linux.
        /// 
        /// Under Windows, .NET handles key events special so it only passes
        /// through certain keystrokes to controls when it calls the
        /// Control.OnKeyDown and Control.OnKeyUp methods. Thus we need to add
        /// a message filter that allows us to see all keyboard events before
        /// .NET's special handling so that we can forward them in the format
        /// that we want.
        /// 
        /// Under X, .NET also inhibits the delivery of these keystrokes to the
        /// control, but it looks like we can prevent this by returning false
        /// from the PreProcessMessage methods. Thus we need override this
        /// method in the control subclass and forward the events. This method
        /// is passed the events in the format that we want already, so this
        /// message filter is not used.
        /// </summary>
        public class WMKeyMessageFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x100;
            private const int WM_KEYUP = 0x101;
            private const int WM_SYSKEYDOWN = 0x104;
            private const int WM_SYSKEYUP = 0x105;

            private const int WM_VK_F8 = 0x77;

            private VNCViewerControl viewerControl;
            // We keep a record of all the keys that are pressed and which
            // we've passed onto the server so that we can make sure they
            // are all released when focus is lost. An ICollection doesn't
            // work, so an IList is used instead.
            private IList<uint> pressedKeys = new List<uint>();

            public WMKeyMessageFilter(VNCViewerControl viewerControl)
            {
                this.viewerControl = viewerControl;
            }

            public bool ReleaseAllKeys()
            {
                // Without the scancode extension nothing is ever added to pressedKeys, so there is
                // nothing to release and false tells the caller so.
                if (!viewerControl.useScancodeExtension)
                {
                    return false;
                }

                // The list is cleared only after every tracked key has been sent as Up. A key
                // pressed again afterwards starts a fresh record.
                foreach (uint scancode in pressedKeys)
                {
                    viewerControl.viewer.SendUSBKeyEvent(
                        VNCKeyEventType.Up, scancode);
                }

                pressedKeys.Clear();

                return true;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_KEYUP ||
                    m.Msg == WM_SYSKEYDOWN || m.Msg == WM_SYSKEYUP)
                {
                    if (!viewerControl.ContainsFocus)
                    {
                        return false;
                    }

                    // F8 toggles relative mode only while the monitor is on. The toggle runs
                    // before the scancode path, so with the scancode extension enabled F8 is also
                    // forwarded to the server.
                    if (viewerControl.relativePointerMonitor)
                    {
                        if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                        {
                            if (m.WParam.ToInt32() == WM_VK_F8)
                            {
                                viewerControl.ToggleRelativePointerMode();
                            }
                        }
                    }

                    if (!viewerControl.useScancodeExtension)
                    {
                        return false;
                    }

                    uint keyLParam;
                    unsafe
                    {
                        // For key messages lParam carries the scancode, extended-key bit and
                        // transition flags. It is reinterpreted bit-for-bit as an unsigned 32-bit
                        // value so that high flag bits do not make a signed conversion fail.
                        UIntPtr lparam = (UIntPtr)(void*)m.LParam;
                        keyLParam = lparam.ToUInt32();
                    }
                    uint scancode =
                        VNCViewerSDK.VNCViewerSDK.WMKeyToUSBScancode(keyLParam);
                    // UInt32.MaxValue means the SDK has no USB mapping for this key. Such messages
                    // fall through to the final return false, so .NET still handles them and
                    // nothing is tracked in pressedKeys.
                    if (scancode != UInt32.MaxValue)
                    {
                        VNCKeyEventType keyEventType = VNCKeyEventType.Up;
                        if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                        {
                            keyEventType = VNCKeyEventType.Down;
                            // Auto-repeat sends repeated WM_KEYDOWN messages with no WM_KEYUP
                            // between them. The check keeps each scancode in the list once, so
                            // ReleaseAllKeys sends a single Up per key.
                            if (!pressedKeys.Contains(scancode))
                            {
                                pressedKeys.Add(scancode);
                            }
                        }
                        else
                        {
                            // Removes only the first occurrence, which is enough because Down
                            // never adds a duplicate.
                            pressedKeys.Remove(scancode);
                        }

                        byte suppress = viewerControl.viewer.SendUSBKeyEvent(keyEventType, scancode);

                        // Returning true removes the message from the queue, so .NET never sees
                        // the key. Any other value lets normal Windows Forms key handling run as
                        // well.
                        return suppress == (byte)VNCUSBKeyEventResponse.Success;
                    }
                }

                return false;
            }
        }


        #region VNC Viewer callbacks

        //Status callback from VNC Viewer
        private void StatusCallback(IVNCViewerEvents viewer, VNCViewerStatus status, string closeReason)
        {
            StatusDelegate d = new StatusDelegate (Status);
            object[] parms = { status, closeReason };
            // SDK callbacks arrive on a non-UI thread, and BeginInvoke queues the work onto the
            // control's thread without blocking the SDK. It requires the control's window handle
            // to exist.
            BeginInvoke(d, parms);
        }

        private delegate void StatusDelegate(VNCViewerStatus status, string closeReason);

        private void Status(VNCViewerStatus status, string closeReason)
        {
            // Every status report tears down the display state. A fresh ServerInit or
            // PixelFormatChanged rebuilds it.
            DestroyPixelBuffer();

            serverDesktopSize = new Size(0, 0);
            currentPixelFormat = ViewerPixelFormat.Undefined;
        }

        //ServerInit callback from VNC Viewer
        private void ServerInitCallback(IVNCViewerEvents viewer, Size size, string desktopName, VNCPixelFormat serverNativePixelFormat)
        {
            ServerInitDelegate d = new ServerInitDelegate(ServerInit);
            object[] parms = { size, serverNativePixelFormat };
            BeginInvoke(d, parms);

        }
        private delegate void ServerInitDelegate(Size size, VNCPixelFormat serverNativePixelFormat);

        private void ServerInit(Size size, VNCPixelFormat serverNativePixelFormat)
        {
            ViewerPixelFormat pixelFormat = PixelBuffer.ConvertPixelFormat(serverNativePixelFormat);

            serverDesktopSize = size;
            // ServerInit replaces the bounds with the server's unrotated size. serverDesktopSize
            // is recomputed with rotation when the buffer is created.
            PixelBufferPixelBox.serverDesktopBounds =
                new Rectangle(0, 0, size.Width, size.Height);

            // A buffer is created here only if the server's native format already matches the
            // desired one. Otherwise drawing waits for PixelFormatChangedCallback after the format
            // requested in the constructor takes effect.
            if (pixelFormat == desiredPixelFormat)
            {
                CreatePixelBuffer(pixelFormat);
            }
        }

        //This callback is sent when the pixel format changes, maybe start
        //using the newly supported pixel format, else destroy the pixel
        //buffer if the pixel format transitions from supported to
        //unsupported.
        private void PixelFormatChangedCallback(IVNCViewerEvents sender, VNCPixelFormat newVncPixelFormat)
        {
            PixelFormatChangedDelegate d =
                new PixelFormatChangedDelegate(PixelFormatChanged);
            object[] parms = { newVncPixelFormat };
            BeginInvoke(d, parms);
        }
        private delegate void PixelFormatChangedDelegate(VNCPixelFormat newVncPixelFormat);

        private void PixelFormatChanged(VNCPixelFormat newVncPixelFormat)
        {
            ViewerPixelFormat newPixelFormat = ViewerPixelFormat.Undefined;
            // ConvertPixelFormat strips the Mapped variant. Without restoring it, a Mapped request
            // would be rebuilt as plain Rgb555 and no longer match desiredPixelFormat.
            if (desiredPixelFormat == ViewerPixelFormat.Format16bppRgb555Mapped &&
                PixelBuffer.ConvertPixelFormat(newVncPixelFormat) == ViewerPixelFormat.Format16bppRgb555)
            {
                // If you request Format16bppRgb555Mapped when the server only supports Format16bppRgb555
                // then PxielBuffer.ConvertPixelFormat will convert it to Format16bppRgb555 and this will
                // cause messes. If we know that's happening then we need to put the Mapped flag back on
                // the end!
                newPixelFormat = ViewerPixelFormat.Format16bppRgb555Mapped;
            }
            else
            {
                newPixelFormat = PixelBuffer.ConvertPixelFormat(newVncPixelFormat);
            }

            // Undefined means the new format cannot be drawn. The buffer is dropped and later
            // rectangle callbacks are ignored through the pixelBuffer null checks.
            if (newPixelFormat != ViewerPixelFormat.Undefined)
            {
                CreatePixelBuffer(newPixelFormat);
            }
            else
            {
                DestroyPixelBuffer();
            }
        }


        //This callback is sent when the server notifys the viewer of a new
        //desktop size.
        private void DesktopResizeCallback(IVNCViewerEvents sender, Size size)
        {
            DesktopResizeDelegate d = new DesktopResizeDelegate(DesktopResize);
            object[] parms = { size };
            BeginInvoke(d, parms);
        }
        private delegate void DesktopResizeDelegate(Size newSize);

        private void DesktopResize(Size newSize)
        {
            PixelBufferPixelBox.serverDesktopBounds =
                new Rectangle(0, 0, newSize.Width, newSize.Height);

            // We've got to recalculate bounds etc
            serverDesktopSize = PixelBufferPixelBox.Rotator(
                    PixelBufferPixelBox.serverDesktopBounds.Size,
                    PixelBufferPixelBox.currentRotation);

            if (pixelBuffer != null)
            {
                // The new buffer is built from the old one before the old one is destroyed, so the
                // existing image carries over at the new size. Reversing the order would lose the
                // content.
                PixelBuffer newPixelBuffer = new PixelBuffer(this, pixelBuffer,
                    PixelBufferPixelBox.serverDesktopBounds.Size);
                DestroyPixelBuffer();
                pixelBuffer = newPixelBuffer;
                VNCRotation r = PixelBufferPixelBox.currentRotation;
                pixelBuffer.RotateDesktop(r);
                pixelBufferPictureBox = new PixelBufferPixelBox(viewer, pixelBuffer);
                pixelBufferPictureBox.RotateDesktop(r);
                Controls.Add(pixelBufferPictureBox);
                // DestroyPixelBuffer removes the message filter, so every rebuild must add it
                // again. The add and remove pairing keeps exactly one registration while a picture
                // box exists.
                Application.AddMessageFilter(filter);

                CalculatePixelBufferRectangle();
                RefreshScreen();
            }
        }

        private void rotateDesktop(VNCRotation rotation)
        {
            serverDesktopSize = PixelBufferPixelBox.Rotator(
                PixelBufferPixelBox.serverDesktopBounds.Size, rotation);
            if (pixelBuffer != null)
            {
                PixelBuffer newPixelBuffer = new PixelBuffer(this, pixelBuffer,
                    PixelBufferPixelBox.serverDesktopBounds.Size);
                DestroyPixelBuffer();
                pixelBuffer = newPixelBuffer;
                pixelBuffer.RotateDesktop(rotation);
                pixelBufferPictureBox = new PixelBufferPixelBox(viewer, pixelBuffer);
                pixelBufferPictureBox.RotateDesktop(rotation);
                Controls.Add(pixelBufferPictureBox);
                Application.AddMessageFilter(filter);

                CalculatePixelBufferRectangle();
                RefreshScreen();
            }
        }

        //CreatePixelBuffer, creates the pixel buffer that is used to store the remote
        //desktop, given a width, height and pixel format.
        private void CreatePixelBuffer(ViewerPixelFormat pixelFormat)
        {

            // serverDesktopBounds holds the unrotated server size, while serverDesktopSize holds
            // the size as displayed. For a 90 or 270 degree rotation width and height are
            // presumably swapped by Rotator.
            serverDesktopSize = PixelBufferPixelBox.Rotator(
                PixelBufferPixelBox.serverDesktopBounds.Size, PixelBufferPixelBox.currentRotation);
            // Any existing buffer is destroyed first, so calling this repeatedly never leaves two
            // picture boxes or two registered filters.
            DestroyPixelBuffer();
            currentPixelFormat = pixelFormat;
            if (currentPixelFormat != ViewerPixelFormat.Undefined)
            {
                pixelBuffer = new PixelBuffer(this, currentPixelFormat,
                    PixelBufferPixelBox.serverDesktopBounds.Size);
                VNCRotation r = PixelBufferPixelBox.currentRotation;
                pixelBuffer.RotateDesktop(r);
                pixelBufferPictureBox = new PixelBufferPixelBox(viewer, pixelBuffer);
                pixelBufferPictureBox.RotateDesktop(r);
                Controls.Add(pixelBufferPictureBox);
                Application.AddMessageFilter(filter);

                CalculatePixelBufferRectangle();
                RefreshScreen();
            }
        }

        private void DestroyPixelBuffer()
        {
            if (pixelBufferPictureBox != null)
            {
                // Detach from this, so that the unmanaged data gets freed
                Controls.Remove(pixelBufferPictureBox);
                pixelBufferPictureBox.Image = null;
                pixelBufferPictureBox.Dispose();
                pixelBufferPictureBox = null;
                // Paired with each AddMessageFilter done when a picture box is created. Without a
                // picture box, key messages are not filtered.
                Application.RemoveMessageFilter(filter);
            }
            if (pixelBuffer != null)
            {
                pixelBuffer.Dispose();
                pixelBuffer = null;
            }
            // Stopping both timers prevents a pending tick from invalidating or resizing a picture
            // box that no longer exists or has been replaced.
            invalidationTimer.Stop();
            resizeTimer.Stop();
            // Clears currentPixelFormat, so CreatePixelBuffer must set it again after calling this
            // method.
            currentPixelFormat = ViewerPixelFormat.Undefined;
        }
        
        //This callback is sent when the server sends us a new ColorMap
        private void ColorMapChangedCallback(IVNCViewerEvents sender, Color[] colorMap)
        {
            ColorMapChangedDelegate d =
                new ColorMapChangedDelegate(colorMapChanged);
            object[] parms = { colorMap };
            BeginInvoke(d, parms);
        }
        private delegate void ColorMapChangedDelegate(Color[] colorMap);

        // May only be called from the control's thread.
        private void colorMapChanged(Color[] colorMap)
        {
            if (pixelBuffer != null)
            {
                pixelBuffer.colorMapChanged(colorMap);
            }
        }
        
        //This callback is sent when the server sends us a new image
        private void ImageRectangleCallback(IVNCViewerEvents sender, Rectangle rectangle, IntPtr pixelData, int pixelDataLength)
        {
            // This callback is coming in on another thread so we need to
            // copy this image data into managed code now before passing
            // it to the control's thread.
            byte[] pixelCopy = new byte[pixelDataLength];
            System.Runtime.InteropServices.Marshal.Copy(pixelData, pixelCopy, 0, pixelDataLength);

            ImageRectangleDelegate d =
                new ImageRectangleDelegate(imageRectangle);
            object[] parms = { rectangle, pixelCopy };
            BeginInvoke(d, parms);
        }
        private delegate void ImageRectangleDelegate(Rectangle rectangle, byte[] pixelData);

        // May only be called from the control's thread.
        private void imageRectangle(Rectangle rectangle, byte[] pixelData)
        {
            if (pixelBuffer != null)
            {
                pixelBuffer.imageRectangle(rectangle, pixelData);
            }
        }

        //This callback is sent when the server asks us to perform copy rectangle operation
        private void CopyRectangleCallback(IVNCViewerEvents sender, Rectangle destination, Point source)
        {
            CopyRectangleDelegate d =
                new CopyRectangleDelegate(copyRectangle);
            object[] parms = { destination, source };
            BeginInvoke(d, parms);
        }
        private delegate void CopyRectangleDelegate(Rectangle destination, Point source);

        // May only be called from the control's thread.
        private void copyRectangle(Rectangle destination, Point source)
        {
            if (pixelBuffer != null)
            {
                pixelBuffer.copyRectangle(destination, source);
            }
        }

        //This callback is sent when the server asks us to perform fill operation
        private void FillRectangleCallback(IVNCViewerEvents sender, Rectangle rectangle, IntPtr pixelData, int pixelDataLength)
        {
            // This callback is coming in on another thread so we need to
            // copy this image data into managed code now before passing
            // it to the control's thread.
            byte[] pixelCopy = new byte[pixelDataLength];
            System.Runtime.InteropServices.Marshal.Copy(pixelData, pixelCopy, 0, pixelDataLength);

            FillRectangleDelegate d =
                new FillRectangleDelegate(fillRectangle);
            object[] parms = { rectangle, pixelCopy };
            BeginInvoke(d, parms);
        }
        private delegate void FillRectangleDelegate(Rectangle rectangle, byte[] pixel);

        // May only be called from the control's thread.
        private void fillRectangle(Rectangle rectangle, byte[] pixel)
        {
            if (pixelBuffer != null)
            {
                pixelBuffer.fillRectangle(rectangle, pixel);
            }
        }

        //This callback is sent when the server sends the clipboard contents
        private void ServerCutTextCallback(IVNCViewerEvents sender, string text)
        {
            ServerCutTextDelegate d =
                new ServerCutTextDelegate(serverCutText);
            object[] parms = { text };
            BeginInvoke(d, parms);
        }
        private delegate void ServerCutTextDelegate(String text);

        private void serverCutText(string text)
        {
            // The clipboard needs an STA thread, which is why this runs on the control's thread
            // through BeginInvoke.
            if (string.IsNullOrEmpty(text))
            {
                Clipboard.Clear();
            }
            else
            {
                Clipboard.SetText(text);
            }
        }

        // This callback is sent when the remote rotates the desktop
        // of a VNC server.
        private void RotationCallback(IVNCViewerEvents sender, VNCRotation rotation)
        {
            RotationDelegate d =
                new RotationDelegate(rotateDesktop);
            object[] parms = { rotation };
            BeginInvoke(d, parms);
        }
        private delegate void RotationDelegate(VNCRotation rotation);

        #endregion

        #region Event handlers

        //Invalidation timer tick callback, causes PixelBufferPixelBox to be invalidated
        //  based on the current resize factor.
        private void invalidationTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick fires once per batch, and the next change starts a new
            // wait.
            invalidationTimer.Stop();
            InvalidateServerDesktopNow(invalidRectangle);
            invalidRectangle = Rectangle.Empty;
        }

        //resize timer tick callback, causes PixelBufferPixelBox to be resized and
        //  re-positioned based on the current control size.
        private void resizeTimer_Tick(object sender, EventArgs e)
        {
            resizeTimer.Stop();
            CalculatePixelBufferRectangle();
        }

        #endregion

        #region private methods

        /// <summary>
        /// The finalizer runs on the finalizer thread. Cleanup still touches the viewer and timers
        /// there.
        /// </summary>
        ~VNCViewerControl()
        {
            Cleanup();
        }

        //Clean up and get rid of resources held by the viewer
        private void Cleanup()
        {
            // Handlers are removed before Stop, so the SDK cannot post further BeginInvoke work to
            // a control that is being torn down.
            if (viewer != null)
            {
                #region Unregister viewer callback functions
                viewer.OnStatusCallback -= new VNCViewerStatusCallbackHandler(this.StatusCallback);
                viewer.OnServerInitCallback -= new VNCViewerServerInitCallbackHandler(this.ServerInitCallback);
                viewer.OnPixelFormatChangedCallback -= new VNCViewerPixelFormatChangedCallbackHandler(this.PixelFormatChangedCallback);
                viewer.OnDesktopResizeCallback -= new VNCViewerDesktopResizeCallbackHandler(this.DesktopResizeCallback);
                viewer.OnColorMapChangedCallback -= new VNCViewerColorMapChangedCallbackHandler(this.ColorMapChangedCallback);
                viewer.OnImageRectangleCallback -= new VNCViewerImageRectangleCallbackHandler(this.ImageRectangleCallback);
                viewer.OnCopyRectangleCallback -= new VNCViewerCopyRectangleCallbackHandler(this.CopyRectangleCallback);
                viewer.OnFillRectangleCallback -= new VNCViewerFillRectangleCallbackHandler(this.FillRectangleCallback);
                viewer.OnRotationCallback -= new VNCViewerRotationCallbackHandler(this.RotationCallback);
                #endregion
                Application.RemoveMessageFilter(filter);
                viewer.Stop();
                viewer.Dispose();
                viewer = null;
            }
            if (invalidationTimer != null)
            {
                invalidationTimer.Stop();
                invalidationTimer.Dispose();
                invalidationTimer = null;
            }
            if (resizeTimer != null)
            {
                resizeTimer.Stop();
                resizeTimer.Dispose();
                resizeTimer = null;
            }
        }

        // Calls the next function using the current desktop dimensions, to
        // force a full display update.
        internal void InvalidateServerDesktop()
        {
            // Covers the whole displayed desktop. Before ServerInit the size is 0x0, so the
            // rectangle is empty.
            InvalidateServerDesktop(
                Rectangle.FromLTRB(0, 0, serverDesktopSize.Width, serverDesktopSize.Height));
        }

        // Forces the given rectangle (coordinates are in terms of the server's
        // desktop) to be updated in the display, after the specified
        // invalidationTimeout if necessary.
        internal void InvalidateServerDesktop(Rectangle r)
        {
            if (pixelBufferPictureBox != null)
            {
                // Zero means no batching, so the area is invalidated immediately and nothing
                // accumulates in invalidRectangle.
                if (invalidationTimeout == 0)
                {
                    InvalidateServerDesktopNow(r);
                    return;
                }

                // There is a timeout, so we are going to wait until the
                // next redraw, this does mean we might also redraw
                // another change that came in within that time.
                invalidRectangle = Rectangle.Union(invalidRectangle, r);

                // The timer is started only if it is idle, so a stream of updates cannot keep
                // postponing the redraw. The first change fixes the deadline.
                if (!invalidationTimer.Enabled)
                {
                    invalidationTimer.Interval = invalidationTimeout;
                    invalidationTimer.Start();
                }
            }
        }

        private void InvalidateServerDesktopNow(Rectangle r)
        {
            if (pixelBufferPictureBox == null)
            {
                return;
            }

            // The rectangle arrives in server coordinates and is rotated into displayed
            // orientation first. Both the size comparison and the scaling below work in that
            // orientation.
            r = PixelBufferPixelBox.Rotate(r,
                PixelBufferPixelBox.serverDesktopBounds);

            // If the desktop is resized very rapidly, this code can
            // get executed after the PictureBox has been resized but
            // before PixelBuffer can catch up.
            if (pixelBufferPictureBox.Size != serverDesktopSize)
            {
                // Rather than figuring out which bits of the area to redraw,
                // we just fudge it by redrawing the area that would correspond
                // to the region at the old scale, plus some extra on all edges.
                double invertedScale = (double)
                    pixelBufferPictureBox.Width / (double) serverDesktopSize.Width;

                // Worked example: picture box width 500 and desktop width 1000 give a scale of
                // 0.5. A rectangle with X=100 and Width=50 becomes X=49 and Width=ceil(25)+2=27.
                // That is one extra pixel on each side, clamped at 0 and at the box size.
                r.X = Math.Max((int) (r.X * invertedScale) - 1, 0);
                r.Y = Math.Max((int) (r.Y * invertedScale) - 1, 0);
                r.Width = Math.Min((int) Math.Ceiling(r.Width * invertedScale) + 2,
                    pixelBufferPictureBox.Width);
                r.Height = Math.Min((int) Math.Ceiling(r.Height * invertedScale) + 2,
                    pixelBufferPictureBox.Height);
            }

            pixelBufferPictureBox.Invalidate(r);
        }

        // Calculates the right position and size for the PixelBuffer
        private void CalculatePixelBufferRectangle()
        {
            if (pixelBufferPictureBox != null)
            {
                // Calculate the correct size for it
                Point newLocation = new Point();
                Size newSize = new Size();

                // Worked example: a 1600x900 desktop has aspect 1.78. In an 800x800 panel (aspect
                // 1.0) the width branch applies, giving 800x450 at Y=(800-450)/2=175. In a
                // 2000x1000 panel the desktop fits unscaled at (200,50).
                if (Width >= serverDesktopSize.Width && Height >= serverDesktopSize.Height)
                {
                    // If the panel is bigger in both dimensions than the desktop,
                    // just centralise it.
                    newLocation.X = (Width - serverDesktopSize.Width) / 2;
                    newLocation.Y = (Height - serverDesktopSize.Height) / 2;
                    newSize = serverDesktopSize;
                    pixelBufferPictureBox.SizeMode = PictureBoxSizeMode.Normal;
                }
                else
                {
                    // Fit scaling is reached only when the panel is smaller in at least one
                    // dimension. A zero Height gives an infinite panelAspect and selects the
                    // height branch.
                    double imageAspect =
                        ((double)serverDesktopSize.Width) / ((double)serverDesktopSize.Height);
                    double panelAspect = ((double)Width) / ((double)Height);

                    if (imageAspect < panelAspect)
                    {
                        // If the desktop is in some way bigger than the panel,
                        // scale it down until it fits (having worked out the aspect
                        // ratios it's easy to tell which dimension to scale
                        // by).
                        //
                        // In this if statemnent, we scale by the height
                        newSize.Width = (int) (Height * imageAspect);
                        newSize.Height = Height;
                        newLocation.X = (Width - newSize.Width) / 2;
                        newLocation.Y = 0;
                    }
                    else
                    {
                        //and here, by the width
                        newSize.Width = Width;
                        newSize.Height = (int) (Width / imageAspect);
                        newLocation.X = 0;
                        newLocation.Y = (Height - newSize.Height) / 2;
                    }
                    pixelBufferPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                }

                // Set it to the new rectangle, but don't do it unless it's
                // changing the rectangle
                if (newLocation != pixelBufferPictureBox.Location || newSize != pixelBufferPictureBox.Size)
                {
                    pixelBufferPictureBox.Location = newLocation;
                    pixelBufferPictureBox.Size = newSize;
                }
            }
        }

        /// <summary>
        /// Compare pixel formats, primarily for sorting in a useful way, but
        /// also for the purpose of equality, to perform some kind of weird
        /// emulation.
        ///
        /// This is a full comparison, returning the Java's notion of "before",
        /// zero, and "greater than" respectively.
        /// 
        /// The ordering is chosen so that the early parts of the sorted list
        /// contain the subset of modes that are true colour so are a useful set
        /// of formats to offer in the GUI.
        /// </summary>
        private static int ComparePixelFormats(ViewerPixelFormat lhs, ViewerPixelFormat rhs)
        {
            VNCPixelFormat left = PixelBuffer.SupportedPixelFormats[lhs];
            VNCPixelFormat right = PixelBuffer.SupportedPixelFormats[rhs];

            // Depth is compared first, then true-colour flag, then the red, green and blue maxima.
            // Zero is returned only when all five fields are equal. The indexer throws for a
            // format missing from the table, but callers pass only keys taken from that table.
            if (left.depth != right.depth)
            {
                // Switching true colour to false colour formats is likely to
                // be visually disturbing to the user, so prefer formats with
                // the same number of bits per pixel first.
                return left.depth.CompareTo(right.depth);
            }
            if (left.trueColorFlag != right.trueColorFlag)
            {
                // Because bool compares false before true, palette formats sort ahead of
                // true-colour formats of the same depth.
                return left.trueColorFlag.CompareTo(right.trueColorFlag);
            }
            if (left.redMax != right.redMax)
            {
                return left.redMax.CompareTo(right.redMax);
            }
            if (left.greenMax != right.greenMax)
            {
                return left.greenMax.CompareTo(right.greenMax);
            }
            if (left.blueMax != right.blueMax)
            {
                return left.blueMax.CompareTo(right.blueMax);
            }
            return 0;
        }

        #endregion
    }
}

/*
 * Defines the exception types raised by the VNC viewer control: one base type derived from
 * ApplicationException and four subclasses. Each subclass keeps a fixed message in a private
 * constant and offers a constructor with and without an inner exception, so the message stays the
 * same whether or not a cause is wrapped. The pixel-format exception fills the format value into
 * its message.
 */
using System;

namespace RealVNC.VNCViewerControl {
    /// <summary>
    /// Common base for every exception below, so callers can catch all of the control's errors
    /// through this one type.
    /// </summary>
    public class VNCViewerControlException : ApplicationException {
        public VNCViewerControlException(string reason) : base(reason) { }
        public VNCViewerControlException(string reason, Exception inner) : base(reason, inner) { }
    }
    public class
    AuthenticationRequiredException : VNCViewerControlException {
        /// <summary>
        /// Both constructors pass this constant to the base, so the message never differs between
        /// them.
        /// </summary>
        private const string text =
            "The VNC server requires you to authenticate yourself.";

        public
        AuthenticationRequiredException()
            : base(text) {
        }
        public
        AuthenticationRequiredException(Exception inner)
            : base(text, inner) {
        }
    }
    public class
    UnsupportedPixelFormatException : VNCViewerControlException {
        /// <summary>
        /// String.Format puts the pixel format's string form into the {0} placeholder.
        /// </summary>
        private const string text =
            "VNCViewerControl does not support the pixel format {0}.";

        /// <summary>
        /// This overload and the next take a ViewerPixelFormat; the last two take a VNCPixelFormat
        /// and use the same message template.
        /// </summary>
        public
        UnsupportedPixelFormatException(RealVNC.VNCViewerSDK.
                                        ViewerPixelFormat pixelFormat)
            : base(String.Format(text, pixelFormat)) {
        }
        public
        UnsupportedPixelFormatException(RealVNC.VNCViewerSDK.
                                        ViewerPixelFormat pixelFormat,
                                        Exception inner)
            : base(String.Format(text, pixelFormat), inner) {
        }


        public
        UnsupportedPixelFormatException(RealVNC.VNCViewerSDK.VNCPixelFormat
                                        pixelFormat)
            : base(String.Format(text, pixelFormat)) {
        }
        public
        UnsupportedPixelFormatException(RealVNC.VNCViewerSDK.VNCPixelFormat
                                        pixelFormat,
                                        Exception inner)
            : base(String.Format(text, pixelFormat), inner) {
        }
    }
    public class
    NoSupportedPixelFormatsException : VNCViewerControlException {
        /// <summary>
        /// Single fixed message for the case where no Bitmap pixel format can be used for the RFB
        /// protocol.
        /// </summary>
        private const string text =
            "The System.Drawing.Bitmap implementation does not support any pixel formats "
          + "that are usable by the RFB protocol.";

        public
        NoSupportedPixelFormatsException()
            : base(text) {
        }
        public
        NoSupportedPixelFormatsException(Exception inner)
            : base(text, inner) {
        }
    }
    public class
    IllegalOperationWhileRunningException : VNCViewerControlException {
        /// <summary>
        /// Thrown for an operation that is not allowed while the viewer is running.
        /// </summary>
        private const string text =
            "This operation is not allowed while the VNC viewer is running.";

        public
        IllegalOperationWhileRunningException()
            : base(text) {
        }
        public
        IllegalOperationWhileRunningException(Exception inner)
            : base(text, inner) {
        }
    }
} // eof namespace RealVNC.VNCViewerControl

/*
 * Handler types for the viewer events; each takes the IVNCViewerEvents sender first, then data as
 * geometry, strings, arrays or unmanaged pixel pointers.
 */
using System;
using System.Drawing;

namespace RealVNC.VNCViewerSDK
{
  public delegate void VNCViewerServerInitCallbackHandler(
    IVNCViewerEvents sender,
    Size             desktopSize,
    string           desktopName,
    VNCPixelFormat   pixelFormat);

  public delegate void VNCViewerStatusCallbackHandler(
    IVNCViewerEvents sender,
    VNCViewerStatus  status,
    string           closeReason);

  public delegate void VNCViewerServerSignatureCallbackHandler(
    IVNCViewerEvents sender,
    byte[]           signature);

  public delegate void VNCViewerServerCutTextCallbackHandler(
    IVNCViewerEvents sender,
    string           text);

  public delegate void VNCViewerRotationCallbackHandler(
    IVNCViewerEvents sender,
    VNCRotation      rotation);

  public delegate void VNCViewerPixelFormatChangedCallbackHandler(
    IVNCViewerEvents sender,
    VNCPixelFormat   newPixelFormat);

  public delegate void VNCViewerColorMapChangedCallbackHandler(
    IVNCViewerEvents sender,
    Color[]          colorMap);

  /// <summary>
  /// Pixel bytes arrive as an unmanaged pointer with a byte count, so a handler copies them out,
  /// for example with Marshal.Copy over pixelDataLength bytes.
  /// </summary>
  public delegate void VNCViewerImageRectangleCallbackHandler(
    IVNCViewerEvents sender,
    Rectangle        rectangle,
    IntPtr           pixelData,
    int              pixelDataLength);

  /// <summary>
  /// Only the source corner is given; the copied area takes destination's size, so a 10 by 4
  /// destination copies source (0,0) through (9,3).
  /// </summary>
  public delegate void VNCViewerCopyRectangleCallbackHandler(
    IVNCViewerEvents sender,
    Rectangle        destination,
    Point            source);

  public delegate void VNCViewerFillRectangleCallbackHandler(
    IVNCViewerEvents sender,
    Rectangle        destination,
    IntPtr           pixelData,
    int              pixelDataLength);

  public delegate void VNCViewerDesktopResizeCallbackHandler(
    IVNCViewerEvents sender,
    Size             size);

  /// <summary>
  /// Both strings are out parameters, so every handler must assign them before returning, even when
  /// the matching flag is false.
  /// </summary>
  public delegate void VNCViewerCredentialsCallbackHandler(
    IVNCViewerEvents sender,
    bool             usernameRequired,
    out string       username,
    bool             passwordRequired,
    out string       password);
}

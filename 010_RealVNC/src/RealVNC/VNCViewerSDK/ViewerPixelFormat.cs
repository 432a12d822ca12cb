namespace RealVNC.VNCViewerSDK
{
  /// <summary>
  /// The pixel formats a viewer can draw; PixelBuffer.SupportedPixelFormats gives the RFB format of each.
  /// Format16bppRgb555Mapped is Rgb555 on the wire, asked for by a display that maps it itself.
  /// </summary>
  public enum ViewerPixelFormat
  {
    Undefined = 0,
    Format8bppIndexed,
    Format16bppRgb555,
    Format16bppRgb555Mapped,
    Format16bppRgb565,
    Format32bppRgb,
  }
}

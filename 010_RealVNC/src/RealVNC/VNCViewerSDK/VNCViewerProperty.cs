namespace RealVNC.VNCViewerSDK
{
  /// <summary>
  /// Read-only values of a running viewer (IVNCViewer.GetProperty); LastUsedEncoding is a VNCEncoding.
  /// </summary>
  public enum VNCViewerProperty
  {
    ServerDesktopWidth = 0,
    ServerDesktopHeight,
    LastUsedEncoding,
  }
}

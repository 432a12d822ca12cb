/*
 * Encoding codes whose numbers match the RFB protocol's standard encoding numbers.
 */
namespace RealVNC.VNCViewerSDK
{
  public enum VNCEncoding
  {
    Raw      = 0,
    CopyRect = 1,
    RRE      = 2,
    Hextile  = 5,
    TRLE     = 15,
    ZRLE     = 16,
  }
}

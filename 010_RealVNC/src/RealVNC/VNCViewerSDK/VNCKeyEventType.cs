/*
 * Key direction as RFB's down-flag: 0 for release, 1 for press.
 */
namespace RealVNC.VNCViewerSDK
{
  public enum VNCKeyEventType
  {
    Up   = 0,
    Down = 1,
  }
}

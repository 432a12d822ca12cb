/*
 * USB key results 0 to 2: not supported, success, failed.
 */
namespace RealVNC.VNCViewerSDK
{
  public enum VNCUSBKeyEventResponse
  {
    NotSupported = 0x00,
    Success      = 0x01,
    Failed       = 0x02,
  }
}

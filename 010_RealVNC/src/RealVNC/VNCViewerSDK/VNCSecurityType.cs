/*
 * Security type numbers; Invalid 0, None 1 and VncAuth 2 follow RFB.
 */
namespace RealVNC.VNCViewerSDK
{
  public enum VNCSecurityType
  {
    Invalid  =  0,
    None     =  1,
    VncAuth  =  2,
    RA2ne    =  6,
  }
}

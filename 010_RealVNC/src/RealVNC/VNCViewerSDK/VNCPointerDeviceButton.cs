/*
 * Button mask bits 1 through 8; Left, Middle, Right, WheelUp and WheelDown alias the first five,
 * so Left | Right is 5.
 */
using System;

namespace RealVNC.VNCViewerSDK
{
  [Flags]
  public enum VNCPointerDeviceButton
  {
    Button1   = 1 << 0,
    Button2   = 1 << 1,
    Button3   = 1 << 2,
    Button4   = 1 << 3,
    Button5   = 1 << 4,
    Button6   = 1 << 5,
    Button7   = 1 << 6,
    Button8   = 1 << 7,

    Left      = 1 << 0,
    Middle    = 1 << 1,
    Right     = 1 << 2,
    WheelUp   = 1 << 3,
    WheelDown = 1 << 4,
  }
}

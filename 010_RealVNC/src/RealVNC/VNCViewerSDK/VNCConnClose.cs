/*
 * Sequential layout that pairs a reason-string pointer with a byte alert flag.
 */
using System;
using System.Runtime.InteropServices;

namespace RealVNC.VNCViewerSDK
{
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct VNCConnClose
  {
    public IntPtr reasonString;
    public byte alertUser;
  }
}

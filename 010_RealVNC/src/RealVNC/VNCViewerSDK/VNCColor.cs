/*
 * Four sequential bytes per color: red, green, blue, then padding.
 */
using System.Runtime.InteropServices;

namespace RealVNC.VNCViewerSDK
{
  [StructLayout(LayoutKind.Sequential)]
  public struct VNCColor
  {
    public byte red;
    public byte green;
    public byte blue;
    public byte padding;
  }
}

namespace RealVNC.VNCViewerSDK
{
  /// <summary>
  /// An RFB pixel format, field for field as the protocol's PIXEL_FORMAT (ServerInit, SetPixelFormat).
  /// </summary>
  public struct VNCPixelFormat
  {
    public byte   bitsPerPixel;
    public byte   depth;
    public bool   bigEndianFlag;
    public bool   trueColorFlag;
    public ushort redMax;
    public ushort greenMax;
    public ushort blueMax;
    public byte   redShift;
    public byte   greenShift;
    public byte   blueShift;

    public VNCPixelFormat(byte bitsPerPixel, byte depth, bool trueColor,
                          ushort redMax, ushort greenMax, ushort blueMax,
                          byte redShift, byte greenShift, byte blueShift)
    {
      this.bitsPerPixel = bitsPerPixel;
      this.depth = depth;
      this.bigEndianFlag = false;
      this.trueColorFlag = trueColor;
      this.redMax = redMax;
      this.greenMax = greenMax;
      this.blueMax = blueMax;
      this.redShift = redShift;
      this.greenShift = greenShift;
      this.blueShift = blueShift;
    }
  }
}

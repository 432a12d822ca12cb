// Stand-in for the viewer SDK's native engine behind IVNCViewer (which can't be had): a small RFB 3.3/3.7/3.8
// client over TCP. None and VNC authentication; SetPixelFormat, SetEncodings (Raw, CopyRect, DesktopSize);
// framebuffer update requests; key, pointer and cut-text events; the status and drawing callbacks of
// IVNCViewerEvents, raised from its own reader thread. VNCViewerSDK.CreateViewer returns it; KVMView.csproj
// compiles this file into KVMView.exe.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace RealVNC.VNCViewerSDK
{
  internal class RfbViewer : IVNCViewer
  {
    public event VNCViewerStatusCallbackHandler OnStatusCallback;
    public event VNCViewerCredentialsCallbackHandler OnCredentialsCallback;
    public event VNCViewerServerSignatureCallbackHandler OnServerSignatureCallback;
    public event VNCViewerServerInitCallbackHandler OnServerInitCallback;
    public event VNCViewerPixelFormatChangedCallbackHandler OnPixelFormatChangedCallback;
    public event VNCViewerColorMapChangedCallbackHandler OnColorMapChangedCallback;
    public event VNCViewerImageRectangleCallbackHandler OnImageRectangleCallback;
    public event VNCViewerCopyRectangleCallbackHandler OnCopyRectangleCallback;
    public event VNCViewerFillRectangleCallbackHandler OnFillRectangleCallback;
    public event VNCViewerDesktopResizeCallbackHandler OnDesktopResizeCallback;
    public event VNCViewerServerCutTextCallbackHandler OnServerCutTextCallback;
    public event VNCViewerRotationCallbackHandler OnRotationCallback;

    private const int DesktopSizeEncoding = -223;
    private readonly bool shared;
    private readonly Dictionary<string, string> parameters = new Dictionary<string, string>
    {
      { "RelativePtr", "0" }, { "PreferredEncoding", "Raw" },
    };
    private readonly object writeLock = new object();
    private TcpClient client;
    private Stream stream;
    private Thread reader;
    private volatile bool stopping;
    private volatile bool ready;               // past ServerInit: the owner's messages may go out
    private VNCPixelFormat requested;          // asked for by the owner
    private VNCPixelFormat pixelFormat;        // in use on the wire
    private VNCPixelFormat? pendingFormat;     // to send between two updates
    private Size desktop;
    private int lastEncoding;
    private volatile bool updatesEnabled = true;
    private volatile bool fullUpdate;
    private readonly Color[] colorMap = new Color[256];

    public RfbViewer(bool shared)
    {
      this.shared = shared;
    }

    public void Start(string serverName)
    {
      Stop();
      string host = serverName;
      int port;
      int colon = serverName.LastIndexOf(':');
      if (colon > 0 && int.TryParse(serverName.Substring(colon + 1), out port))
      {
        host = serverName.Substring(0, colon);
      }
      else
      {
        port = 5900;
      }
      stopping = false;
      TcpClient tcp = new TcpClient();
      client = tcp;
      reader = new Thread(() => Run(tcp, host, port)) { IsBackground = true, Name = "RFB " + serverName };
      reader.Start();
    }

    public void Stop()
    {
      Thread running = reader;
      if (running == null)
      {
        return;
      }
      stopping = true;
      client.Close();
      if (running != Thread.CurrentThread)
      {
        running.Join(5000);
      }
      reader = null;
    }

    public void Dispose()
    {
      Stop();
    }

    public string GetParameter(string name)
    {
      string value;
      return parameters.TryGetValue(name, out value) ? value : null;
    }

    public void SetParameter(string name, string value)
    {
      parameters[name] = value;
    }

    public int GetProperty(VNCViewerProperty id)
    {
      switch (id)
      {
        case VNCViewerProperty.ServerDesktopWidth: return desktop.Width;
        case VNCViewerProperty.ServerDesktopHeight: return desktop.Height;
        default: return lastEncoding;
      }
    }

    /// <summary>
    /// Before a connection the format is sent after ServerInit; while connected it is sent between two
    /// updates, after a full update has been asked for, so that no update in the old format is still on
    /// its way when the owner's buffer changes format.
    /// </summary>
    public void SetPixelFormat(VNCPixelFormat pixelFormat)
    {
      requested = pixelFormat;
      if (ready)
      {
        pendingFormat = pixelFormat;
        RequestUpdate(false);
      }
    }

    public void SendPointerEvent(VNCPointerDeviceButton buttonMask, Point location)
    {
      Post(5, (byte)buttonMask, (byte)(location.X >> 8), (byte)location.X, (byte)(location.Y >> 8), (byte)location.Y);
    }

    public void SendKeyEvent(VNCKeyEventType eventType, uint keySymbol)
    {
      Post(4, (byte)eventType, 0, 0, (byte)(keySymbol >> 24), (byte)(keySymbol >> 16), (byte)(keySymbol >> 8), (byte)keySymbol);
    }

    /// <summary>
    /// Plain RFB has no USB key message: the key is left to the keysym path.
    /// </summary>
    public byte SendUSBKeyEvent(VNCKeyEventType eventType, uint usbScancode)
    {
      return (byte)VNCUSBKeyEventResponse.NotSupported;
    }

    public void SendClientCutText(string text)
    {
      byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(text);
      byte[] message = new byte[8 + bytes.Length];
      message[0] = 6;
      PutU32(message, 4, (uint)bytes.Length);
      Buffer.BlockCopy(bytes, 0, message, 8, bytes.Length);
      Post(message);
    }

    /// <summary>
    /// RFB servers don't rotate: the viewer turns its own view.
    /// </summary>
    public void RotateDesktop(VNCRotation rotation)
    {
      if (OnRotationCallback != null)
      {
        OnRotationCallback(this, rotation);
      }
    }

    public bool DisplayUpdatesEnabled
    {
      get { return updatesEnabled; }
      set
      {
        updatesEnabled = value;
        if (value && ready)
        {
          RequestUpdate(false);
        }
      }
    }

    private void Run(TcpClient tcp, string host, int port)
    {
      bool initialised = false;
      VNCViewerStatus status;
      string reason = string.Empty;
      try
      {
        tcp.Connect(host, port);
        stream = tcp.GetStream();
        Handshake();
        initialised = true;
        while (true)
        {
          ReadMessage();
        }
      }
      catch (RfbException e)
      {
        status = e.Status;
        reason = e.Message;
      }
      catch (SocketException e)
      {
        reason = e.Message;
        switch (e.SocketErrorCode)
        {
          case SocketError.ConnectionRefused: status = VNCViewerStatus.ConnectionRefused; break;
          case SocketError.TimedOut: status = VNCViewerStatus.ConnectionTimedOut; break;
          case SocketError.HostUnreachable: status = VNCViewerStatus.HostUnreachable; break;
          case SocketError.NetworkUnreachable: status = VNCViewerStatus.NetworkUnreachable; break;
          case SocketError.HostNotFound: case SocketError.NoData: case SocketError.TryAgain:
            status = VNCViewerStatus.DNSFailure; break;
          default: status = initialised ? VNCViewerStatus.Disconnected : VNCViewerStatus.ConnectionClosed; break;
        }
      }
      catch (Exception e)
      {
        // End of stream, or the socket closed under the reader by Stop.
        reason = e.Message;
        status = initialised ? VNCViewerStatus.Disconnected : VNCViewerStatus.ConnectionClosed;
      }
      if (stopping)
      {
        status = VNCViewerStatus.Stopped;
      }
      ready = false;
      stream = null;
      tcp.Close();
      if (OnStatusCallback != null)
      {
        OnStatusCallback(this, status, reason);
      }
    }

    private void Handshake()
    {
      string version = Encoding.ASCII.GetString(Read(12));
      if (!version.StartsWith("RFB "))
      {
        throw new RfbException(VNCViewerStatus.ServerUnsupported, "Not an RFB server");
      }
      int minor = Math.Min(int.Parse(version.Substring(8, 3)), 8);
      if (minor != 7 && minor != 8)
      {
        minor = 3;
      }
      Send(Encoding.ASCII.GetBytes(string.Format("RFB 003.{0:000}\n", minor)));

      int security;
      if (minor == 3)
      {
        security = (int)ReadU32();
        if (security == 0)
        {
          throw new RfbException(VNCViewerStatus.ServerUnsupported, ReadString());
        }
      }
      else
      {
        byte[] types = Read(Read(1)[0]);
        if (types.Length == 0)
        {
          throw new RfbException(VNCViewerStatus.ServerUnsupported, ReadString());
        }
        security = Array.IndexOf(types, (byte)VNCSecurityType.None) >= 0 ? (int)VNCSecurityType.None
                 : Array.IndexOf(types, (byte)VNCSecurityType.VncAuth) >= 0 ? (int)VNCSecurityType.VncAuth : 0;
        if (security == 0)
        {
          throw new RfbException(VNCViewerStatus.ServerUnsupported, "No supported security type");
        }
        Send((byte)security);
      }
      if (security == (int)VNCSecurityType.VncAuth)
      {
        byte[] challenge = Read(16);
        string username = null, password = null;
        if (OnCredentialsCallback != null)
        {
          OnCredentialsCallback(this, false, out username, true, out password);
        }
        Send(VncAuthResponse(password ?? string.Empty, challenge));
      }
      else if (security != (int)VNCSecurityType.None)
      {
        throw new RfbException(VNCViewerStatus.ServerUnsupported, "Unsupported security type " + security);
      }
      if (minor == 8 || security == (int)VNCSecurityType.VncAuth)
      {
        if (ReadU32() != 0)
        {
          throw new RfbException(VNCViewerStatus.AuthenticationFailure, minor == 8 ? ReadString() : "Authentication failed");
        }
      }

      Send((byte)(shared ? 1 : 0));
      desktop = new Size(ReadU16(), ReadU16());
      VNCPixelFormat native = ReadPixelFormat();
      string name = ReadString();
      if (OnServerInitCallback != null)
      {
        OnServerInitCallback(this, desktop, name, native);
      }
      Send(new byte[] { 2, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0x21 });   // CopyRect, Raw, DesktopSize
      pixelFormat = native;
      VNCPixelFormat wanted = requested.bitsPerPixel == 0 ? native : requested;
      SendPixelFormat(wanted, !wanted.Equals(native));
      RequestUpdate(false);
      ready = true;
    }

    private void SendPixelFormat(VNCPixelFormat format, bool changed)
    {
      byte[] message = new byte[20];
      message[0] = 0;
      message[4] = format.bitsPerPixel;
      message[5] = format.depth;
      message[6] = (byte)(format.bigEndianFlag ? 1 : 0);
      message[7] = (byte)(format.trueColorFlag ? 1 : 0);
      PutU16(message, 8, format.redMax);
      PutU16(message, 10, format.greenMax);
      PutU16(message, 12, format.blueMax);
      message[14] = format.redShift;
      message[15] = format.greenShift;
      message[16] = format.blueShift;
      Send(message);
      pixelFormat = format;
      if (changed && OnPixelFormatChangedCallback != null)
      {
        OnPixelFormatChangedCallback(this, format);
      }
    }

    private void RequestUpdate(bool incremental)
    {
      if (!incremental)
      {
        fullUpdate = true;
      }
      byte[] message = new byte[10];
      message[0] = 3;
      message[1] = (byte)(incremental ? 1 : 0);
      PutU16(message, 6, (ushort)desktop.Width);
      PutU16(message, 8, (ushort)desktop.Height);
      Send(message);
    }

    private void ReadMessage()
    {
      byte type = Read(1)[0];
      switch (type)
      {
        case 0:
          ReadUpdate();
          if (pendingFormat.HasValue)
          {
            VNCPixelFormat format = pendingFormat.Value;
            pendingFormat = null;
            SendPixelFormat(format, true);
            RequestUpdate(false);
          }
          else
          {
            RequestUpdate(!fullUpdate);
          }
          break;
        case 1:
          Read(1);
          int first = ReadU16(), count = ReadU16();
          for (int i = 0; i < count; i++)
          {
            int r = ReadU16(), g = ReadU16(), b = ReadU16();
            if (first + i < colorMap.Length)
            {
              colorMap[first + i] = Color.FromArgb(r >> 8, g >> 8, b >> 8);
            }
          }
          if (OnColorMapChangedCallback != null)
          {
            OnColorMapChangedCallback(this, (Color[])colorMap.Clone());
          }
          break;
        case 2:
          break;   // Bell
        case 3:
          Read(3);
          string text = Encoding.GetEncoding("ISO-8859-1").GetString(Read((int)ReadU32()));
          if (OnServerCutTextCallback != null)
          {
            OnServerCutTextCallback(this, text);
          }
          break;
        default:
          throw new RfbException(VNCViewerStatus.ServerUnsupported, "Unknown server message " + type);
      }
    }

    private void ReadUpdate()
    {
      Read(1);
      int rectangles = ReadU16();
      fullUpdate = false;
      for (int i = 0; i < rectangles; i++)
      {
        Rectangle rect = new Rectangle(ReadU16(), ReadU16(), ReadU16(), ReadU16());
        int encoding = (int)ReadU32();
        switch (encoding)
        {
          case (int)VNCEncoding.Raw:
            byte[] pixels = Read(rect.Width * rect.Height * (pixelFormat.bitsPerPixel / 8));
            if (updatesEnabled && OnImageRectangleCallback != null)
            {
              GCHandle pin = GCHandle.Alloc(pixels, GCHandleType.Pinned);
              try
              {
                OnImageRectangleCallback(this, rect, pin.AddrOfPinnedObject(), pixels.Length);
              }
              finally
              {
                pin.Free();
              }
            }
            break;
          case (int)VNCEncoding.CopyRect:
            Point source = new Point(ReadU16(), ReadU16());
            if (updatesEnabled && OnCopyRectangleCallback != null)
            {
              OnCopyRectangleCallback(this, rect, source);
            }
            break;
          case DesktopSizeEncoding:
            desktop = rect.Size;
            if (OnDesktopResizeCallback != null)
            {
              OnDesktopResizeCallback(this, desktop);
            }
            fullUpdate = true;
            continue;
          default:
            throw new RfbException(VNCViewerStatus.ServerUnsupported, "Unsupported encoding " + encoding);
        }
        lastEncoding = encoding;
      }
    }

    /// <summary>
    /// VNC authentication: the challenge DES-encrypted with the password (8 bytes, zero padded, each byte
    /// bit-reversed) as key.
    /// </summary>
    private static byte[] VncAuthResponse(string password, byte[] challenge)
    {
      byte[] key = new byte[8];
      byte[] chars = Encoding.GetEncoding("ISO-8859-1").GetBytes(password);
      for (int i = 0; i < 8 && i < chars.Length; i++)
      {
        byte b = chars[i], r = 0;
        for (int bit = 0; bit < 8; bit++)
        {
          r |= (byte)(((b >> bit) & 1) << (7 - bit));
        }
        key[i] = r;
      }
      using (DES des = DES.Create())
      {
        des.Mode = CipherMode.ECB;
        des.Padding = PaddingMode.None;
        using (ICryptoTransform encryptor = des.CreateEncryptor(key, new byte[8]))
        {
          return encryptor.TransformFinalBlock(challenge, 0, challenge.Length);
        }
      }
    }

    private VNCPixelFormat ReadPixelFormat()
    {
      byte[] b = Read(16);
      VNCPixelFormat format = new VNCPixelFormat(b[0], b[1], b[3] != 0, (ushort)(b[4] << 8 | b[5]),
        (ushort)(b[6] << 8 | b[7]), (ushort)(b[8] << 8 | b[9]), b[10], b[11], b[12]);
      format.bigEndianFlag = b[2] != 0;
      return format;
    }

    private string ReadString()
    {
      return Encoding.UTF8.GetString(Read((int)ReadU32()));
    }

    private int ReadU16()
    {
      byte[] b = Read(2);
      return b[0] << 8 | b[1];
    }

    private uint ReadU32()
    {
      byte[] b = Read(4);
      return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
    }

    private byte[] Read(int count)
    {
      byte[] buffer = new byte[count];
      for (int done = 0; done < count; )
      {
        int n = stream.Read(buffer, done, count - done);
        if (n <= 0)
        {
          throw new EndOfStreamException("The server closed the connection");
        }
        done += n;
      }
      return buffer;
    }

    private void Post(params byte[] message)
    {
      if (ready)
      {
        Send(message);
      }
    }

    private void Send(params byte[] message)
    {
      Stream s = stream;
      if (s == null)
      {
        return;
      }
      lock (writeLock)
      {
        try
        {
          s.Write(message, 0, message.Length);
        }
        catch (IOException)
        {
          // The reader sees the broken connection and reports it.
        }
        catch (ObjectDisposedException)
        {
        }
      }
    }

    private static void PutU16(byte[] b, int at, ushort value)
    {
      b[at] = (byte)(value >> 8);
      b[at + 1] = (byte)value;
    }

    private static void PutU32(byte[] b, int at, uint value)
    {
      PutU16(b, at, (ushort)(value >> 16));
      PutU16(b, at + 2, (ushort)value);
    }

    private class RfbException : Exception
    {
      public readonly VNCViewerStatus Status;

      public RfbException(VNCViewerStatus status, string reason) : base(reason)
      {
        Status = status;
      }
    }
  }
}

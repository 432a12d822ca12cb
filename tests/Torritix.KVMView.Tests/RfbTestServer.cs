using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Torritix.KVMView.Tests
{
    /// <summary>
    /// A tiny RFB 3.8 server on 127.0.0.1:5900 (the port KVMView's RFB path connects to) with no
    /// authentication and a 64x48 desktop: it records what the viewer sends, one line per message.
    /// </summary>
    public sealed class RfbTestServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 5900);
        readonly List<string> events = new List<string>();

        public RfbTestServer()
        {
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string[] Events { get { lock (events) return events.ToArray(); } }

        void Record(string e) { lock (events) events.Add(e); }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream s = client.GetStream())
            {
                try
                {
                    Write(s, System.Text.Encoding.ASCII.GetBytes("RFB 003.008\n"));
                    Read(s, 12);
                    Write(s, new byte[] { 1, 1 });             // security types: None
                    Read(s, 1);
                    Write(s, new byte[] { 0, 0, 0, 0 });       // SecurityResult OK
                    Read(s, 1);                                // ClientInit
                    Write(s, new byte[] { 0, 64, 0, 48, 32, 24, 0, 1, 0, 255, 0, 255, 0, 255, 16, 8, 0, 0, 0, 0, 0, 0, 0, 4 });
                    Write(s, System.Text.Encoding.ASCII.GetBytes("test"));
                    Record("connected");
                    while (true)
                    {
                        byte[] b;
                        switch (Read(s, 1)[0])
                        {
                            case 0: b = Read(s, 19); Record(string.Format("pixelformat {0} {1}", b[3], b[6] == 1 ? "truecolor" : "colormap")); break;
                            case 2: b = Read(s, 3); Read(s, 4 * (b[1] << 8 | b[2])); break;
                            case 3: b = Read(s, 9); if (b[0] == 0) { Record("full update request"); Write(s, new byte[4]); } break;   // an empty update
                            case 4: b = Read(s, 7); Record(string.Format("key {0} {1:X}", b[0] == 1 ? "down" : "up", b[3] << 24 | b[4] << 16 | b[5] << 8 | b[6])); break;
                            case 5: Read(s, 5); break;
                            case 6: b = Read(s, 7); Read(s, b[3] << 24 | b[4] << 16 | b[5] << 8 | b[6]); break;
                            default: throw new IOException("unknown message");
                        }
                    }
                }
                catch (IOException) { Record("closed"); }
            }
        }

        static void Write(Stream s, byte[] b) { s.Write(b, 0, b.Length); }

        static byte[] Read(Stream s, int count)
        {
            byte[] b = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = s.Read(b, done, count - done)) <= 0) throw new IOException("closed");
            return b;
        }

        public void Dispose() { listener.Stop(); }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace Torritix.KVMView.Tests
{
    /// <summary>
    /// KVMView.exe started as its users start it, on an Xvfb display of its own, with a fresh profile (HOME) and
    /// log folder (ProgramData); the menus are clicked with xdotool.
    /// </summary>
    public sealed class KVMViewSession : IDisposable
    {
        public static readonly string AppDir = AppDomain.CurrentDomain.BaseDirectory;
        readonly List<Process> processes = new List<Process>();
        public readonly string Home = Path.Combine(Path.GetTempPath(), "kvmview-" + Guid.NewGuid().ToString("N"));
        public string Display { get; private set; }
        public Process KVMView { get; private set; }

        public KVMViewSession()
        {
            Directory.CreateDirectory(Home);
            Display = StartXvfb("1024x768x24");
        }

        public string LogFile { get { return Path.Combine(Home, "Torritix", "AMTPlugin", "AMTPlugin.log"); } }

        public string Log { get { return File.Exists(LogFile) ? File.ReadAllText(LogFile) : string.Empty; } }

        /// <summary>An X display of its own, on the first free number.</summary>
        public string StartXvfb(string screen)
        {
            for (int n = 70 + new Random().Next(300); ; n++)
            {
                if (File.Exists("/tmp/.X" + n + "-lock") || File.Exists("/tmp/.X11-unix/X" + n))
                    continue;
                Start("Xvfb", ":" + n + " -screen 0 " + screen + " -nolisten tcp", null);
                if (WaitFor(() => File.Exists("/tmp/.X11-unix/X" + n), 10))
                    return ":" + n;
            }
        }

        public Process Start(string file, string args, string display)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["DISPLAY"] = display ?? Display;
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Home, ".local", "share");
            info.EnvironmentVariables["ProgramData"] = Home;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var p = Process.Start(info);
            p.OutputDataReceived += delegate { };
            p.ErrorDataReceived += delegate { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            lock (processes) processes.Add(p);
            return p;
        }

        /// <summary>mono KVMView.exe args (from dir, the build output by default).</summary>
        public Process StartKVMView(string args, string dir = null)
        {
            KVMView = Start("mono", Path.Combine(dir ?? AppDir, "KVMView.exe") + " " + args, null);
            return KVMView;
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
                if (condition()) return true;
            return condition();
        }

        public bool WaitForLog(string pattern, int seconds = 30)
        {
            return WaitFor(() => Regex.IsMatch(Log, pattern), seconds);
        }

        public string XDoTool(string args)
        {
            var info = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["DISPLAY"] = Display;
            using (var p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit(10000);
                return output.Trim();
            }
        }

        /// <summary>Whether a window whose title matches is shown.</summary>
        public bool HasWindow(string title, int seconds = 20)
        {
            return WaitFor(() => XDoTool("search --onlyvisible --name \"" + title + "\"").Length > 0, seconds);
        }

        /// <summary>Clicks a point of the window whose title matches: a menu, then its items in turn.</summary>
        public void Click(string title, params int[] xy)
        {
            int[] at = WindowAt(title);
            for (int i = 0; i < xy.Length; i += 2)
            {
                XDoTool(string.Format("mousemove {0} {1}", at[0] + xy[i], at[1] + xy[i + 1]));
                Thread.Sleep(600);
                XDoTool("click 1");
                Thread.Sleep(800);
            }
        }

        /// <summary>The top left corner of the window whose title matches.</summary>
        public int[] WindowAt(string title)
        {
            string id = XDoTool("search --onlyvisible --name \"" + title + "\"").Split('\n').First();
            var m = Regex.Match(XDoTool("getwindowgeometry " + id), @"Position: (\d+),(\d+)");
            return new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value) };
        }

        /// <summary>The colour of a point of the display, as 0xRRGGBB.</summary>
        public int PixelAt(int x, int y)
        {
            byte[] rgb = Screenshot(Display);
            int i = (y * 1024 + x) * 3;
            return rgb[i] << 16 | rgb[i + 1] << 8 | rgb[i + 2];
        }

        /// <summary>The display's pixels as 24-bit RGB (one ImageMagick import).</summary>
        public byte[] Screenshot(string display)
        {
            var info = new ProcessStartInfo("import", "-window root -depth 8 rgb:-") { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["DISPLAY"] = display;
            using (var p = Process.Start(info))
            using (var buffer = new MemoryStream())
            {
                p.StandardOutput.BaseStream.CopyTo(buffer);
                p.WaitForExit(10000);
                return buffer.ToArray();
            }
        }

        public static void WaitForPort(int port)
        {
            WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) return true; }
                catch (SocketException) { return false; }
            }, 15);
        }

        public void Dispose()
        {
            lock (processes)
                foreach (var p in Enumerable.Reverse(processes))
                {
                    try { if (!p.HasExited) { p.Kill(); p.WaitForExit(5000); } } catch (InvalidOperationException) { }
                }
            try { Directory.Delete(Home, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Torritix.KVMView.Tests
{
    /// <summary>
    /// KVMView's jobs through its RFB path (-host 127.0.0.1 -nows -rfbpass P), run as its users run it. One class:
    /// the tests share port 5900 and run one after the other. Menu clicks are relative to the main window.
    /// </summary>
    public class KVMViewTests
    {
        const string Connected = "KVM View - 127.0.0.1";
        static readonly int[] Tools = { 183, 14 }, Connection = { 103, 14 }, File_ = { 29, 14 }, Help = { 239, 14 };

        static int[] Menu(int[] menu, params int[] items) { return menu.Concat(items).ToArray(); }

        static KVMViewSession ConnectedSession(RfbTestServer server)
        {
            var session = new KVMViewSession();
            try
            {
                session.StartKVMView("-host 127.0.0.1 -nows -rfbpass P");
                Assert.True(session.WaitForLog("KVM Message: Connected"), session.Log);
                Assert.True(session.HasWindow(Connected));
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        [Fact]
        public void K1_ConnectsToVncServerAndShowsItsScreen()
        {
            using (var session = new KVMViewSession())
            {
                string remote = session.StartXvfb("320x240x24");
                string png = Path.Combine(session.Home, "remote.png");
                session.Start("convert", "-size 320x240 xc:#FF00FF " + png, null).WaitForExit(20000);
                session.Start("display", "-window root " + png, remote).WaitForExit(20000);
                session.Start("x11vnc", "-display " + remote + " -rfbport 5900 -localhost -passwd P -forever -shared -quiet", remote);
                KVMViewSession.WaitForPort(5900);

                session.StartKVMView("-host 127.0.0.1 -nows -rfbpass P");

                Assert.True(session.WaitForLog("KVMVUE-OSC01"), session.Log);              // ServerInit received
                Assert.True(session.WaitForLog("KVM Message: Connected"), session.Log);
                Assert.True(KVMViewSession.WaitFor(() =>
                {
                    byte[] rgb = session.Screenshot(session.Display);
                    int magenta = 0;
                    for (int i = 0; i + 2 < rgb.Length; i += 3)
                        if (rgb[i] > 240 && rgb[i + 1] < 16 && rgb[i + 2] > 240) magenta++;
                    return magenta > 300 * 200;                                             // the remote desktop drawn
                }, 20));
            }
        }

        [Fact]
        public void K2_SendsCtrlAltDel()
        {
            using (var server = new RfbTestServer())
            using (var session = ConnectedSession(server))
            {
                session.Click(Connected, Menu(Tools, 256, 39));

                Assert.True(KVMViewSession.WaitFor(() => server.Events.Count(e => e.StartsWith("key")) >= 8, 10), string.Join("\n", server.Events));
                Assert.Equal(new[] { "key down FFE3", "key down FFE9", "key down FFFF", "key up FFE3", "key up FFE9", "key up FFFF" },
                             server.Events.Where(e => e.StartsWith("key")).Skip(2));    // after the Shift that wakes the screen
            }
        }

        [Fact]
        public void K3_ColourQualityFullScreenAndRefresh()
        {
            using (var server = new RfbTestServer())
            using (var session = ConnectedSession(server))
            {
                Assert.True(KVMViewSession.WaitFor(() => server.Events.Contains("pixelformat 16 truecolor"), 10));   // Maximum, the saved default
                session.Click(Connected, Menu(Connection, 140, 113, 290, 159));                                   // Color Quality > Low
                Assert.True(KVMViewSession.WaitFor(() => server.Events.Contains("pixelformat 8 colormap"), 10), string.Join("\n", server.Events));

                int full = server.Events.Count(e => e == "full update request");
                session.Click(Connected, Menu(Connection, 121, 83));                                              // Refresh
                Assert.True(KVMViewSession.WaitFor(() => server.Events.Count(e => e == "full update request") > full, 10));

                int[] at = session.WindowAt(Connected);
                Assert.Equal(0xECE9D8, session.PixelAt(at[0] + 172, at[1] + 567));                            // the status bar
                session.Click(Connected, Menu(Connection, 133, 157));                                             // Full Screen (maximized by a window manager)
                Assert.True(KVMViewSession.WaitFor(() => session.PixelAt(at[0] + 172, at[1] + 567) != 0xECE9D8, 10));   // no status bar
            }
        }

        [Fact]
        public void K4_StopStartAndExitWithPromptRememberingTheWindow()
        {
            using (var server = new RfbTestServer())
            using (var session = ConnectedSession(server))
            {
                session.Click(Connected, Menu(Connection, 110, 61));                                              // Stop
                Assert.True(KVMViewSession.WaitFor(() => server.Events.Contains("closed"), 10));
                Assert.True(session.WaitForLog("VNC Viewer Status = Stopped"));
                session.Click("KVMView", Menu(Connection, 110, 39));                                             // Start
                Assert.True(KVMViewSession.WaitFor(() => server.Events.Count(e => e == "connected") == 2, 20));
                Assert.True(session.HasWindow(Connected));
                session.XDoTool("search --onlyvisible --name \"" + Connected + "\" windowmove 70 60");

                session.Click(Connected, Menu(File_, 62, 39));                                                    // Exit
                Assert.True(session.HasWindow("^KVMView$"));                                                     // the exit prompt
                session.XDoTool("key Return");                                                                  // Yes
                Assert.True(session.KVMView.WaitForExit(20000));
                string userConfig = Directory.GetFiles(session.Home, "user.config", SearchOption.AllDirectories).Single();
                Assert.Matches("ViewerSettings[^$]*WindowWidth\"[^<]*<value>[1-9]", File.ReadAllText(userConfig));

                session.StartKVMView("-host 127.0.0.1 -nows -rfbpass P");                                       // reopens where it was left
                Assert.True(KVMViewSession.WaitFor(() => session.HasWindow(Connected) && session.WindowAt(Connected).SequenceEqual(new[] { 70, 60 }), 20));
            }
        }

        [Fact]
        public void K8_ConnectionDialogConnectsAndSavesTheSettings()
        {
            using (var server = new RfbTestServer())
            using (var session = new KVMViewSession())
            {
                session.StartKVMView("-nows -rfbpass P");                                                       // no host: the dialog asks
                Assert.True(session.HasWindow("KVMView Connection"));
                session.Click("KVMView Connection", 440, 246, 270, 151);                                        // Options >>, Computer
                session.XDoTool("type --delay 50 127.0.0.1");
                session.Click("KVMView Connection", 66, 229, 268, 263);                                         // logged-on credentials off, Digest User
                session.XDoTool("type --delay 50 admin");
                session.Click("KVMView Connection", 268, 293);                                                  // Password
                session.XDoTool("type --delay 50 S3cret!pw");
                session.Click("KVMView Connection", 60, 359, 157, 518);                                         // Allow credentials to be saved, Connect

                Assert.True(KVMViewSession.WaitFor(() => server.Events.Contains("connected"), 20));
                Assert.True(session.HasWindow(Connected));
                string userConfig = null;
                Assert.True(KVMViewSession.WaitFor(() => (userConfig = Directory.GetFiles(session.Home, "user.config", SearchOption.AllDirectories).SingleOrDefault()) != null
                                                         && File.ReadAllText(userConfig).Contains("<string>127.0.0.1</string>"), 10));   // recent hosts
                Assert.Matches("\"UseRFB\"[^<]*<value>True", File.ReadAllText(userConfig));
                Assert.Matches("\"CompanyNameFolder\"[^<]*<value>Torritix<", File.ReadAllText(userConfig));      // the data folder kept
                Assert.Matches("\"ProductNameFolder\"[^<]*<value>KVMView<", File.ReadAllText(userConfig));
                Assert.Matches("\"UserName\"[^<]*<value>admin<", File.ReadAllText(userConfig));                  // the passwords saved protected
                Assert.Matches("\"Password\"[^<]*<value>[^<]", File.ReadAllText(userConfig));
                Assert.DoesNotContain("S3cret!pw", File.ReadAllText(userConfig));
                Assert.Matches("\"RFBPassword\"[^<]*<value>[^<]{8}", File.ReadAllText(userConfig));            // not P
            }
        }

        [Fact]
        public void K11_WinrmConfiguresTheLocalWsManClient()
        {
            using (var session = new KVMViewSession())
            {
                session.StartKVMView("-winrm");
                Assert.True(session.HasWindow("^KVMView$"));                                                    // "configured" message
                string config = File.ReadAllText(Directory.GetFiles(session.Home, "client.xml", SearchOption.AllDirectories).Single());
                Assert.Contains("Digest>true<", config);
                Assert.Contains("AllowUnencrypted>true<", config);
                Assert.Contains("TrustedHosts>*<", config);
                session.XDoTool("key Return");
                Assert.True(session.KVMView.WaitForExit(10000));                                                // no KVM enable afterwards
                Assert.Equal(0, session.KVMView.ExitCode);

                session.StartKVMView("-nows");                                                                  // Apply in the dialog writes the settings
                Assert.True(session.HasWindow("KVMView Connection"));
                session.Click("KVMView Connection", 251, 246);
                string userConfig = null;
                Assert.True(KVMViewSession.WaitFor(() => (userConfig = Directory.GetFiles(session.Home, "user.config", SearchOption.AllDirectories).SingleOrDefault()) != null, 10));
                session.KVMView.Kill();
                session.KVMView.WaitForExit(10000);
                File.WriteAllText(userConfig, Regex.Replace(Regex.Replace(File.ReadAllText(userConfig),
                    "(\"TrustedHosts\"[^<]*<value>)[^<]*", "${1}127.0.0.1"), "(\"AllowUnencrypted\"[^<]*<value>)[^<]*", "${1}False"));
                session.StartKVMView("-winrm");                                                                 // the client set from those settings
                Assert.True(session.HasWindow("^KVMView$"));
                config = File.ReadAllText(Directory.GetFiles(session.Home, "client.xml", SearchOption.AllDirectories).Single());
                Assert.Contains("AllowUnencrypted>false<", config);
                Assert.Contains("TrustedHosts>127.0.0.1<", config);
            }
        }

        [Fact]
        public void K12_AboutBox()
        {
            using (var server = new RfbTestServer())
            using (var session = ConnectedSession(server))
            {
                session.Click(Connected, Menu(Help, 270, 39));
                Assert.True(session.HasWindow("^About KVMView"));
            }
        }
    }
}

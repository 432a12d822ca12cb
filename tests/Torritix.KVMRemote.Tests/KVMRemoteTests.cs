using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using Torritix.KVMView.Tests;
using Xunit;

namespace Torritix.KVMRemote.Tests
{
    /// <summary>
    /// KVMView's jobs on the managed PC, against the AMT device stand-in on 127.0.0.1:16992 (the port WsmanConfig
    /// names) and x11vnc on a second Xvfb display as the device's screen, reached through the KVMLib stand-in's
    /// relay. One class: the tests share port 16992 and run one after the other.
    /// </summary>
    public class KVMRemoteTests
    {
        const string User = "admin", Pass = "P@ssw0rd", Connected = "KVM View - 127.0.0.1";

        /// <summary>The device stand-in with its state in Home/device.xml and its requests in Home/device.log.</summary>
        sealed class Device
        {
            readonly KVMViewSession session;
            readonly string args;
            System.Diagnostics.Process process;
            int starts;
            public string StateFile, LogFile;

            public Device(KVMViewSession session, string args = "")
            {
                this.session = session;
                this.args = args;
                StateFile = Path.Combine(session.Home, "device.xml");
                LogFile = Path.Combine(session.Home, "device.log");
                Restart("");
            }

            /// <summary>Stops the device and starts it again from its state, with settings changed.</summary>
            public void Restart(string settings)
            {
                if (process != null)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                // another run's device may hold the port: wait for it, then make sure this one is the one listening
                KVMViewSession.WaitFor(() => { try { using (new TcpClient("127.0.0.1", 16992)) return false; } catch (SocketException) { return true; } }, 600);
                process = session.Start("sh", string.Format("-c \"exec mono '{0}' -user {1} -pass {2} -state '{3}' {4} {5} >>'{6}'\"",
                    Path.Combine(KVMViewSession.AppDir, "AmtDevice.exe"), User, Pass, StateFile, args, settings, LogFile), null);
                starts++;
                Assert.True(KVMViewSession.WaitFor(() => Log.Split(new[] { "listening on" }, StringSplitOptions.None).Length > starts, 20), Log);
            }

            public string Log { get { return File.Exists(LogFile) ? File.ReadAllText(LogFile) : ""; } }

            /// <summary>A property of the first instance of the class that has it, from the saved state.</summary>
            public string State(string className, string property)
            {
                var doc = new XmlDocument();
                try { doc.Load(StateFile); } catch (IOException) { return null; } catch (XmlException) { return null; }
                return doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == className)
                          .SelectMany(e => e.ChildNodes.OfType<XmlElement>()).Where(e => e.LocalName == property)
                          .Select(e => e.InnerText).FirstOrDefault();
            }

            public bool WaitFor(string className, string property, string value, int seconds = 30)
            {
                return KVMViewSession.WaitFor(() => State(className, property) == value, seconds);
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>KVMView started as its users start it; its stderr, where the IMR stand-in traces, goes to Home/trace.</summary>
        static System.Diagnostics.Process StartKVMView(KVMViewSession session, string args)
        {
            return session.Start("sh", string.Format("-c \"exec mono '{0}' {1} 2>>'{2}'\"", Path.Combine(KVMViewSession.AppDir, "KVMView.exe"),
                                                     args, Path.Combine(session.Home, "trace")), null);
        }

        static readonly string NoUi = string.Format("-noui -host 127.0.0.1 -user {0} -pass {1}", User, Pass);

        /// <summary>The device's screen: a magenta desktop on a display of its own, served by x11vnc on a free port
        /// that the KVMLib stand-in relays to (KVMLIB_RFB_PORT), then KVMView on the default (redirection) path.</summary>
        static string ConnectedSession(KVMViewSession session)
        {
            string screen = session.StartXvfb("320x240x24"), png = Path.Combine(session.Home, "screen.png");
            session.Start("convert", "-size 320x240 xc:#FF00FF " + png, null).WaitForExit(20000);
            session.Start("display", "-window root " + png, screen).WaitForExit(20000);
            int port = FreePort();
            session.Start("x11vnc", "-display " + screen + " -rfbport " + port + " -localhost -nopw -forever -shared -quiet", screen);
            KVMViewSession.WaitForPort(port);
            Environment.SetEnvironmentVariable("KVMLIB_RFB_PORT", port.ToString());
            StartKVMView(session, string.Format("-host 127.0.0.1 -user {0} -pass {1}", User, Pass));
            Assert.True(session.WaitForLog("KVM Message: Connected"), session.Log);
            Assert.True(session.HasWindow(Connected));
            return Path.Combine(session.Home, "trace");
        }

        /// <summary>The Tools menu: a click on its title (as in Torritix.KVMView.Tests), then the keys given.</summary>
        static void Tools(KVMViewSession session, params string[] keys)
        {
            session.XDoTool("mousemove --window " + session.XDoTool("search --onlyvisible --name \"^menuStrip1$\"").Split('\n').First() + " 183 14 click 1");
            foreach (string key in keys)
            {
                Thread.Sleep(400);
                session.XDoTool("key " + key);
            }
        }

        static readonly string[] PowerControl = { "Down", "Down", "Right" }, LinkPreference = { "Down", "Down", "Down", "Right" };

        static string[] Item(string[] menu, int down)
        {
            return menu.Concat(Enumerable.Repeat("Down", down)).Concat(new[] { "Return" }).ToArray();
        }

        /// <summary>Answers the message box KVMView shows (titled with the product name).</summary>
        static void AnswerMessage(KVMViewSession session, int seconds)
        {
            Assert.True(session.HasWindow("^KVMView$", seconds));
            session.XDoTool("windowfocus " + session.XDoTool("search --onlyvisible --name \"^KVMView$\"").Split('\n').First());
            session.XDoTool("key Return");
        }

        [Fact]
        public void K1_RedirectionPathShowsTheRemoteScreenThroughKvmLib()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session);
                ConnectedSession(session);

                Assert.Matches(@"KVM Message: Connecting through the KVM redirection at 127\.0\.0\.1:\d+", session.Log);
                Assert.Equal("2", device.State("CIM_KVMRedirectionSAP", "EnabledState"));
                Assert.True(KVMViewSession.WaitFor(() =>
                {
                    byte[] rgb = session.Screenshot(session.Display);
                    int magenta = 0;
                    for (int i = 0; i + 2 < rgb.Length; i += 3)
                        if (rgb[i] > 240 && rgb[i + 1] < 16 && rgb[i + 2] > 240) magenta++;
                    return magenta > 300 * 200;
                }, 20));
            }
        }

        [Fact]
        public void K5_PowerControlFromTheToolsMenu()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session);
                ConnectedSession(session);

                device.Restart("CIM_AssociatedPowerManagementService.PowerState=8");      // the PC is switched off
                Tools(session, Item(PowerControl, 0));                                     // Power On
                Assert.True(device.WaitFor("CIM_AssociatedPowerManagementService", "PowerState", "2"), device.Log);

                Tools(session, Item(PowerControl, 1));                                     // Reboot To OS: WMI fails, reset
                Assert.True(device.WaitFor("CIM_AssociatedPowerManagementService", "RequestedPowerState", "10"), device.Log);

                Tools(session, Item(PowerControl, 2));                                     // Reboot To Diagnostics
                Assert.True(device.WaitFor("CIM_BootConfigSetting", "BootSource", "Intel(r) AMT: Force Diagnostic Boot"), device.Log);
                Assert.True(device.WaitFor("CIM_BootConfigSetting", "Role", "1"));
                Assert.True(KVMViewSession.WaitFor(() => device.Log.Split('\n').Count(l => l.Contains("PowerState=10 ")) == 2, 10), device.Log);

                Tools(session, Item(PowerControl, 3));                                     // Reboot To BIOS
                Assert.True(device.WaitFor("AMT_BootSettingData", "BIOSSetup", "true"), device.Log);
                Assert.True(KVMViewSession.WaitFor(() => device.Log.Split('\n').Count(l => l.Contains("PowerState=10 ")) == 3, 10), device.Log);
            }
        }

        [Fact]
        public void K6_RebootWithIderAndEndIder()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session);
                string trace = ConnectedSession(session), iso = Path.Combine(session.Home, "boot.iso");
                File.WriteAllBytes(iso, new byte[64 * 1024]);

                Tools(session, Item(PowerControl, 4));                                     // Reboot with IDE-R
                Assert.True(session.HasWindow("^Browse...$"));
                session.XDoTool("mousemove --window " + session.XDoTool("search --onlyvisible --name \"^Browse...$\"") + " 10 10 click 1");
                Assert.True(session.HasWindow("^Select the image"));
                Thread.Sleep(500);
                session.XDoTool("type --delay 20 " + iso);
                session.XDoTool("key Return");
                Thread.Sleep(1000);
                session.XDoTool("mousemove --window " + session.XDoTool("search --onlyvisible --name \"^&Connect$\"") + " 10 10 click 1");

                Assert.True(device.WaitFor("AMT_BootSettingData", "UseIDER", "true"), device.Log);
                Assert.Equal("1", device.State("AMT_BootSettingData", "IDERBootDevice"));           // the .iso slot
                Assert.True(device.WaitFor("CIM_BootConfigSetting", "Role", "1"));
                Assert.True(KVMViewSession.WaitFor(() => device.Log.Contains("PowerState=10 "), 10), device.Log);
                Assert.Contains("IMR_IDEROpenTCPSessionEx(1, admin, ", File.ReadAllText(trace));
                Assert.Contains(", " + iso + ")", File.ReadAllText(trace));
                Assert.Contains("IMR_IDERSetDeviceState(1, pri 0", File.ReadAllText(trace));
                Assert.True(session.WaitForLog("KVMVUE-RIC03"), session.Log);                   // the IDE-R handler is done

                Tools(session, Item(PowerControl, 5));                                     // End IDE-R Session
                Assert.True(KVMViewSession.WaitFor(() => File.ReadAllText(trace).Contains("IMR_Close"), 10), File.ReadAllText(trace));
                Assert.Contains("IMR_IDERCloseSession(1)", File.ReadAllText(trace));
            }
        }

        [Fact]
        public void K7_LinkPreferenceFromTheMenu()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session);
                ConnectedSession(session);
                Assert.Equal("2", device.State("AMT_EthernetPortSettings", "LinkPreference"));

                Tools(session, Item(LinkPreference, 1));                                   // ME owns the Wireless
                Assert.True(device.WaitFor("AMT_EthernetPortSettings", "LinkPreference", "1"), device.Log);

                Tools(session, Item(LinkPreference, 0));                                   // OS owns Wireless
                Assert.True(device.WaitFor("AMT_EthernetPortSettings", "LinkPreference", "2"), device.Log);
            }
        }

        [Fact]
        public void K9_NoUiEnablesKvmAndExitsWithOneWhenTheFirmwareIsOlderThanSix()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session);
                var kvmview = StartKVMView(session, NoUi);
                Assert.True(kvmview.WaitForExit(60000));
                Assert.Equal(0, kvmview.ExitCode);
                Assert.Equal("32771", device.State("AMT_RedirectionService", "EnabledState"));
                Assert.Equal("true", device.State("AMT_RedirectionService", "ListenerEnabled"));
                Assert.Equal("2", device.State("CIM_KVMRedirectionSAP", "EnabledState"));

                device.Restart("CIM_SoftwareIdentity.VersionString=5.2.10");
                kvmview = StartKVMView(session, NoUi);
                AnswerMessage(session, 60);                                                // KVM_UNSUPPORTED
                Assert.True(kvmview.WaitForExit(10000));
                Assert.Equal(1, kvmview.ExitCode);
            }
        }

        [Fact]
        public void K10_SetUserStoresTheCredentialsProtectedAndNoUiUsesThem()
        {
            using (var session = new KVMViewSession())
            {
                string app = Path.Combine(session.Home, "app");                            // a config of its own
                Directory.CreateDirectory(app);
                foreach (string file in Directory.GetFiles(KVMViewSession.AppDir))
                    File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
                Assert.True(session.StartKVMView("-setuser " + User + " " + Pass, app).WaitForExit(60000));
                Assert.DoesNotContain(Pass, File.ReadAllText(Path.Combine(app, "KVMView.exe.config")));

                var device = new Device(session);
                var kvmview = session.StartKVMView("-noui -host 127.0.0.1", app);
                Assert.True(kvmview.WaitForExit(60000));
                Assert.Equal(0, kvmview.ExitCode);
                Assert.Equal("2", device.State("CIM_KVMRedirectionSAP", "EnabledState"));
            }
        }

        [Fact]
        public void EnableKvmTriesThreeTimesAndTellsOnlyAfterTheLast()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session, "IPS_KVMRedirectionSettingData.EnabledByMEBx=false");
                var kvmview = StartKVMView(session, NoUi);
                Func<int> tries = () => device.Log.Split('\n').Count(l => l.Contains("transfer/Get") && l.EndsWith("IPS_KVMRedirectionSettingData"));
                AnswerMessage(session, 60);                                                // STATUS_UNABLE_TO_CONNECT
                Assert.Equal(3, tries());
                Assert.True(kvmview.WaitForExit(10000));
                Assert.Equal(1, kvmview.ExitCode);
                Assert.Equal(3, tries());
            }
        }

        static readonly Assembly KVMView = typeof(Intel.Manageability.KVM.KVMLibSDK).Assembly;

        /// <summary>KVMView's settings, after ConfigWinRm has set the WinRM client configuration (in the session's profile) as KVMView does.</summary>
        static ApplicationSettingsBase Settings(KVMViewSession session, string user, string password, string adminUser, string adminPassword)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(session.Home, ".config"));
            KVMView.GetType("Torritix.Command.vProOutOfBand.KVMView.KVMSettings").GetMethod("ConfigWinRm").Invoke(null, null);
            var settings = (ApplicationSettingsBase)KVMView.GetType("Torritix.Command.vProOutOfBand.KVMView.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["Host"] = "127.0.0.1";
            settings["UserName"] = user;
            settings["Password"] = password;
            settings["AdminUser"] = adminUser;
            settings["AdminPassword"] = adminPassword;
            return settings;
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method).Invoke(target, args);
        }

        [Fact]
        public void DigestCredentialsAreTheAdminAccountOnlyInTheEnabledState()
        {
            using (var session = new KVMViewSession())
            {
                new Device(session);
                Settings(session, "operator", "wrong", User, Pass);
                object config = Activator.CreateInstance(KVMView.GetType("Torritix.Command.vProOutOfBand.KVMView.WsmanConfig"));

                Call(config, "CreateSession");                                             // state None: the user account
                Assert.Equal("", Call(config, "GetFirmwareVersion"));

                Call(config, "ResetSession");
                config.GetType().GetProperty("State").SetValue(config, Enum.Parse(config.GetType().GetNestedType("WsmanState"), "Enabled"));
                Call(config, "CreateSession");
                Assert.Equal("8.1.10", Call(config, "GetFirmwareVersion"));
            }
        }

        [Fact]
        public void EnableKvmInterfaceNeedsFirmwareSixOrLaterComparedAsAVersion()
        {
            using (var session = new KVMViewSession())
            {
                var device = new Device(session, "CIM_SoftwareIdentity.VersionString=11.8.50");
                Settings(session, User, Pass, "", "");
                object config = Activator.CreateInstance(KVMView.GetType("Torritix.Command.vProOutOfBand.KVMView.WsmanConfig"));
                try
                {
                    Call(config, "CreateSession");
                    Call(config, "EnableKVMInterface", 3, 1);
                    Assert.Equal(0, Environment.ExitCode);
                    Assert.Equal("2", device.State("CIM_KVMRedirectionSAP", "EnabledState"));

                    device.Restart("CIM_SoftwareIdentity.VersionString=5.2.10");
                    Call(config, "EnableKVMInterface", 3, 1);
                    Assert.Equal(1, Environment.ExitCode);
                    Assert.DoesNotContain("RedirectionService", device.Log.Substring(device.Log.LastIndexOf("listening")));
                }
                finally
                {
                    Environment.ExitCode = 0;
                }
            }
        }
    }
}

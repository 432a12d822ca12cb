using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;


namespace Torritix.ConsolePlugins.Tests
{
    /// <summary>The tests share one display, the registry and the plug-ins' static log settings.</summary>
    [CollectionDefinition("Desktop")]
    public class DesktopCollection : ICollectionFixture<Desktop>
    {
    }

    /// <summary>
    /// The console's surroundings for these tests: an Xvfb display of their own, this run's registry, log and
    /// SystemDrive folder, and a UI thread that shows a window as the console does, runs the user's steps once it is
    /// shown, answers the message boxes and closes the results dialogs when their work is done.
    /// </summary>
    public sealed class Desktop : IDisposable
    {
        public static string Folder { get; private set; }

        /// <summary>Texts of the message boxes answered, in order.</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>Answers for the Yes/No message boxes, in order (Yes when none is left); other boxes get OK.</summary>
        public static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();

        /// <summary>The details a results dialog showed when its work had ended.</summary>
        public static string Results;

        private static Process _xvfb;

        /// <summary>A control of the UI thread, which runs the message loop and answers the boxes from a timer.</summary>
        private static Control _ui;
        private static Thread _uiThread;

        public Desktop()
        {
            Folder = Path.Combine(Path.GetTempPath(), "plugins-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("ProgramData", Folder);
            Environment.SetEnvironmentVariable("SystemDrive", Folder);
            for (int n = 420; _xvfb == null && n < 620; n++)
            {
                if (File.Exists("/tmp/.X" + n + "-lock") || File.Exists("/tmp/.X11-unix/X" + n))
                    continue;
                Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardError = true });
                xvfb.BeginErrorReadLine();
                for (int i = 0; i < 100 && !xvfb.HasExited && !File.Exists("/tmp/.X11-unix/X" + n); i++)
                    Thread.Sleep(100);
                if (!xvfb.HasExited)
                {
                    _xvfb = xvfb;
                    Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
                }
            }
            using (ManualResetEvent ready = new ManualResetEvent(false))
            {
                _uiThread = new Thread(() =>
                {
                    _ui = new Control();
                    _ui.CreateControl();
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) => Answer();
                    timer.Start();
                    ready.Set();
                    Application.Run();
                    timer.Dispose();
                });
                _uiThread.SetApartmentState(ApartmentState.STA);
                _uiThread.Start();
                ready.WaitOne();
            }
        }

        public void Dispose()
        {
            _ui.BeginInvoke((Action)Application.ExitThread);
            _uiThread.Join();
            _xvfb.Kill();
            _xvfb.WaitForExit();
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Opens the window on the UI thread and shows it as the console does; the steps run once it is shown, and the
        /// window is closed afterwards if it is still open. Failures come back to the test.
        /// </summary>
        public static void Run(Func<Form> open, Action<Form> steps)
        {
            Exception failure = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                _ui.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        using (Form window = open())
                        {
                            window.Shown += (s, e) =>
                            {
                                try { steps(window); }
                                catch (Exception ex) { failure = ex; }
                                finally { if (!window.IsDisposed) window.Close(); }
                            };
                            window.ShowDialog();
                        }
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                }));
                Assert.True(done.WaitOne(TimeSpan.FromMinutes(2)), "The window did not close in time.");
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                string text = Field<string>(form, "msgbox_text");
                Button close = Field<Button>(form, "buttonClose");
                if (text != null)
                {
                    Messages.Add(text);
                    bool yesNo = Field<MessageBoxButtons>(form, "msgbox_buttons") == MessageBoxButtons.YesNo;
                    form.DialogResult = !yesNo ? DialogResult.OK : Answers.Count > 0 ? Answers.Dequeue() : DialogResult.Yes;
                    form.Close();
                }
                else if (close != null && close.Enabled && form.Visible)
                {
                    Results = Field<TextBox>(form, "textBoxDetails").Text;
                    close.PerformClick();
                }
            }
        }

        /// <summary>A field of the object, declared in its class or in one of its bases; default when there is none.</summary>
        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            return default(T);
        }
    }
}

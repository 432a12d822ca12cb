// Example for the Configuration Manager console stand-in (stubs/ConfigMgrConsole): does the console's part and no more.
// It loads a site from a data file, creates the plug-in dialog or step control named on the command line with a
// connection to that site, and shows it:
//   ConsoleExample.exe site.xml TypeName [templateFile configFile] [--save site-after.xml]
// TypeName is a full or short type name from the assemblies beside the exe. A CreateTaskSequenceDialog also takes
// the task sequence template file and the configuration XML file. --save writes the site when the window closes.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace ConsoleExample
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            int save = Array.IndexOf(args, "--save");
            string saveTo = save >= 0 && save + 1 < args.Length ? args[save + 1] : null;
            args = save >= 0 ? args.Take(save).Concat(args.Skip(save + 2)).ToArray() : args;
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ConsoleExample.exe site.xml TypeName [templateFile configFile] [--save site-after.xml]");
                return 2;
            }
            var site = Site.Load(args[0]);
            Application.EnableVisualStyles();
            Form form = Open(FindType(args[1]), new WqlConnectionManager(site), args.Skip(2).ToArray());
            Application.Run(form);
            if (saveTo != null) site.Save(saveTo);
            return 0;
        }

        /// <summary>The type of that full or short name in the assemblies beside the exe.</summary>
        public static Type FindType(string name)
        {
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            foreach (string dll in Directory.GetFiles(dir, "*.dll"))
            {
                try { Assembly.LoadFrom(dll); } catch (BadImageFormatException) { }
            }
            Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => t.FullName == name || t.Name == name);
            if (type == null) throw new ArgumentException("No type named " + name + " beside " + dir);
            return type;
        }

        /// <summary>
        /// Creates the dialog or control as the console does and returns the window to show: a console dialog is
        /// created, initialized and given the connection; a create-task-sequence dialog gets the connection, the
        /// configuration document and the template file; a step page or options tab gets page data and is shown in a
        /// window of its own, on a tab named after its Title.
        /// </summary>
        public static Form Open(Type type, WqlConnectionManager connection, params string[] files)
        {
            if (typeof(SmsCustomDialog).IsAssignableFrom(type))
            {
                var dialog = (SmsCustomDialog)Activator.CreateInstance(type);
                dialog.Initialize();
                dialog.ConnectionManager = connection;
                return dialog;
            }
            if (typeof(CreateTaskSequenceDialog).IsAssignableFrom(type))
            {
                var config = new XmlDocument();
                config.Load(files[1]);
                return (Form)Activator.CreateInstance(type, connection, config, string.Empty, files[0]);
            }
            if (typeof(Form).IsAssignableFrom(type))
                return (Form)Activator.CreateInstance(type);
            var control = (Control)(type.GetConstructor(new[] { typeof(SmsPageData) }) != null
                ? Activator.CreateInstance(type, new SmsPageData()) : Activator.CreateInstance(type));
            var page = new TabPage((control as TaskSequenceOptionControl)?.Title ?? "Properties");
            var host = new Form { Text = type.Name, ClientSize = new System.Drawing.Size(control.Width + 8, control.Height + 26) };
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(page);
            host.Controls.Add(tabs);
            return host;
        }
    }
}

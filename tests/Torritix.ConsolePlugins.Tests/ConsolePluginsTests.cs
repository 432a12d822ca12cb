using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ConsoleExample;
using Ionic.Zip;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.BelneVo.Dialogs;
using Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs;
using Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Dialogs;
using Xunit;
using static Torritix.ConsolePlugins.Tests.Desktop;

namespace Torritix.ConsolePlugins.Tests
{
    /// <summary>
    /// The console plug-ins' dialogs and step pages, opened the way the console example opens them, on an in-memory
    /// site whose share \\tmp\SMS_site lies in the temp folder (MONO_IOMAP=all), with input made here (gcab cabinets,
    /// zip DUPs, task sequence XML).
    /// </summary>
    [Collection("Desktop")]
    public class ConsolePluginsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
        private readonly Site _site = new Site { SiteCode = "P" + Guid.NewGuid().ToString("N").Substring(0, 2).ToUpperInvariant() };
        private readonly WqlConnectionManager _connection;

        private string Share => @"\\tmp\SMS_" + _site.SiteCode;

        public ConsolePluginsTests()
        {
            Directory.CreateDirectory(_dir);
            _site.Add(new SiteRow("SMS_DistributionPointInfo") { { "ServerName", "DP1" }, { "NALPath", @"[""Display=\\DP1\""]MSWNET:[""SMS_SITE=" + _site.SiteCode + @"""]\\DP1\" }, { "SiteCode", _site.SiteCode } });
            _connection = new WqlConnectionManager(_site);
            Messages.Clear();
            Answers.Clear();
            Results = null;
        }

        public void Dispose()
        {
            if (Directory.Exists(Share))
                Directory.Delete(Share, true);
        }

        /// <summary>A cabinet made by gcab of a Manifest.xml and files with the given contents.</summary>
        private string MakeCab(string name, string manifest, params string[] pathsAndContents)
        {
            string source = Path.Combine(_dir, Path.GetFileNameWithoutExtension(name));
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "Manifest.xml"), manifest);
            for (int i = 0; i < pathsAndContents.Length; i += 2)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(source, pathsAndContents[i])));
                File.WriteAllText(Path.Combine(source, pathsAndContents[i]), pathsAndContents[i + 1]);
            }
            string cab = Path.Combine(_dir, name);
            string files = string.Join(" ", pathsAndContents.Where((p, i) => i % 2 == 0));
            using (Process gcab = Process.Start(new ProcessStartInfo("gcab", "-c -z \"" + cab + "\" Manifest.xml " + files) { WorkingDirectory = source, UseShellExecute = false }))
            {
                gcab.WaitForExit();
                Assert.Equal(0, gcab.ExitCode);
            }
            return cab;
        }

        /// <summary>A driver library for one model and architecture with one signed network driver.</summary>
        private string MakeDriverLibrary()
        {
            return MakeCab("Meridian7480-A07.cab", @"<Catalog Version='A07' ReleaseID='LAT07'>
  <System Model='Meridian7480' SystemID='07A8'>
    <OS Type='win10' Name='Windows 10' MajorVersion='10' MinorVersion='0' Arch='x64'>
      <Release ReleaseID='R1' Name='Network adapter' Version='1.0.0'><File SrcPath='Meridian7480\win10\x64\network\R1\net.inf' /></Release>
    </OS>
  </System>
</Catalog>", "Meridian7480/win10/x64/network/R1/net.inf", "[Version]\r\nClass=Net\r\nCatalogFile=net.cat\r\n", "Meridian7480/win10/x64/network/R1/net.cat", "cat");
        }

        /// <summary>A monitoring-agent update package: an exe that is a zip holding package.xml.</summary>
        private string MakeDup()
        {
            string dup = Path.Combine(_dir, "Command-Monitor_10.2.exe");
            using (ZipFile zip = new ZipFile())
            {
                zip.AddEntry("package.xml", "<Package><Name><Display>Torritix Command | Monitor</Display></Name><SoftwareComponent torritixVersion='10.2' vendorVersion='10.2.0.0'><OperatingSystem osArch='x64' /></SoftwareComponent></Package>");
                zip.AddEntry("setup.exe", "MZ");
                zip.Save(dup + ".zip");
            }
            File.Move(dup + ".zip", dup);
            return dup;
        }

        private void ImportPackage(string dup)
        {
            Run(() => Program.Open(typeof(ImportPackageForm), _connection), form =>
            {
                Field<TextBox>(form, "textBoxOMCIFile").Text = dup;
                Field<CheckedListBox>(form, "checkedListBoxDPNames").SetItemChecked(0, true);
                Field<Button>(form, "buttonOK").PerformClick();
            });
        }

        /// <summary>The step page or options tab inside the window the example hosts it in.</summary>
        private static Control Page(Form host) => ((TabControl)host.Controls[0]).TabPages[0].Controls[0];

        [Fact]
        public void C1_ImportCabFormCreatesTheDriverPackageWithItsDriverAndCategoriesOnTheChosenDistributionPoint()
        {
            string cab = MakeDriverLibrary();
            Directory.CreateDirectory(Share + @"\OSD\lib\Drivers");

            Run(() => Program.Open(typeof(ImportCabForm), _connection), form =>
            {
                Assert.Equal(Share + @"\OSD\lib\Drivers", Field<TextBox>(form, "textBoxPackageSource").Text);
                // What Browse... does with the chosen file.
                Field<TextBox>(form, "textBoxCabFile").Text = cab;
                Assert.Equal("Meridian7480", Field<ComboBox>(form, "cbSelectModel").Text);
                Assert.Equal(new object[] { "x64" }, Field<CheckedListBox>(form, "checkedListBoxArchitecture").CheckedItems.Cast<object>());
                Field<CheckedListBox>(form, "checkedListDistributionPoints").SetItemChecked(0, true);
                Field<Button>(form, "buttonOK").PerformClick();
            });

            Assert.Empty(Messages);
            SiteRow package = _site.Of("SMS_DriverPackage").Single();
            Assert.Equal("Meridian7480-Windows 10-x64-A07", package["Name"]);
            SiteRow driver = _site.Of("SMS_Driver").Single();
            Assert.Equal(new[] { "net.inf", package["PackageID"] }, new[] { driver["DriverINFFile"], driver["PackageIDs"] });
            Assert.Contains(_site.Of("SMS_ObjectContainerItem"), item => item["InstanceKey"] == driver["CI_ID"]);   // in its folder
            Assert.Equal(new[] { "MERIDIAN7480", "WIN10", "X64", "A07", "DRIVER" }, _site.Of("SMS_CategoryInstance").Select(c => c["LocalizedCategoryInstanceName"]));
            Assert.Equal(package["PackageID"], _site.Of("SMS_DistributionPoint").Single()["PackageID"]);
            Assert.True(File.Exists(Share + @"\OSD\lib\Drivers\Meridian7480-A07\Meridian7480\win10\x64\network\R1\net.inf"));
            Assert.Contains("Driver Package successfully created.", Results);
            Assert.Contains("DP1", Results);
            Assert.Contains("Imported driver: ", Results);
            Assert.DoesNotContain("Failed", Results);
        }

        [Fact]
        public void ImportCabFormAsksForAFileAndRefusesAWinPECab()
        {
            string winpe = MakeCab("WinPE-A05.cab", @"<Catalog Version='A05' ReleaseID='WPE01'>
  <System Model='WinPE' SystemID='WINPE'><OS Type='winpe' Name='WinPE5.0' MajorVersion='5' MinorVersion='0' Arch='x64' /></System>
</Catalog>");

            Run(() => Program.Open(typeof(ImportCabForm), _connection), form =>
            {
                Field<Button>(form, "buttonOK").PerformClick();
                Field<TextBox>(form, "textBoxCabFile").Text = winpe;
                Assert.Equal(string.Empty, Field<TextBox>(form, "textBoxCabFile").Text);
                Assert.Empty(Field<ComboBox>(form, "cbSelectModel").Items);
            });

            Assert.Equal(new[] { "Driver library file must be selected.", "Cannot import a system driver library" }, Messages);
            Assert.Empty(_site.Of("SMS_DriverPackage"));
        }

        [Fact]
        public void C2_ImportPackageFormCreatesTheSoftwarePackageAndItsProgramAndReplacesItWhenConfirmed()
        {
            string dup = MakeDup();
            ImportPackage(dup);

            SiteRow package = _site.Of("SMS_Package").Single();
            Assert.Equal(new[] { "OMCI_x64_10.2", "10.2.0.0" }, new[] { package["Name"], package["Version"] });
            Assert.True(File.Exists(Path.Combine(package["PkgSourcePath"], "Command-Monitor_10.2.exe")));
            SiteRow program = _site.Of("SMS_Program").Single();
            Assert.Equal(new[] { package["PackageID"], "Command-Monitor_10.2.exe /s" }, new[] { program["PackageID"], program["CommandLine"] });
            Assert.Equal(package["PackageID"], _site.Of("SMS_DistributionPoint").Single()["PackageID"]);
            Assert.Contains("Created Torritix Command | Monitor Package: OMCI_x64_10.2", Results);

            Answers.Enqueue(DialogResult.Yes);
            ImportPackage(dup);

            Assert.Contains("already present", Messages.Single());
            SiteRow replaced = _site.Of("SMS_Package").Single();
            Assert.NotEqual(package["PackageID"], replaced["PackageID"]);
            Assert.Equal(replaced["PackageID"], _site.Of("SMS_Program").Single()["PackageID"]);
        }

        [Fact]
        public void ImportPackageFormAsksForAFileAndKeepsThePackageWhenReplacingIsDeclined()
        {
            string dup = MakeDup();
            ImportPackage(dup);
            string packageId = _site.Of("SMS_Package").Single()["PackageID"];
            Answers.Enqueue(DialogResult.No);

            Run(() => Program.Open(typeof(ImportPackageForm), _connection), form =>
            {
                // The form starts with the last imported file; an empty field is refused.
                Assert.Equal(dup, Field<TextBox>(form, "textBoxOMCIFile").Text);
                Field<TextBox>(form, "textBoxOMCIFile").Text = string.Empty;
                Field<Button>(form, "buttonOK").PerformClick();
                Field<TextBox>(form, "textBoxOMCIFile").Text = dup;
                Field<Button>(form, "buttonOK").PerformClick();
                Assert.True(form.Visible);
            });

            Assert.Equal(2, Messages.Count);
            Assert.StartsWith("No File specified", Messages[0]);
            Assert.Contains("already present", Messages[1]);
            Assert.Equal(packageId, _site.Of("SMS_Package").Single()["PackageID"]);
        }

        [Fact]
        public void C5_TaskSequenceFormCreatesTheTaskSequenceWithTheToolkitsResultCodesAndCommandLine()
        {
            string toolkitSource = Path.Combine(_dir, "ClientToolKit");
            Directory.CreateDirectory(toolkitSource);
            File.WriteAllText(Path.Combine(toolkitSource, "TorritixCCTKErrorCodes.ini"), "<ResultCodes><ResultCode Code='0' /><ResultCode Code='119' /></ResultCodes>");
            SiteRow toolkit = _site.Add(new SiteRow("SMS_DriverPackage") { { "Name", "Torritix ClientToolKit 4.0" }, { "Version", "4.0" }, { "PkgSourcePath", toolkitSource } });
            _site.Add(new SiteRow("SMS_Program") { { "PackageID", toolkit["PackageID"] }, { "ProgramName", "Configuration" }, { "CommandLine", "ConfigurationWrapper.bat /apply" } });
            string template = Path.Combine(_dir, "template.xml"), config = Path.Combine(_dir, "config.xml");
            File.WriteAllText(template, @"<SmsTaskSequencePackage><SequenceData><sequence version='3.00'><group name='Deployment'><group name='Hardware'>
  <step name='Set BIOS package'><variable name='BIOSPackage'>OLD00001</variable><action>smsts.exe</action></step>
  <step name='Configure BIOS settings'><defaultVarList><variable name='DellClientClientActions'>&lt;Actions&gt;&lt;ResultCodes&gt;&lt;ResultCode Code='0' /&gt;&lt;/ResultCodes&gt;&lt;/Actions&gt;</variable></defaultVarList><action>old.bat</action></step>
  <step name='Configure BIOS defaults'><defaultVarList><variable name='DellClientClientActions'>&lt;Options /&gt;&lt;ResultCodes /&gt;</variable></defaultVarList><action>defaults.bat</action></step>
</group></group></sequence></SequenceData></SmsTaskSequencePackage>");
            File.WriteAllText(config, "<Configuration><CustomRebootOptions><PackageIdReplacement><Package ID='OLD00001' Title='ClientToolKit' /></PackageIdReplacement></CustomRebootOptions><ResultCodes /></Configuration>");

            Run(() => Program.Open(typeof(TaskSequenceForm), _connection, template, config), form =>
            {
                Assert.Equal("SelectedTaskSequenceName", form.Text);
                ((CreateTaskSequenceDialog)form).ConfigureBIOS = true;
                Field<Button>(form, "btnCreate").PerformClick();
            });

            XmlDocument sequence = new XmlDocument();
            sequence.LoadXml(_site.Of("SMS_TaskSequencePackage").Single()["Sequence"]);
            Assert.Equal(toolkit["PackageID"], sequence.SelectSingleNode("//variable[@name='BIOSPackage']").InnerText);
            Assert.Equal("ConfigurationWrapper.bat /apply", sequence.SelectSingleNode("//step[2]/action").InnerText);
            XmlDocument actions = new XmlDocument();
            actions.LoadXml(sequence.SelectSingleNode("//variable[@name='DellClientClientActions']").InnerText);
            Assert.Equal(new[] { "0", "119" }, actions.SelectNodes("//ResultCode/@Code").Cast<XmlNode>().Select(n => n.Value));
            actions.LoadXml("<A>" + sequence.SelectSingleNode("//step[3]//variable").InnerText + "</A>");   // a value of several elements keeps them, without a root
            Assert.Equal(new[] { "0", "119" }, actions.SelectNodes("/A/ResultCodes/ResultCode/@Code").Cast<XmlNode>().Select(n => n.Value));
            XmlDocument savedConfig = new XmlDocument();
            savedConfig.Load(config);
            Assert.Equal(new[] { "0", "119" }, savedConfig.SelectNodes("//ResultCodes/ResultCode/@Code").Cast<XmlNode>().Select(n => n.Value));
        }

        [Fact]
        public void C6_CustomRebootStepAndItsOptionsOpenWithTheirTextsAndTheStepOpensTheAboutBox()
        {
            Run(() => Program.Open(typeof(DellCustomRebootAction_Extension), _connection), host =>
            {
                DellCustomRebootAction_Extension step = (DellCustomRebootAction_Extension)Page(host);
                Assert.Equal(new[] { "Torritix Custom Reboot", "Torritix", "TorritixOemDeployment", "TorritixOemReboot", @"SOFTWARE\Torritix\Torritix Command Integration Suite\Task Sequence" },
                    new[] { step.TaskStepName, step.OemName, step.DeploymentWmiClassName, step.RebootWmiClassName, step.BaseRegistryKey });
                typeof(DellCustomRebootAction_Extension).GetMethod("linkSupport_LinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(step, new object[] { null, null });
                Form about = Application.OpenForms.OfType<DellAbout>().Single();
                Assert.True(about.Visible);
                about.Close();
            });
            Run(() => Program.Open(typeof(DellCustomRebootActionOptions), _connection),
                host => Assert.Equal("Torritix Command | Integration Suite for System Center", ((DellCustomRebootActionOptions)Page(host)).Title));
        }

        [Fact]
        public void C7_ClientDeploymentStepAndItsOptionsOpenWithTheirTextsAndNameTheTaskSequenceDialog()
        {
            Run(() => Program.Open(typeof(DellClientDeploymentCustomAction), _connection), host =>
            {
                DellClientDeploymentCustomAction step = (DellClientDeploymentCustomAction)Page(host);
                Assert.Equal(new[] { "Torritix Client Deployment", "Custom Command Arguments", "SelectedTaskSequenceName", "Add a New Torritix Task To A Task Sequence" },
                    new[] { step.TaskStepName, Field<RichTextBox>(step, "textBoxFormHeader").Text, step.strTaskSequenceName, step.strTSA_AddNewOemActionText });
                Assert.NotNull(Field<PictureBox>(step, "pictureBoxOEMLogo").Image);
                Assert.Equal(typeof(TaskSequenceForm), Type.GetType(step.overrideClass, true));
            });
            Run(() => Program.Open(typeof(DellClientDeploymentCustomActionOptions), _connection),
                host => Assert.Equal("Torritix Command | Integration Suite for System Center", ((DellClientDeploymentCustomActionOptions)Page(host)).Title));
        }

        [Fact]
        public void C8_AboutBoxOpensWithItsTexts()
        {
            Run(() => Program.Open(typeof(DellAbout), _connection), about =>
            {
                Assert.Equal(new[] { "About", "About Torritix Command | Integration Suite for System Center", "Legal page", "Support page" },
                    new[] { about.Text, Field<RichTextBox>(about, "textBoxFormHeader").Text, Field<LinkLabel>(about, "linkCopyright").Text, Field<LinkLabel>(about, "linkSupport").Text });
                Assert.StartsWith("Torritix Command | Integration Suite", Field<RichTextBox>(about, "richTextBoxCenterContent").Text);
                Assert.NotNull(Field<PictureBox>(about, "pictureBoxLogo").Image);
            });
        }
    }
}

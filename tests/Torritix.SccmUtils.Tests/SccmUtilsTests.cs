using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.SccmUtils;
using Xunit;

namespace Torritix.SccmUtils.Tests
{
    /// <summary>
    /// The library calls the console's dialogs make, on an in-memory site whose share \\tmp\SMS_site
    /// lies in the temp folder (MONO_IOMAP=all); cabinets are made with gcab.
    /// </summary>
    public class SccmUtilsTests : IDisposable
    {
        private const string WinPEManifest = @"<Catalog Version='A05' ReleaseID='WPE01'>
  <System Model='WinPE' SystemID='WINPE'>
    <OS Type='winpe' Name='WinPE5.0' MajorVersion='5' MinorVersion='0' Arch='x64'>
      <Release ReleaseID='R100' Name='Network adapter' Version='1.0.0'><File SrcPath='WinPE5.0\x64\net\R100\net.inf' /></Release>
    </OS>
  </System>
</Catalog>";

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SccmUtilsTests-" + Guid.NewGuid().ToString("N"));
        private readonly Site _site = new Site { SiteCode = "T" + Guid.NewGuid().ToString("N").Substring(0, 2).ToUpperInvariant() };
        private readonly WqlConnectionManager _connection;

        public SccmUtilsTests()
        {
            Directory.CreateDirectory(_dir);
            // Log.Debug writes %SystemDrive%\DCIP.log.
            Environment.SetEnvironmentVariable("SystemDrive", _dir);
            _site.Add(new SiteRow("SMS_DistributionPointInfo") { { "ServerName", "DP1" }, { "NALPath", @"[""Display=\\DP1\""]MSWNET:[""SMS_SITE=" + _site.SiteCode + @"""]\\DP1\" }, { "SiteCode", _site.SiteCode } });
            _connection = new WqlConnectionManager(_site);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            if (Directory.Exists(@"\\tmp\SMS_" + _site.SiteCode))
                Directory.Delete(@"\\tmp\SMS_" + _site.SiteCode, true);
        }

        private static List<ProgressInformation> Run(Action<BackgroundWorker> work)
        {
            List<ProgressInformation> progress = new List<ProgressInformation>();
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (s, e) => progress.Add((ProgressInformation)e.UserState);
            work(worker);
            return progress;
        }

        /// <summary>A cabinet of the manifest and of empty files at the given paths.</summary>
        private string MakeCab(string name, string manifest, params string[] files)
        {
            string source = Path.Combine(_dir, Path.GetFileNameWithoutExtension(name));
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "Manifest.xml"), manifest);
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(source, file)));
                File.WriteAllText(Path.Combine(source, file), "[Version]");
            }
            string cab = Path.Combine(_dir, name);
            ProcessStartInfo gcab = new ProcessStartInfo("gcab", "-c -z \"" + cab + "\" Manifest.xml " + string.Join(" ", files)) { WorkingDirectory = source, UseShellExecute = false };
            using (Process process = Process.Start(gcab))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            return cab;
        }

        /// <summary>A self-contained configuration exe: a zip with the tool, its script and package.xml.</summary>
        private string MakeConfigurationExe(string name, params string[] entries)
        {
            string exe = Path.Combine(_dir, name);
            using (ZipFile zip = new ZipFile())
            {
                zip.AddEntry("package.xml", "<Package><SoftwareComponent vendorVersion='1.2.0' /></Package>");
                foreach (string entry in entries)
                    zip.AddEntry(entry, "rem");
                zip.Save(exe + ".zip");
            }
            File.Move(exe + ".zip", exe);
            return exe;
        }

        /// <summary>
        /// What the import dialog does with a configuration exe: check it, name it, look for it on the
        /// site, then build it (replacing the one there when asked) for DP1.
        /// </summary>
        private List<ProgressInformation> ImportConfiguration(string exe, bool replace, out bool present)
        {
            CCTKPackageUtils utils = new CCTKPackageUtils(_connection);
            SoftwarePackage package = utils.CreateCCTKPackage(exe);
            Assert.False(utils.isInvalidSCE(package));
            utils.PopulateInformation(package, exe);
            present = utils.IsPackagePresent(package.PackageName, utils.GetCCTKPackages());
            return Run(worker => utils.Work(package, replace, new List<string> { "DP1" }, worker));
        }

        [Fact]
        public void C3_ImportsAConfigurationExeAsAPackageWithItsLauncherOnTheDistributionPoint()
        {
            bool present;
            List<ProgressInformation> progress = ImportConfiguration(MakeConfigurationExe("BiosSettings.exe", "cctk.exe", "applyconfig.bat"), false, out present);

            Assert.False(present);
            Assert.Equal("Package successfully created in Configuration Manager.", progress.Last().Status);
            SiteRow package = _site.Of("SMS_Package").Single();
            Assert.Equal("ConfigurationPackage_BiosSettings", package["Name"]);
            Assert.Equal("1.2.0", package["Version"]);
            foreach (string file in new[] { "BiosSettings.exe", "cctk.exe", "applyconfig.bat", "ConfigurationWrapper.bat" })
                Assert.True(File.Exists(Path.Combine(package["PkgSourcePath"], file)), file);
            SiteRow program = _site.Of("SMS_Program").Single();
            Assert.Equal(new[] { package["PackageID"], "Self-Contained Executable Launcher", "ConfigurationWrapper.bat" }, new[] { program["PackageID"], program["ProgramName"], program["CommandLine"] });
            Assert.Equal(package["PackageID"], _site.Of("SMS_DistributionPoint").Single()["PackageID"]);
        }

        [Fact]
        public void C3_RefusesAnExeWithoutTheToolAndReplacesAPackageOfTheSameNameOnlyWhenAsked()
        {
            Assert.True(new CCTKPackageUtils(_connection).isInvalidSCE(new SoftwarePackage(MakeConfigurationExe("Other.exe", "tool.exe"))));
            bool present;
            string exe = MakeConfigurationExe("BiosSettings.exe", "cctk.exe");
            ImportConfiguration(exe, false, out present);
            string firstId = _site.Of("SMS_Package").Single()["PackageID"];

            Assert.Equal("Exception occurred", ImportConfiguration(exe, false, out present).Last().Status);
            Assert.True(present);
            Assert.Equal(firstId, _site.Of("SMS_Package").Single()["PackageID"]);

            List<ProgressInformation> progress = ImportConfiguration(exe, true, out present);
            Assert.Contains(progress, p => p.Status == "Successfully deleted the old package");
            Assert.Equal("Package successfully created in Configuration Manager.", progress.Last().Status);
            SiteRow package = _site.Of("SMS_Package").Single();
            Assert.Equal(package["PackageID"], _site.Of("SMS_Program").Single()["PackageID"]);
        }

        [Fact]
        public void C4_CreatesABootImageWithTheCabinetsDriversAndFindsItAsTheImageToRebuild()
        {
            string wim = Path.Combine(_dir, "boot.wim");
            File.WriteAllText(wim, "wim");
            _site.Add(new SiteRow("SMS_BootImagePackage") { { "Name", "Boot image (x64)" }, { "Architecture", "9" }, { "Version", "6.3.9600.16384" }, { "PkgSourcePath", wim }, { "Description", "Boot image for x64" } });
            string tools = Path.Combine(_dir, "tools.zip");
            using (ZipFile zip = new ZipFile())
            {
                zip.AddEntry("Tools/tool.cmd", "rem");
                zip.Save(tools);
            }
            CabInformation cab = new CabUtils(_connection).GetCabInformation(MakeCab("WinPE-A05.cab", WinPEManifest, @"WinPE5.0/x64/net/R100/net.inf"));
            BootImageUtils utils = new BootImageUtils(_connection);
            string share = @"\\tmp\SMS_" + _site.SiteCode + @"\OSD\boot\Torritix";
            List<BootImage> images = new List<BootImage>();
            Assert.Empty(utils.GetBootImages(images));
            Assert.True(utils.ContainsCompatibleWinPEDrivers(cab));
            Assert.Equal(string.Empty, utils.AreDriversAllowedInBootImage(images.Single(), cab));
            Assert.Empty(utils.GetBootImagesToRecreate(images, cab));

            using (ZipFile toolsZip = ZipFile.Read(tools))
                Run(worker => utils.CreateBootImage(images, cab, share, new List<string> { "DP1" }, toolsZip, worker));

            SiteRow created = _site.Of("SMS_BootImagePackage").Single(r => r["Name"] == "X86 (A05) x64");
            Assert.EndsWith("net.inf", created["ReferencedDrivers"]);
            Assert.True(File.Exists(Path.Combine(share, "x64", "OEM_BOOT_IMAGE_x64.wim.files", "Tools", "tool.cmd")));
            Assert.Equal(created["PackageID"], _site.Of("SMS_DistributionPoint").Single()["PackageID"]);
            images.Clear();
            utils.GetBootImages(images);
            Assert.Equal(new[] { "X86 (A05) x64" }, utils.GetBootImagesToRecreate(images, cab).Select(b => b.SourceName));
            Assert.NotEqual(string.Empty, utils.AreDriversAllowedInBootImage(images.Single(b => b.SourceName == "X86 (A05) x64"), cab));
        }

        [Fact]
        public void IsSystemCabRefusesWinPECabinetsAndGetCabInformationReadsTheManifest()
        {
            string library = MakeCab("Meridian-A07.cab", @"<Catalog Version='A07' ReleaseID='LAT07'>
  <System Model='Meridian 7480' SystemID='07A8'>
    <OS Type='win10' Name='Windows 10' MajorVersion='10' MinorVersion='0' Arch='x64'>
      <Release ReleaseID='R1'><File SrcPath='7480\win10\x64\net\R1\net.inf' /></Release>
    </OS>
    <OS Type='win10' Name='Windows 10' MajorVersion='10' MinorVersion='0' Arch='x86' />
  </System>
</Catalog>", @"7480/win10/x64/net/R1/net.inf");

            Assert.True(new CabUtils(_connection).IsSystemCAB(library));
            Assert.False(new CabUtils(_connection).IsSystemCAB(MakeCab("WinPE-A05.cab", WinPEManifest)));
            CabUtils utils = new CabUtils(_connection);
            CabInformation info = utils.GetCabInformation(library);
            Assert.Equal(new[] { "A07", "LAT07", "Meridian 7480", "Meridian 7480" }, new[] { info.Version, info.ReleaseID, info.Model, info.Platform });
            Assert.Equal(Path.Combine(@"\\tmp\SMS_" + _site.SiteCode + @"\XmlStorage/Extensions/bin/Deployment/OS/Drivers", "Meridian-A07"), info.ExtractedPath);
            Assert.Equal(new[] { "x64", "x86" }, utils.GetSupportedArchitectures(info));
            Assert.All(info.CabDriverInformationList, d => Assert.Equal(new object[] { "win10", "Windows 10", new Version(10, 0), "07A8", "Meridian 7480" }, new object[] { d.OSType, d.OSName, d.OSVersion, d.SystemId, d.SystemModelName }));
        }
    }
}

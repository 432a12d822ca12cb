using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Data;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Settings;
using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Xunit;
using Battery = Torritix.Command.vProOutOfBand.Defs.Battery;
using Log = Torritix.CommonFramework.Logging.Log;
using Task = Torritix.Command.vProOutOfBand.Data.Tasks.Task;
using TaskStatus = Torritix.Command.vProOutOfBand.Data.Tasks.TaskStatus;

namespace Torritix.OutOfBand.Tests
{
    /// <summary>
    /// The data library's jobs D3 to D10 through Storage on a fresh standalone store each.
    /// </summary>
    public class StorageJobTests
    {
        internal static readonly DateTime When = new DateTime(2026, 1, 2, 10, 0, 0);

        internal static Storage NewStore(string name)
        {
            TestRegistry.Standalone(name + ".sdf");
            new DataValidation().SetSqlCEConnection();
            return new Storage(true);
        }

        internal static T NewTask<T>(T task, DateTime time, params string[] clients) where T : Task
        {
            task.Description = task.TaskType + " task";
            task.ScheduledTime = time;
            task.RunNow = false;
            task.Clients = clients.Select(c => new Client(c)).ToList();
            return task;
        }

        private static IEnumerable<Task> AllKinds()
        {
            var boot = new ConfigureBoot { Persistence = Persistence.Permanent, Reboot = true };
            boot.BootOrder.Add(BootDevice.Network, 1);
            boot.BootOrder.Add(BootDevice.HardDrive, 2);
            var bios = new ConfigureBIOS { ContinueOnError = true };
            bios.SelectedBIOSAttributes.Add("WirelessLan", "Enabled");
            yield return new ConfigureIntelManageability { DesktopPowerPackage = 1, MobilePowerPackage = 2 };
            yield return boot;
            yield return new ConfigureBIOSPassword { AdminPasswordSet = true, AdminPassword = "Adm1n", AdminPasswordMin = 4, Reboot = true };
            yield return bios;
            yield return new ManagePower { PowerCommand = PowerCommand.PowerCycle };
            yield return new WipeHdd();
            yield return new QueryIntelManageability();
            yield return new QueryProvisioning();
            yield return new QueryBatteryHealth();
            yield return new QueryHardwareInventory();
            yield return new RetrieveHdd();
        }

        [Fact]
        public void D3_CreateTaskOfEachKind_ReadBackWholeAndFiltered()
        {
            Storage storage = NewStore("d3");
            var ids = new List<int>();
            foreach (Task task in AllKinds())
            {
                int id = storage.CreateTask(NewTask(task, When.AddMinutes(ids.Count), "pc1.example.com", "pc2.example.com"));
                Assert.True(id > 0, task.TaskType.ToString());
                ids.Add(id);
                Task read = storage.GetTask(id);
                Assert.Equal(task.GetType(), read.GetType());
                Assert.Equal(task.ToString(), read.ToString());
                Assert.Equal(TaskStatus.Pending, storage.GetTaskStatus(id));
                Assert.Equal(0, storage.GetTaskExecutionTime(id));
                Assert.Equal(2, read.Clients.Count);
                Assert.Equal("Adm1n", (read as ConfigureBIOSPassword)?.AdminPassword ?? "Adm1n");
                Assert.NotNull(TaskScheduler.SystemTaskScheduler.Find(string.Format(Torritix.Command.vProOutOfBand.Utils.Scheduler.Scheduler.TASK_NAME_FORMAT, id)));
            }
            Assert.Equal(11, storage.GetTasks(null).Count);
            var filter = new TaskFilter();
            filter.Filter[FilterType.TaskType] = TaskType.ManagePower;
            Assert.Equal(PowerCommand.PowerCycle, ((ManagePower)storage.GetTasks(filter).Single()).PowerCommand);
        }

        [Fact]
        public void D4_EditTaskUnderItsLock()
        {
            Storage storage = NewStore("d4");
            int id = storage.CreateTask(NewTask(new ManagePower(), When, "pc1.example.com", "pc2.example.com"));
            Assert.True(storage.UpdateTaskBegin(id));
            var task = (ManagePower)storage.GetTask(id);
            task.PowerCommand = PowerCommand.Reset;
            task.Description = "edited";
            task.Clients = new List<Client> { new Client("pc2.example.com"), new Client("pc3.example.com") };
            Assert.True(storage.UpdateTask(task));
            var read = (ManagePower)storage.GetTask(id);
            Assert.Equal(PowerCommand.Reset, read.PowerCommand);
            Assert.Equal("edited", read.Description);
            Assert.Equal(new[] { "pc2.example.com", "pc3.example.com" }, read.Clients.Select(c => c.NetworkAddress).OrderBy(a => a));
            Assert.True(storage.UpdateTaskBegin(id));
            Assert.True(storage.UpdateTaskEnd(id));
            Assert.True(storage.UpdateTaskBegin(id));
            int passwordId = storage.CreateTask(NewTask(new ConfigureBIOSPassword { AdminPasswordSet = true, AdminPassword = "Adm1n" }, When, "pc1.example.com"));
            Assert.True(storage.UpdateTaskBegin(passwordId));
            var password = (ConfigureBIOSPassword)storage.GetTask(passwordId);
            password.AdminPasswordClear = true;
            Assert.True(storage.UpdateTask(password));
            Assert.True(((ConfigureBIOSPassword)storage.GetTask(passwordId)).AdminPasswordClear);
        }

        [Fact]
        public void D5_StatusResultsPerClientAndExecutionTime()
        {
            Storage storage = NewStore("d5");
            int id = storage.CreateTask(NewTask(new QueryProvisioning(), When, "pc1.example.com", "pc2.example.com"));
            Assert.True(storage.SetTaskStatus(id, TaskStatus.Complete));
            Assert.Equal(TaskStatus.Complete, storage.GetTaskStatus(id));
            Assert.True(storage.SetTaskResults(id, new TaskResults("pc2.example.com", (TaskResultCode)0, "done", "none")));
            Assert.False(storage.SetTaskResults(id, new TaskResults("pc9.example.com", (TaskResultCode)0, "done", "none")));
            TaskResults result = storage.GetTaskResults(id, "pc2.example.com");
            Assert.Equal("done", result.ResultDescription);
            Assert.Equal((TaskResultCode)0, result.ResultCode);
            Assert.Equal(TaskResultCode.TASK_INIT, storage.GetTaskResults(id, "pc1.example.com").ResultCode);
            Assert.Equal(2, storage.GetTaskResults(id).Count);
            Assert.True(storage.SetTaskExecutionTime(id, 30));
            Assert.True(storage.SetTaskExecutionTime(id, 12));
            Assert.Equal(42, storage.GetTaskExecutionTime(id));
        }

        [Fact]
        public void D6_CancelRerunDeleteAndPruneHistory()
        {
            Storage storage = NewStore("d6");
            int cancel = storage.CreateTask(NewTask(new WipeHdd(), When, "pc1.example.com"));
            Assert.True(storage.CancelTask(cancel));
            Assert.Equal((int)TaskStatusCode.Canceled, (int)storage.GetTaskStatus(cancel));
            Assert.False(storage.CancelTask(cancel));

            int rerun = storage.CreateTask(NewTask(new QueryBatteryHealth(), When, "pc1.example.com", "pc2.example.com"));
            Assert.False(storage.RerunTask(rerun, When));
            storage.SetTaskStatus(rerun, TaskStatus.Complete);
            storage.SetTaskResults(rerun, new TaskResults("pc1.example.com", (TaskResultCode)0, "ok", ""));
            storage.SetTaskResults(rerun, new TaskResults("pc2.example.com", (TaskResultCode)7, "failed", ""));
            Assert.True(storage.RerunTask(rerun, When.AddDays(1)));
            Assert.Equal(TaskStatus.Scheduled, storage.GetTaskStatus(rerun));
            Assert.Equal((TaskResultCode)0, storage.GetTaskResults(rerun, "pc1.example.com").ResultCode);
            Assert.Equal(TaskResultCode.TASK_INIT, storage.GetTaskResults(rerun, "pc2.example.com").ResultCode);
            Assert.Equal(When.AddDays(1), storage.GetTask(rerun).ScheduledTime);

            int pending = storage.CreateTask(NewTask(new ConfigureIntelManageability(), When, "pc1.example.com"));
            Assert.False(storage.DeleteTask(pending));
            Assert.True(storage.ForceDeleteTask(pending));
            Assert.Null(storage.GetTask(pending));
            Assert.True(storage.DeleteTask(cancel));
            Assert.Null(storage.GetTask(cancel));

            for (int i = 0; i < 4; i++)
                storage.SetTaskStatus(storage.CreateTask(NewTask(new QueryProvisioning(), When.AddHours(i), "pc1.example.com")), TaskStatus.Complete);
            SetRegistry(ProgramConfigData.KEY_TASK_HISTORY_LIMIT, 2);
            storage.ManageTaskHistory();
            SetRegistry(ProgramConfigData.KEY_TASK_HISTORY_LIMIT, 100);
            var left = storage.GetTasks(null);
            Assert.Equal(3, left.Count);
            Assert.Equal(2, left.Count(t => t.Status == TaskStatus.Complete));
            Assert.Equal(When.AddHours(2), left.Where(t => t.Status == TaskStatus.Complete).Min(t => t.ScheduledTime));

            Assert.Empty(storage.DeleteAllTasks());
            Assert.Empty(storage.GetTasks(null));
        }

        [Fact]
        public void D7_FourReportKindsStoredAndRead()
        {
            Storage storage = NewStore("d7");
            const string pc = "pc1.example.com";
            SystemInfo system = new SystemInfo(new Client(pc)) { HostName = "pc1", DomainName = "example.com", ServiceTag = "ST1", MachineType = MachineType.Desktop, BiosVersion = "A01" };
            Assert.True(storage.SetReportContent(new IntelManageability(pc) { SystemInfo = system, IntelManageabilityInfo = new IntelManageabilityInfo { ManagementType = ManagementType.AMT, KVMEnabled = true, UserConsentTimeout = 30, PowerPackage = ConfigureIntelManageability.DesktopPowerPackages[1] } }));
            Assert.True(storage.SetReportContent(new Provisioning(pc) { SystemInfo = system, ProvisioningInfo = new ProvisioningInfo { Mode = ProvisioningMode.PSK, Fqdn = pc, ProvDT = When, HashData = "ab12", Dns = true } }));
            Assert.True(storage.SetReportContent(new BatteryHealth(pc) { SystemInfo = system, ColBatteryInfo = new List<BatteryInfo> { new BatteryInfo { DeviceID = "BAT0", chemistry = Battery.Chemistry.LithiumIon, DesignCapacity = 50000, FullChargeCapacity = 45000, ChargeRemaining = 80, batteryStatus = Battery.BatteryStatus.FullyCharged } } }));
            Assert.True(storage.SetReportContent(new HardwareInventory(pc) { SystemInfo = system,
                ColCdDvdInfo = new List<CdDvdInfo> { new CdDvdInfo { CdDvdModel = "DVD-RW" } },
                ColHddInfo = new List<HddInfo> { new HddInfo { HddModel = "SSD 512", HddSize = 512 } },
                ColMemoryInfo = new List<MemoryInfo> { new MemoryInfo { MemorySize = 8192, MemorySpeed = 3200 } },
                ColNetworkDeviceInfo = new List<NetworkDeviceInfo> { new NetworkDeviceInfo { DeviceID = "eth0", MacAddress = "00:11:22:33:44:55", IpAddress = "10.0.0.5", MaxSpeed = 1000 } },
                ColProcessorInfo = new List<ProcessorInfo> { new ProcessorInfo { ProcessorType = 3, ProcessorSpeed = 2400 } } }));

            var addresses = new[] { pc, "unknown.example.com" };
            var im = (IntelManageability)storage.GetReportContent(Report.ReportType.IntelManageability, addresses).Single();
            Assert.Equal(ConfigureIntelManageability.DesktopPowerPackages[1], im.IntelManageabilityInfo.PowerPackage);
            Assert.True(im.IntelManageabilityInfo.KVMEnabled);
            Assert.Equal("ST1", im.SystemInfo.ServiceTag);
            var prov = (Provisioning)storage.GetReportContent(Report.ReportType.Provisioning, addresses).Single();
            Assert.Equal(ProvisioningMode.PSK, prov.ProvisioningInfo.Mode);
            Assert.Equal(When, prov.ProvisioningInfo.ProvDT);
            var battery = ((BatteryHealth)storage.GetReportContent(Report.ReportType.BatteryHealth, addresses).Single()).ColBatteryInfo.Single();
            Assert.Equal(Battery.Chemistry.LithiumIon, battery.chemistry);
            Assert.Equal(45000, battery.FullChargeCapacity);
            var hw = (HardwareInventory)storage.GetReportContent(Report.ReportType.HardwareInventory, addresses).Single();
            Assert.Equal("SSD 512", hw.ColHddInfo.Single().HddModel);
            Assert.Equal(8192, hw.ColMemoryInfo.Single().MemorySize);
            Assert.Equal("00:11:22:33:44:55", hw.ColNetworkDeviceInfo.Single().MacAddress);
            Assert.Equal(2400, hw.ColProcessorInfo.Single().ProcessorSpeed);
            Assert.Equal("DVD-RW", hw.ColCdDvdInfo.Single().CdDvdModel);
        }

        [Fact]
        public void D8_SystemsDiscoveredInfoCleanAndClear()
        {
            Storage storage = NewStore("d8");
            var listed = storage.SetSbsSystems(new List<DiscoveredSystem> {
                new DiscoveredSystem("pc2.sales.example.com", "11.8.50", "10.0.0.2", null, null, null, null),
                new DiscoveredSystem("pc1.example.com", "12.0.20", "10.0.0.1", null, null, null, null) }).ToList();
            Assert.Equal(new[] { "pc1.example.com", "pc2.sales.example.com" }, listed.Select(s => s.NetworkAddress));
            Assert.Equal(new[] { "pc1.example.com", "pc2.sales.example.com" }, storage.GetSccmSystems().Select(s => s.NetworkAddress));
            var discovered = storage.GetDiscoveredSystems().ToList();
            Assert.Equal("12.0.20", discovered.Single(d => d.HostName == "pc1.example.com").AmtVersion);

            Assert.True(storage.SetSystemInfo(new SystemInfo(new Client("pc1.example.com")) { ServiceTag = "ST1", MachineModel = "Meridian", OsVersion = "Win10", MachineType = MachineType.Notebook }));
            SystemInfo info = storage.GetSystemInfo("pc1.example.com");
            Assert.Equal("ST1", info.ServiceTag);
            Assert.Equal(MachineType.Notebook, info.MachineType);
            Assert.Equal("pc1", info.HostName);

            storage.CleanTorritix_OOBSystems(new List<string> { "pc2.sales.example.com" });
            Assert.Equal(new[] { "pc1.example.com" }, storage.GetSccmSystems().Select(s => s.NetworkAddress));
            storage.ClearTorritix_OOBSystems();
            Assert.Empty(storage.GetSccmSystems());
            Assert.Equal("pc3", storage.SetSbsSystems(new List<DiscoveredSystem> { new DiscoveredSystem("pc3", "12.0.20", "10.0.0.3", null, null, null, null) }).Single().NetworkAddress);
        }

        [Fact]
        public void D9_KvmSettingsAndSessionStartsTheViewer()
        {
            Storage storage = NewStore("d9");
            Assert.Equal(15, storage.GetKVMSettings().SessionTimeout);
            Assert.True(storage.SetKVMSettings(new KVMSettings { UserConsentTimeout = 60, SessionTimeout = 20 }));
            Assert.True(storage.SetKVMSettings(new KVMSettings { UserConsentTimeout = 90, SessionTimeout = 25 }));
            Assert.Equal(90, storage.GetKVMSettings().UserConsentTimeout);
            Assert.Equal(25, storage.GetKVMSettings().SessionTimeout);

            string folder = Path.Combine(TestRegistry.Folder, "viewer");
            Directory.CreateDirectory(folder);
            string viewer = Path.Combine(folder, Storage.KVM_VIEWER), argsFile = Path.Combine(folder, "args");
            File.WriteAllText(viewer, "#!/bin/sh\nprintf '%s ' \"$@\" > " + argsFile + ".tmp && mv " + argsFile + ".tmp " + argsFile + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            SetRegistry(ProgramConfigData.KEY_EXECUTION_PATH, folder);
            storage.SetCredentials("admin", "P@ss word", "DOM\\user", "W1n");
            Assert.True(storage.EstablishKVMSession(new Client("pc1.example.com"), new UserKVMSettings { VideoOutput = VideoOutputType.Secondary, UserConsent = true }));
            for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
                System.Threading.Thread.Sleep(50);
            Assert.Equal("-host pc1.example.com -user admin -pass P@ss word -winusername DOM\\user -winpassword W1n -sessiontimeout 25 -defaultscreen 1 -tls -optintimeout 90",
                File.ReadAllText(argsFile).Trim());

            File.Delete(viewer);                                                                          // no viewer: no password in the log
            string log = Path.Combine(Log.LogLocation, Log.LogFileName), logged = File.Exists(log) ? File.ReadAllText(log) : string.Empty;
            Assert.False(storage.EstablishKVMSession(new Client("pc1.example.com"), new UserKVMSettings { UserConsent = true }));
            Assert.DoesNotContain("P@ss word", File.ReadAllText(log).Replace(logged, string.Empty));
        }

        [Fact]
        public void D10_CertificateLocationsCountryCodesTaskList()
        {
            Storage storage = NewStore("d10");
            Assert.Equal(0, storage.getCertificateLocationTableCount());
            storage.addCertificateLocationTable();
            storage.SetCertificateLocation(new Torritix_OOBCertificateLocation { ID = 1, IntermediateCA = "/certs/ca.pem", SSLCertificatePath = "/certs/ssl.pem" });
            storage.SetCertificateLocation(new Torritix_OOBCertificateLocation { ID = 1, IntermediateCA = "/certs/ca2.pem", SSLCertificatePath = "/certs/ssl.pem" });
            Assert.True(storage.CertificateLocationIDExists(1));
            Assert.False(storage.CertificateLocationIDExists(2));
            Assert.Equal("/certs/ca2.pem", storage.GetCertificateLocation(1).IntermediateCA);
            Assert.Equal(1, storage.getCertificateLocationTableCount());

            storage.addCountryCodeTable();
            storage.populateCountryCodeTable();
            var codes = storage.getCountryCodeList();
            Assert.Equal(250, codes.Count);
            Assert.Equal(codes.OrderBy(c => c.CountryCode, StringComparer.Ordinal).Select(c => c.CountryCode), codes.Select(c => c.CountryCode));
            Assert.Equal(codes.Single(c => c.ID == 5).CountryName, storage.getCountryCode(5).CountryName);

            storage.addTaskListTable();
            var entry = new Torritix_OOBTaskList { CategoryID = 3, Task = "Query Provisioning", Description = "weekly", Status = "Pending", Client = "pc1.example.com", Selected = "1", ScheduledTime = "2026-01-02 10:00" };
            storage.SetTaskList(entry);
            entry.Description = "daily";
            storage.SetTaskList(entry);
            Assert.True(storage.TaskListIDExists(3));
            Assert.Equal(1, storage.getTaskListTableCount());
            Torritix_OOBTaskList read = storage.GetTaskList(3);
            Assert.Equal("daily", read.Description);
            Assert.Equal("pc1.example.com", read.Client);
        }

        [Fact]
        public void D11_FormatUsbDriveAndWriteProvisioningFile()
        {
            Storage storage = NewStore("d11");
            Environment.SetEnvironmentVariable("PSModulePath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs")));
            string usb = Path.Combine(TestRegistry.Folder, "usb") + "/", certificateFile = Path.Combine(TestRegistry.Folder, "provisioning.cer");
            Directory.CreateDirectory(usb + "sub");
            File.WriteAllText(usb + "old.txt", "old");
            Assert.Equal(FormatDriveErrorType.Success, storage.FormatDrive(usb, FileSystemType.Fat32));
            Assert.Empty(Directory.GetFileSystemEntries(usb));
            Assert.Equal((FormatDriveErrorType)(-1), storage.FormatDrive(usb + "absent/", FileSystemType.Fat16));

            File.WriteAllText(certificateFile, "certificate");
            var certificate = new Certificate { CertificatePath = certificateFile, FriendlyName = "Prov", HashAlgorithm = HashAlgorithmType.SHA256 };
            Func<bool> export = () => storage.ExportCertificateHash("P@ss1", "N3w!pass", usb, "3", FileSystemType.Fat32, true, 2, false, certificate);
            Assert.True(export());
            foreach (string expected in new[] { "P@ss1", "N3w!pass", "Version=3", "Hash=SHA256 ", " Prov", "Record=2" })
                Assert.Contains(expected, File.ReadAllText(usb + "setup.bin"));
            Assert.True(export());                                                                        // rewritten

            certificate.CertificatePath = certificateFile + ".absent";
            string log = Path.Combine(Log.LogLocation, Log.LogFileName), logged = File.ReadAllText(log);
            Assert.False(export());
            Assert.Contains("provisioning.cer.absent", File.ReadAllText(log).Replace(logged, string.Empty));
        }

        private static void SetRegistry(string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Torritix\vPro AMT Plugin"))
                key.SetValue(name, value);
        }
    }
}

// Example for the out-of-band data library (001, 004): stands in for its callers, the product's console
// and task runner, which are not in the tree. It sets the plugin up in standalone mode on the store file
// given (isSBS and SqlCeFilePath under HKLM\SOFTWARE\Torritix\vPro AMT Plugin, the values the installer
// writes), opens the store through DataValidation and Storage, and makes the call named:
//   OutOfBandExample.exe <store.sdf> add-system <host.domain> <amtVersion>
//   OutOfBandExample.exe <store.sdf> systems
//   OutOfBandExample.exe <store.sdf> create-task <TaskType> <scheduled time> <host.domain>...
//   OutOfBandExample.exe <store.sdf> tasks [TaskType]
//   OutOfBandExample.exe <store.sdf> set-battery <host.domain> <deviceID> <chargeRemaining>
//   OutOfBandExample.exe <store.sdf> report <ReportType> <host.domain>...
//   OutOfBandExample.exe <store.sdf> credentials <amtUser> <amtPassword> <winUser> <winPassword>
//   OutOfBandExample.exe <store.sdf> kvm <host.domain> <folder of KVMView.exe>
//   OutOfBandExample.exe <store.sdf> format-drive <drive> <FileSystemType>
//   OutOfBandExample.exe <store.sdf> usb-file <current password> <new password> <drive> <version> <systems> <certificate file> <name> <HashAlgorithmType>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Settings;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils.Settings;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: OutOfBandExample.exe <store.sdf> add-system|systems|create-task|tasks|set-battery|report|credentials|kvm|format-drive|usb-file [arguments...]");
            return 2;
        }
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Torritix\vPro AMT Plugin"))
        {
            key.SetValue(ProgramConfigData.KEY_IS_SBS, 1);
            key.SetValue(ProgramConfigData.KEY_SQLCE_FILE_PATH, Path.GetFullPath(args[0]));
        }
        new DataValidation().SetSqlCEConnection();
        Storage storage = new Storage(false);
        string[] rest = args.Skip(2).ToArray();
        switch (args[1])
        {
            case "add-system":
                foreach (SccmSystem system in storage.SetSbsSystems(new List<DiscoveredSystem> { new DiscoveredSystem(rest[0], rest[1], string.Empty) }))
                    Console.WriteLine(system.NetworkAddress);
                break;
            case "systems":
                foreach (DiscoveredSystem system in storage.GetDiscoveredSystems())
                    Console.WriteLine(system.HostName + " AMT " + system.AmtVersion + " initialized " + system.Provisioned);
                break;
            case "create-task":
                Task task = Storage.TaskFactory((TaskType)Enum.Parse(typeof(TaskType), rest[0]));
                task.Description = Task.GetDescription(task.TaskType);
                task.ScheduledTime = DateTime.Parse(rest[1], CultureInfo.InvariantCulture);
                task.RunNow = false;
                task.Clients = rest.Skip(2).Select(address => new Client(address)).ToList();
                Console.WriteLine("task " + storage.CreateTask(task));
                break;
            case "tasks":
                TaskFilter filter = new TaskFilter();
                if (rest.Length > 0)
                    filter.Filter[FilterType.TaskType] = Enum.Parse(typeof(TaskType), rest[0]);
                foreach (Task stored in storage.GetTasks(filter).Where(t => t != null))
                    Console.WriteLine("task " + stored.TaskID + " " + stored.Status + " " + stored + " clients: " + string.Join(", ", stored.Clients.Select(c => c.NetworkAddress)));
                break;
            case "set-battery":
                BatteryHealth battery = new BatteryHealth(rest[0])
                {
                    SystemInfo = new SystemInfo(new Client(rest[0])),
                    ColBatteryInfo = new List<BatteryInfo> { new BatteryInfo { DeviceID = rest[1], ChargeRemaining = int.Parse(rest[2]) } }
                };
                Console.WriteLine(storage.SetReportContent(battery) ? "stored" : "not stored");
                break;
            case "report":
                foreach (Report report in storage.GetReportContent((Report.ReportType)Enum.Parse(typeof(Report.ReportType), rest[0]), rest.Skip(1).ToList()))
                    Console.WriteLine(report);
                break;
            case "credentials":
                Console.WriteLine(storage.SetCredentials(rest[0], rest[1], rest[2], rest[3]) ? "stored" : "not stored");
                break;
            case "kvm":
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Torritix\vPro AMT Plugin"))
                    key.SetValue(ProgramConfigData.KEY_EXECUTION_PATH, Path.GetFullPath(rest[1]));
                Console.WriteLine(storage.EstablishKVMSession(new Client(rest[0]), new UserKVMSettings { VideoOutput = VideoOutputType.Primary, UserConsent = true }) ? "viewer started" : "not started");
                break;
            case "format-drive":
                Console.WriteLine(storage.FormatDrive(rest[0], (FileSystemType)Enum.Parse(typeof(FileSystemType), rest[1])));
                break;
            case "usb-file":
                Certificate certificate = new Certificate { CertificatePath = rest[5], FriendlyName = rest[6], HashAlgorithm = (HashAlgorithmType)Enum.Parse(typeof(HashAlgorithmType), rest[7]) };
                Console.WriteLine(storage.ExportCertificateHash(rest[0], rest[1], rest[2], rest[3], FileSystemType.Fat32, true, int.Parse(rest[4]), false, certificate) ? "written" : "not written");
                break;
            default:
                Console.Error.WriteLine("unknown call: " + args[1]);
                return 2;
        }
        return 0;
    }
}

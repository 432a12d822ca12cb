using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Xunit;
using static Torritix.OutOfBand.Tests.StorageJobTests;
using TaskStatus = Torritix.Command.vProOutOfBand.Data.Tasks.TaskStatus;

namespace Torritix.OutOfBand.Tests
{
    /// <summary>
    /// The rules the Storage jobs rest on: task filters, the edit lock, and what a delete takes with it.
    /// </summary>
    public class StorageRuleTests
    {
        [Fact]
        public void GetTasks_FiltersCombineAndMaximumAndReadOnlyOrder()
        {
            Storage storage = NewStore("filters");
            int late = storage.CreateTask(NewTask(new QueryProvisioning { ClientName = "pc1" }, When.AddHours(5), "pc1.example.com"));
            int early = storage.CreateTask(NewTask(new QueryProvisioning { ClientName = "pc1" }, When, "pc1.example.com"));
            int other = storage.CreateTask(NewTask(new QueryBatteryHealth { ClientName = "pc2" }, When, "pc2.example.com"));
            storage.SetTaskStatus(early, TaskStatus.Complete);

            var filter = new TaskFilter();
            filter.Filter[FilterType.TaskType] = TaskType.QueryProvisioning;
            Assert.Equal(new[] { early, late }, storage.GetTasks(filter).Select(t => t.TaskID));
            Assert.Equal(new[] { late, early }, storage.GetTasks(filter, 0, true).Select(t => t.TaskID));
            Assert.Equal(new[] { early }, storage.GetTasks(filter, 1).Select(t => t.TaskID));
            filter.Filter[FilterType.Status] = TaskStatus.Pending;
            Assert.Equal(new[] { late }, storage.GetTasks(filter).Select(t => t.TaskID));

            filter = new TaskFilter();
            filter.Filter[FilterType.Client] = "pc2";
            Assert.Equal(new[] { other }, storage.GetTasks(filter).Select(t => t.TaskID));
            filter = new TaskFilter();
            filter.Filter[FilterType.ScheduledTime] = When.AddMinutes(-1);
            Assert.Equal(new[] { early, other }, storage.GetTasks(filter).Select(t => t.TaskID).OrderBy(i => i));
            filter.Filter[FilterType.Status] = "not a status";
            Assert.Equal(2, storage.GetTasks(filter).Count);
        }

        [Fact]
        public void Lock_RefusesASecondEditorAndAFinishedTask()
        {
            Storage storage = NewStore("lock");
            int id = storage.CreateTask(NewTask(new WipeHdd(), When, "pc1.example.com"));
            Assert.True(storage.UpdateTaskBegin(id));
            Assert.False(new Storage(true).UpdateTaskBegin(id));
            Task edited = storage.GetTask(id);
            Assert.True(storage.UpdateTaskEnd(id));
            Assert.False(storage.UpdateTask(edited));
            Assert.False(storage.UpdateTaskEnd(id));

            storage.SetTaskStatus(id, TaskStatus.Complete);
            Assert.False(storage.UpdateTaskBegin(id));
        }

        [Fact]
        public void Delete_TakesConfigClientsAndReportsWithIt()
        {
            Storage storage = NewStore("cascade");
            storage.SetSbsSystems(new List<DiscoveredSystem> { new DiscoveredSystem("pc1.example.com", "12", ""), new DiscoveredSystem("pc2.example.com", "12", "") }).ToList();
            var boot = NewTask(new ConfigureBoot(), When, "pc1.example.com", "pc2.example.com");
            boot.BootOrder.Add(BootDevice.Usb, 1);
            var bios = NewTask(new ConfigureBIOS(), When, "pc1.example.com");
            bios.SelectedBIOSAttributes.Add("Camera", "Disabled");
            int bootID = storage.CreateTask(boot), biosID = storage.CreateTask(bios);
            storage.CreateTask(NewTask(new ConfigureBIOSPassword { SystemPasswordSet = true, SystemPassword = "Sys1" }, When, "pc2.example.com"));
            storage.SetReportContent(new BatteryHealth("pc1.example.com") { SystemInfo = new SystemInfo(new Client("pc1.example.com")), ColBatteryInfo = new List<BatteryInfo> { new BatteryInfo { DeviceID = "BAT0" } } });

            Assert.True(storage.ForceDeleteTask(bootID));
            storage.SetTaskStatus(biosID, TaskStatus.PostrunError);
            Assert.True(storage.DeleteTask(biosID));
            using (TorritixAMTPlugin dc = storage.CreateDataContext())
            {
                Assert.Empty(dc.Torritix_OOBBootConfigs);
                Assert.Empty(dc.Torritix_OOBBootDevices);
                Assert.Empty(dc.Torritix_OOBBIOSConfigs);
                Assert.Empty(dc.Torritix_OOBBIOSAttributes);
                Assert.Equal(1, dc.Torritix_OOBClients.Count());
            }

            storage.ClearTorritix_OOBSystems();
            using (TorritixAMTPlugin dc = storage.CreateDataContext())
            {
                Assert.Empty(dc.Torritix_OOBSystems);
                Assert.Empty(dc.Torritix_OOBClients);
                Assert.Empty(dc.Torritix_OOBBatteryReports);
            }
            Assert.Empty(storage.DeleteAllTasks());
            using (TorritixAMTPlugin dc = storage.CreateDataContext())
                Assert.Empty(dc.Torritix_OOBBIOSConfigPasswords);
        }
    }
}

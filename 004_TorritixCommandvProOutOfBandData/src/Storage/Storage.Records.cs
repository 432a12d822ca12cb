/*
 * Maps task, client, system and configuration objects to and from their LINQ to SQL rows on the
 * TorritixAMTPlugin data context passed into each method. Most helpers only query, or queue
 * inserts and deletes with InsertOnSubmit and DeleteOnSubmit, so nothing reaches the database
 * until the caller submits that same context; setSystemInfo is the only method here that calls
 * submitChanges. System rows are keyed by network address and shared across tasks, while client
 * rows link one task to one system and hold that system's result code. Boot and BIOS configuration
 * rows own child device and attribute rows, which are attached through the parent's association
 * collection, and the removal helpers clear those children along with the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Exceptions;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils.Json;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        /// <summary>
        /// Makes sure a system row exists for each distinct client address and links it to taskRec
        /// through addClientRecord. Returns false if any address ended up without a system record,
        /// and true otherwise.
        /// </summary>
        private bool addClientRecords(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, IEnumerable<Client> clients)
        {
            bool success = true;
            IEnumerable<string> addresses = clients.Select(c => c.NetworkAddress);
            // Duplicates are dropped first because the lookups in the loop query the database and
            // do not see system rows queued earlier in the same loop. For clients with addresses
            // A, B, A the set holds A and B, so A gets one system row and one client link instead
            // of two.
            HashSet<string> hash = new HashSet<string>(addresses);
            addresses = hash.ToList();

            foreach (string a in addresses)
            {
                // see if the network address analyzed is defined in Torritix_OOBSystems database table
                Torritix_OOBSystems systemRec = getSystemRecord(dc, a);

                // A null result means no stored row has this address yet, so a new row is queued
                // here; it is not saved at this point.
                if (systemRec == null)
                {
                    // add system record
                    systemRec = addSystemRecord(dc, a);
                }
                else
                {
                    systemRec.Network_address = a;
                }

                if (systemRec == null)
                {
                    success = false;
                }
                else
                {
                    // add client record which relates the system and the associated task
                    addClientRecord(dc, taskRec, systemRec);
                }
            }

            return success;
        }

        /// <summary>
        /// Get client record
        /// </summary>
        /// <param name="dc">DC object</param>
        /// <param name="taskID">task identifier</param>
        /// <param name="systemID">system identifier</param>
        /// <returns>Client record associated with given task and system</returns>
        private Torritix_OOBClients getClientRecord(TorritixAMTPlugin dc, int taskID, int systemID)
        {
            // SingleOrDefault returns null when the task has no link to that system, and it throws
            // if more than one row matches the pair.
            return dc.Torritix_OOBClients.SingleOrDefault(c => c.Fk_task_id == taskID && c.Fk_system_id == systemID);
        }

        /// <summary>
        /// Returns a deferred query, so each enumeration by the caller runs it against the database
        /// again.
        /// </summary>
        private IEnumerable<Torritix_OOBClients> getClientRecords(TorritixAMTPlugin dc, int taskID)
        {
            var records = from client
                          in dc.Torritix_OOBClients
                          where client.Fk_task_id == taskID
                          select client;
            return records;
        }

        private bool removeSystemRecord(TorritixAMTPlugin dc, int systemID)
        {
            bool success = true;
            try
            {
                // DeleteAllOnSubmit enumerates this query, so the select runs inside the try. Any
                // exception is logged with the ID and reported as false. An ID with no row queues
                // nothing and still returns true.
                var systems = from s in dc.Torritix_OOBSystems
                            where s.Pk_id == systemID
                            select s;
                dc.Torritix_OOBSystems.DeleteAllOnSubmit(systems);                
            }
            catch
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-RSR1: Unable to remove system record for ID: {0}", systemID);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Remove client record(s)
        /// </summary>
        /// <param name="dc">DC object</param>
        /// <param name="taskID">task identifier</param>
        /// <param name="networkAddress">network address of the system</param>
        /// <returns>success: true / failure: false</returns>
        private bool removeClientRecord(TorritixAMTPlugin dc, int taskID, string networkAddress)
        {
            bool success = true;
            try
            {
                // Joins client links to systems on the system key and keeps only this task's links
                // whose system has the given address. The system row itself is left in place. When
                // nothing matches, nothing is deleted and the method still returns true.
                var records = from client in dc.Torritix_OOBClients
                              from systemRec in dc.Torritix_OOBSystems
                              where client.Fk_task_id == taskID && client.Fk_system_id == systemRec.Pk_id && systemRec.Network_address == networkAddress
                              select client;
                dc.Torritix_OOBClients.DeleteAllOnSubmit(records);
            }
            catch
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-RCR1: Unable to remove client record for task ID: {0}, network address: {1}", taskID, networkAddress);
                success = false;
            }
            return success;
        }

        private bool removeClientRecords(TorritixAMTPlugin dc, Torritix_OOBTasks task)
        {
            IEnumerable<Torritix_OOBClients> records = getClientRecords(dc, task.Pk_id);
            // Count() runs the query once, and DeleteAllOnSubmit runs it a second time to fetch
            // the rows. The method always returns true.
            if (records.Count() > 0)
                dc.Torritix_OOBClients.DeleteAllOnSubmit(records);
            return true;
        }


        private Torritix_OOBTasks createTaskRecord(Task task)
        {
            // Builds a row that is not attached to the context. It starts as Pending with zero
            // execution time, stores RunNow as 1 or 0 and stores TaskType as its byte value.
            return new Torritix_OOBTasks()
            {
                Type = (byte)task.TaskType,
                Status = (byte)TaskStatusCode.Pending,
                Execution_time = 0,
                Description = task.Description,
                Client_name = task.ClientName,
                Scheduled_time = (DateTime)task.ScheduledTime,
                Run_now = (byte)(task.RunNow ? 1 : 0)
            };
        }

        /// <summary>
        /// Get task record
        /// </summary>
        /// <param name="taskID">task identifier</param>
        /// <returns>Task record from database given task identifier</returns>
        public Torritix_OOBTasks getTaskRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Returns null when no task has this ID.
            return dc.Torritix_OOBTasks.SingleOrDefault<Torritix_OOBTasks>(t => t.Pk_id == taskID);
        }

        private Client getClient(TorritixAMTPlugin dc, Torritix_OOBClients clientRec)
        {
            Client client = null;

            // Returns null instead of a Client when the linked system row is missing. Unlike
            // GetClients, it does not copy the result code.
            Torritix_OOBSystems systemRec = getSystemRecord(dc, clientRec.Fk_system_id);
            if (systemRec != null)
            {
                client = new Client(systemRec.Network_address);
            }

            return client;
        }

        private ICollection<Client> GetClients(TorritixAMTPlugin dc, int taskID)
        {
            // Inner join of this task's client rows to system rows on the system key. Each result
            // carries the system address and the stored result code cast to TaskResultCode. ToList
            // runs the query immediately, so the caller gets a materialized list.
            var records = from client
                          in dc.Torritix_OOBClients
                          from systemRec in dc.Torritix_OOBSystems
                          where client.Fk_task_id == taskID
                            &&  systemRec.Pk_id == client.Fk_system_id
                          select new Client(systemRec.Network_address, (TaskResultCode)client.Result_code);
            return records.ToList();
        }

        private Torritix_OOBSystems addSystemRecord(TorritixAMTPlugin dc, string networkAddress)
        {
            // Queues a new system row with only the address and timestamp filled in, Initialized
            // set to 0 and machine type set to 0. The same instance is returned so that callers
            // can fill in or link the row before the submit.
            Torritix_OOBSystems systemRec = new Torritix_OOBSystems();
            systemRec.Network_address = networkAddress;
            systemRec.Last_updated = DateTime.Now;
            systemRec.Initialized = 0;
            systemRec.Service_tag = null;
            systemRec.Asset_tag = null;
            systemRec.Host = null;
            systemRec.Domain = null;
            systemRec.Fw_version = null;
            systemRec.Bios_version = null;
            systemRec.Machine_model = null;
            // getSystemInfo reads Machine_type.Value, so a row created here must carry a value.
            systemRec.Machine_type = 0;
            dc.Torritix_OOBSystems.InsertOnSubmit(systemRec);
            return systemRec;
        }

        private Torritix_OOBSystems getSystemRecord(TorritixAMTPlugin dc, int systemID)
        {
            return dc.Torritix_OOBSystems.SingleOrDefault<Torritix_OOBSystems>(s => s.Pk_id == systemID);
        }

        private Torritix_OOBSystems getSystemRecord(TorritixAMTPlugin dc, string networkAddress)
        {
            // SingleOrDefault gives null when no row has the address and throws when more than one
            // does, so each address is expected to appear on at most one system row.
            return dc.Torritix_OOBSystems.SingleOrDefault<Torritix_OOBSystems>(s => s.Network_address == networkAddress);
        }

        private SystemInfo getSystemInfo(Torritix_OOBSystems systemRec)
        {
            // Copies the stored columns back into a SystemInfo, with Os_name mapping to OsVersion.
            // Initialized is not copied.
            SystemInfo info = new SystemInfo(new Client(systemRec.Network_address));

            info.LastUpdated = systemRec.Last_updated;
            info.ServiceTag = systemRec.Service_tag;
            info.AssetTag = systemRec.Asset_tag;
            info.HostName = systemRec.Host;
            info.DomainName = systemRec.Domain;
            info.FirmwareVersion = systemRec.Fw_version;
            info.BiosVersion = systemRec.Bios_version;
            info.MachineModel = systemRec.Machine_model;
            // Machine_type must hold a value, because .Value on an empty nullable throws
            // InvalidOperationException.
            info.MachineType = (MachineType)systemRec.Machine_type.Value;
            info.OsVersion = systemRec.Os_name;
            return info;
        }

        private Torritix_OOBSystems setSystemInfo(TorritixAMTPlugin dc, SystemInfo systemInfo)
        {
            // identify system
            Torritix_OOBSystems systemRec = dc.Torritix_OOBSystems.SingleOrDefault(s => s.Network_address == systemInfo.NetworkAddress);

            // An unknown address gets a freshly queued row. The assignments below then fill it
            // before the same submit.
            if (systemRec == null)
                systemRec = addSystemRecord(dc, systemInfo.NetworkAddress);

            if (systemRec != null)
            {
                systemRec.Last_updated = DateTime.Now;
                // Marks the row as initialized, in contrast to the 0 that addSystemRecord writes.
                systemRec.Initialized = (byte)InitializeStat.Initialized;
                systemRec.Service_tag = systemInfo.ServiceTag;
                systemRec.Asset_tag = systemInfo.AssetTag;
                // Overwrite the existing hostname only when the retrieved hostname is not empty
                if (!string.IsNullOrEmpty(systemInfo.HostName))
                    systemRec.Host = systemInfo.HostName;
                // Overwrite the existing DNS domain name only when the retrieved domain name is not empty
                if (!string.IsNullOrEmpty(systemInfo.DomainName))
                    systemRec.Domain = systemInfo.DomainName;
                // Firmware, BIOS, model, machine type and OS are overwritten even when the new
                // values are null or empty, unlike host and domain.
                systemRec.Fw_version = systemInfo.FirmwareVersion;
                systemRec.Bios_version = systemInfo.BiosVersion;
                systemRec.Machine_model = systemInfo.MachineModel;
                systemRec.Machine_type = (byte)systemInfo.MachineType;
                systemRec.Os_name = systemInfo.OsVersion;

                // This submits the whole context, so any other pending changes on dc are written
                // too. If the submit fails, the method returns null even though the row object
                // exists.
                if (!submitChanges(dc)) systemRec = null;
            }

            return systemRec;
        }

        private Torritix_OOBIntelManageabilityConfigs createIntelManageabilityConfigRecord(ConfigureIntelManageability task)
        {
            // Only the two power package values are stored, as bytes. No task key is set here.
            return new Torritix_OOBIntelManageabilityConfigs()
            {
                Desktop_power_pkg = (byte)task.DesktopPowerPackage,
                Mobile_power_pkg = (byte)task.MobilePowerPackage
            };
        }

        private Torritix_OOBIntelManageabilityConfigs getIntelManageabilityConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Null when the task has no such config, and an exception if several rows match.
            return dc.Torritix_OOBIntelManageabilityConfigs.SingleOrDefault<Torritix_OOBIntelManageabilityConfigs>(r => r.Fk_task_id == taskID);
        }

        private void removeIntelManageabilityConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Only queues the delete of the config row found for this task.
            Torritix_OOBIntelManageabilityConfigs record = getIntelManageabilityConfigRecord(dc, taskID);
            dc.Torritix_OOBIntelManageabilityConfigs.DeleteOnSubmit(record);
        }

        private void removeBiosPasswordConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            // The record comes from getBIOSConfigPasswordRecord, keyed by task ID; the delete is
            // only queued.
            Torritix_OOBBIOSConfigPasswords record = getBIOSConfigPasswordRecord(dc, taskID);
            dc.Torritix_OOBBIOSConfigPasswords.DeleteOnSubmit(record);
        }

        private Torritix_OOBBootConfigs createBootConfigRecord(ConfigureBoot task)
        {
            // Add boot configuration
            return new Torritix_OOBBootConfigs()
            {
                Persistence = (byte)task.Persistence,
                Continue_on_error = task.ContinueOnError ? (byte)1 : (byte)0,
                Reboot = task.Reboot ? (byte)1 : (byte)0
            };
        }

        private Torritix_OOBBootConfigs getBootConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            return dc.Torritix_OOBBootConfigs.SingleOrDefault<Torritix_OOBBootConfigs>(r => r.Fk_task_id == taskID);
        }

        private void removeBootConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            Torritix_OOBBootConfigs configRec = getBootConfigRecord(dc, taskID);
            IEnumerable<Torritix_OOBBootDevices> boots = getBootDeviceRecords(dc, configRec.Pk_id);
            // The config row is queued for delete before its device rows; both are only queued
            // here and go out together at the next submit. A task with no boot config record gives
            // a null configRec and the getBootDeviceRecords call above throws.
            dc.Torritix_OOBBootConfigs.DeleteOnSubmit(configRec);
            // Count() runs the deferred device query. When there are no devices, only the config
            // row is queued for delete.
            if (boots != null && boots.Count() > 0)
            {
                dc.Torritix_OOBBootDevices.DeleteAllOnSubmit(boots);
            }
        }

        private void addBootDeviceRecord(TorritixAMTPlugin dc, Torritix_OOBBootConfigs configRec, BootDevice bootDevice, int bootOrder)
        {
            // The row is queued for insert and also added to the config's association collection,
            // so its foreign key comes from the parent at submit rather than being set here.
            // Because bootOrder is cast to byte, it is expected to fit in 0 to 255.
            Torritix_OOBBootDevices r = new Torritix_OOBBootDevices();
            r.Boot_device = (byte)bootDevice;
            r.Boot_order = (byte)bootOrder;
            dc.Torritix_OOBBootDevices.InsertOnSubmit(r);
            configRec.Torritix_OOBBootDevices.Add(r);
        }

        private bool removeBootDeviceRecord(TorritixAMTPlugin dc, int configID, BootDevice bootDevice)
        {
            bool success = true;
            // Returns false when the config has no row for that device. SingleOrDefault throws if
            // the same device appears twice in one config.
            Torritix_OOBBootDevices record = dc.Torritix_OOBBootDevices.SingleOrDefault<Torritix_OOBBootDevices>(r => r.Fk_boot_config_id == configID && r.Boot_device == (byte)bootDevice);
            if (record != null)
            {
                dc.Torritix_OOBBootDevices.DeleteOnSubmit(record);
            }
            else
            {
                success = false;
            }
            return success;
        }

        private Torritix_OOBBootDevices getBootDeviceRecord(TorritixAMTPlugin dc, int configID, BootDevice bootDevice)
        {
            // Same lookup as removeBootDeviceRecord but without deleting. Returns null when the
            // device is absent.
            return dc.Torritix_OOBBootDevices.SingleOrDefault<Torritix_OOBBootDevices>(r => r.Fk_boot_config_id == configID && r.Boot_device == (byte)bootDevice);
        }

        private IEnumerable<Torritix_OOBBootDevices> getBootDeviceRecords(TorritixAMTPlugin dc, int configID)
        {
            // Deferred query for every device of one config. Boot_order is not used to order the
            // results here.
            return dc.Torritix_OOBBootDevices.Where<Torritix_OOBBootDevices>(r => r.Fk_boot_config_id == configID);
        }

        private Torritix_OOBBIOSConfigs createBIOSConfigRecord(ConfigureBIOS task)
        {
            // Add BIOS configuration
            return new Torritix_OOBBIOSConfigs()
            {
                Continue_on_error = task.ContinueOnError ? (byte)1 : (byte)0,
                Continue_on_unavailable_bios_attribute = task.ContinueOnUnavailableBiosAttribute ? (byte)1 : (byte)0,
                Reboot = task.Reboot ? (byte)1 : (byte)0
            };
        }

        private Torritix_OOBBIOSConfigs getBIOSConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Null when the task has no BIOS config, and an exception if several rows match.
            return dc.Torritix_OOBBIOSConfigs.SingleOrDefault<Torritix_OOBBIOSConfigs>(r => r.Fk_task_id == taskID);
        }

        private void removeBIOSConfigRecord(TorritixAMTPlugin dc, int taskID)
        {
            Torritix_OOBBIOSConfigs configRec = getBIOSConfigRecord(dc, taskID);
            // The task must have a BIOS config row, because configRec.Pk_id is read without a null
            // check. The attribute children are handled before the parent delete is queued.
            removeAllBIOSAttributeRecords(dc, configRec.Pk_id);
            dc.Torritix_OOBBIOSConfigs.DeleteOnSubmit(configRec);
        }

        private void addBIOSAttributeRecord(TorritixAMTPlugin dc, Torritix_OOBBIOSConfigs configRec, string biosAttributeName, string biosAttributeValue)
        {
            // Like addBootDeviceRecord, the row is linked through the parent's association
            // collection instead of an explicit key.
            Torritix_OOBBIOSAttributes r = new Torritix_OOBBIOSAttributes();
            r.Attribute_name = biosAttributeName;
            r.Attribute_value = biosAttributeValue;
            dc.Torritix_OOBBIOSAttributes.InsertOnSubmit(r);
            configRec.Torritix_OOBBIOSAttributes.Add(r);
        }

        private bool removeBIOSAttributeRecord(TorritixAMTPlugin dc, int configID, string attributeName)
        {
            bool success = true;

            // Matches the exact attribute name within one config. Returns false when no row
            // matches, and throws if the name is stored twice for the same config.
            Torritix_OOBBIOSAttributes record = dc.Torritix_OOBBIOSAttributes.SingleOrDefault<Torritix_OOBBIOSAttributes>(r => r.Fk_bios_config_id == configID && r.Attribute_name == attributeName);
            if (record != null)
            {
                dc.Torritix_OOBBIOSAttributes.DeleteOnSubmit(record);
            }
            else
            {
                success = false;
            }

            return success;
        }
    }
}

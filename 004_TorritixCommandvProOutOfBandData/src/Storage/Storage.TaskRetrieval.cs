/*
 * Reads stored task records and rebuilds them as typed Task objects. GetTasks pages through the
 * task table in blocks of 1000 ordered rows and narrows each block with the optional filter. It
 * reloads each kept row by its key through GetTask, and stops when the table runs out or the
 * maximum is reached. Each private builder takes an open data context and one task row, and looks
 * up that task type's configuration rows. When those rows exist, it creates the typed task and
 * fills the shared fields through initializeTask before the type-specific ones. TaskFactory only
 * creates an empty task of a requested type and reads no storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Utilities;
using Torritix.Command.vProOutOfBand.Data.SimulatorConfig;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        public static string KVM_VIEWER = "KVMView.exe";

        // delimiter used while setting unsupported BIOSAttributes in DB
        public static string UNSUPPORTED_ATTRIBUTE_DELIMITER = "|";

        /// <summary>
        /// Returns null when no data context can be created, and otherwise a list that may be
        /// empty. A maximum of 0 means no limit. With readOnly, object tracking is turned off and
        /// rows are ordered by primary key instead of scheduled time.
        /// </summary>
        public ICollection<Task> GetTasks(TaskFilter taskFilter, int maximum, bool readOnly)
        {
            if (this.EnableLogging)
            {
                Log.Write(LogLevelEnum.INFO, "STORG-GTL1: taskFilter: " +
                          (taskFilter == null ? "no filter " : taskFilter.ToString()) + Log.STR_DELIM +
                          "maximum: " + maximum);
            }


            ICollection<Task> tasks = new List<Task>();
            var dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }
            
            if (readOnly)
            {
                dc.ObjectTrackingEnabled = false;
            }

            ICollection<FilterType> fTypes = null;
            if (taskFilter != null)
            {
                fTypes = taskFilter.Filter.Keys;
            }
            // Paging state: each pass reads the next 1000 rows of the ordered table starting at
            // offset. The end flag stops the loop when a block is empty or when the maximum is
            // hit.
            var offset = 0;
            var limit = 1000;
            var end = false;
            do
            {
                IEnumerable<Torritix_OOBTasks> tasksQuery = dc.Torritix_OOBTasks.Select(t => t);
                tasksQuery = readOnly
                ? tasksQuery.OrderBy(t => t.Pk_id)
                : tasksQuery.OrderBy(t => t.Scheduled_time);
                // Skip and Take come before the filters below, so each pass first takes a block of
                // 1000 rows by position and then filters within it. A block with no matching rows
                // still advances the offset.
                tasksQuery = tasksQuery.Skip(offset).Take(limit);

                // This count is taken before filtering, so only an empty unfiltered block ends
                // paging.
                if (tasksQuery.Count() > 0)
                {
                    if (fTypes != null)
                    {
                        foreach (var filterType in fTypes)
                        {
                            // A filter value of the wrong type makes its cast throw. The exception
                            // is logged whether or not EnableLogging is set, and only that filter
                            // is left out for this block.
                            try
                            {
                                switch (filterType)
                                {
                                    case FilterType.TaskType:
                                        // Task type and status are compared as bytes, so the
                                        // filter value is cast to the enum and then to Byte.
                                        var type = (Byte)((TaskType)taskFilter.Filter[filterType]);
                                        tasksQuery = tasksQuery.Where(t => t.Type == type);
                                        break;
                                    case FilterType.Status:
                                        var status = (Byte)((TaskStatus)taskFilter.Filter[filterType]);
                                        tasksQuery = tasksQuery.Where(t => t.Status == status);
                                        break;
                                    case FilterType.Client:
                                        var client = (String)taskFilter.Filter[filterType];
                                        tasksQuery = tasksQuery.Where(t => t.Client_name == client);
                                        break;
                                    case FilterType.ScheduledTime:
                                        var compareTime = (DateTime)taskFilter.Filter[filterType];
                                        // Keeps tasks scheduled no later than one minute after the
                                        // filter time. With a filter time of 10:00, a task at
                                        // 10:01 gives -1 and is kept, and one at 10:02 gives -2
                                        // and is dropped.
                                        tasksQuery = tasksQuery.Where(t => (compareTime - t.Scheduled_time).TotalMinutes >= -1);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Write(LogLevelEnum.ERROR, ex, "STORG-GTL2: ");
                            }
                        }
                    }

                    foreach (var taskRecord in tasksQuery)
                    {
                        // Count is checked before each add, so with maximum 3 and five matching
                        // rows, the fourth row sets end. That stops both this loop and the paging
                        // loop.
                        if (maximum == 0 || tasks.Count() < maximum)
                        {
                            tasks.Add(GetTask(taskRecord.Pk_id));
                        }
                        else
                        {
                            end = true;
                            break;
                        }
                    }
                    offset += limit;
                }
                else
                {
                    end = true;
                }
            }
            while (!end);
            if (this.EnableLogging)
            {
                Log.Write(LogLevelEnum.INFO, "STORG-GTL3: task count: {0}", tasks.Count);
            }

            return tasks;
        }

        /// <summary>
        /// Copies the columns common to every task type onto an already created task. Status is
        /// cast straight to TaskStatus, and Run_now maps 1 to true and any other value to false.
        /// The client list is loaded by task ID; an empty list is only logged, and the task keeps
        /// no clients.
        /// </summary>
        private void initializeTask(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, Task task)
        {
            task.TaskID = taskRec.Pk_id;
            task.Status = (TaskStatus)taskRec.Status;
            task.ExecutionTime = (int)taskRec.Execution_time;
            task.Description = taskRec.Description;
            task.ClientName = taskRec.Client_name;
            task.ScheduledTime = taskRec.Scheduled_time;
            task.RunNow = (taskRec.Run_now == 1);
            task.Clients = GetClients(dc, task.TaskID);

            if (task.Clients.Count == 0)
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-INT1: Unable to find client record for task: {0}", taskRec.Pk_id);
            }
        }

        /// <summary>
        /// Returns null, after logging, when the task has no manageability configuration record.
        /// Otherwise the stored package numbers go through the task's range-checked setters, so an
        /// out-of-range number leaves the default 0.
        /// </summary>
        private Task getTaskConfigureIntelManageability(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            ConfigureIntelManageability task = null;

            Torritix_OOBIntelManageabilityConfigs configRecord = getIntelManageabilityConfigRecord(dc, taskRec.Pk_id);
            if (configRecord != null)
            {
                task = new ConfigureIntelManageability();
                initializeTask(dc, taskRec, task);
                task.DesktopPowerPackage = (int)configRecord.Desktop_power_pkg;
                task.MobilePowerPackage = (int)configRecord.Mobile_power_pkg;
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-GTM1: Unable to locate configuration record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// Needs both a boot configuration row and at least one boot device row; if either is
        /// missing, it logs which one and returns null. Enum.ToObject does not check that a stored
        /// number is a defined member, so an unknown persistence or device number passes through as
        /// an unnamed enum value.
        /// </summary>
        private Task getTaskConfigureBoot(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            ConfigureBoot task = null;

            Torritix_OOBBootConfigs configRecord = getBootConfigRecord(dc, taskRec.Pk_id);
            if (configRecord != null)
            {
                IEnumerable<Torritix_OOBBootDevices> bootDevices = getBootDeviceRecords(dc, configRecord.Pk_id);
                if (bootDevices.Count() > 0)
                {
                    task = new ConfigureBoot();
                    initializeTask(dc, taskRec, task);
                    task.Persistence = (Persistence)Enum.ToObject(typeof(Persistence), configRecord.Persistence);
                    task.ContinueOnError = (configRecord.Continue_on_error == 1);
                    task.Reboot = (configRecord.Reboot == 1);

                    BootDevice bootDev;
                    // Each device row adds its device, with its stored order position, to
                    // BootOrder in the sequence the rows are returned.
                    foreach (var dev in bootDevices)
                    {
                        bootDev = (BootDevice)Enum.ToObject(typeof(BootDevice), dev.Boot_device);
                        task.BootOrder.Add(bootDev, (int)dev.Boot_order);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-GTC1: Unable to locate boot device record(s) for task: {0}", taskRec.Pk_id);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-GTC2: Unable to locate boot configuration record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// Requires a BIOS configuration row and at least one attribute row, and otherwise logs and
        /// returns null. Each attribute row adds its name and value to SelectedBIOSAttributes.
        /// </summary>
        private Task getTaskConfigureBIOS(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            ConfigureBIOS task = null;

            Torritix_OOBBIOSConfigs configRecord = getBIOSConfigRecord(dc, taskRec.Pk_id);
            if (configRecord != null)
            {
                IEnumerable<Torritix_OOBBIOSAttributes> attribs = getBIOSAttributeRecords(dc, configRecord.Pk_id);
                if (attribs.Count() > 0)
                {
                    task = new ConfigureBIOS();
                    initializeTask(dc, taskRec, task);
                    task.ContinueOnError = (configRecord.Continue_on_error == 1);
                    task.ContinueOnUnavailableBiosAttribute = (configRecord.Continue_on_unavailable_bios_attribute == 1);
                    task.Reboot = (configRecord.Reboot == 1);

                    foreach (var attrib in attribs)
                    {
                        task.SelectedBIOSAttributes.Add(attrib.Attribute_name, attrib.Attribute_value);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.ERROR, "STORG-GTB1: Unable to locate BIOS attribute record(s) for task: {0}", taskRec.Pk_id);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-GTB2: Unable to locate BIOS configuration record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// Returns null after logging when no password configuration row exists. The password
        /// columns are copied into the Encrypted properties as stored, and each flag column maps 1
        /// to true.
        /// </summary>
        private Task getTaskConfigureBIOSPassword(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            ConfigureBIOSPassword task = null;

            Torritix_OOBBIOSConfigPasswords configRecord = getBIOSConfigPasswordRecord(dc, taskRec.Pk_id);
            if (configRecord != null)
            {
                task = new ConfigureBIOSPassword();
                initializeTask(dc, taskRec, task);
                task.AdminPasswordSet = (configRecord.Admin_password_set == 1);
                task.AdminPasswordEncrypted = configRecord.Admin_password;
                task.AdminPasswordLengthSet = (configRecord.Admin_password_length_set == 1);
                task.AdminPasswordMin = (Int32)configRecord.Admin_password_min;
                task.AdminPasswordMax = (Int32)configRecord.Admin_password_max;
                task.AdminPasswordClear = (configRecord.Admin_password_clear == 1);
                task.SystemPasswordSet = (configRecord.System_password_set == 1);
                task.SystemPasswordEncrypted = configRecord.System_password;
                task.SystemPasswordLengthSet = (configRecord.System_password_length_set == 1);
                task.SystemPasswordMin = (Int32)configRecord.System_password_min;
                task.SystemPasswordMax = (Int32)configRecord.System_password_max;
                task.SystemPasswordClear = (configRecord.System_password_clear == 1);
                task.ContinueOnError = (configRecord.Continue_on_error == 1);
                task.Reboot = (configRecord.Reboot == 1);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-GTP1: Unable to locate BIOS password configuration record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// Returns null after logging when no power command row exists. The stored command number
        /// becomes a PowerCommand without a check that it is defined.
        /// </summary>
        private Task getTaskManagePower(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            ManagePower task = null;

            Torritix_OOBPowerCommands commandRecord = getPowerCommandRecord(dc, taskRec.Pk_id);
            if (commandRecord != null)
            {
                task = new ManagePower();
                initializeTask(dc, taskRec, task);
                task.PowerCommand = (PowerCommand)Enum.ToObject(typeof(PowerCommand), commandRecord.Power_command);
            }
            else
            {
                Log.Write(LogLevelEnum.ERROR, "STORG-GTN1: Unable to locate power command record for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        /// <summary>
        /// This builder and the following ones through getTaskQueryHardwareInventory need no
        /// configuration rows beyond the shared columns, so they do not return null.
        /// </summary>
        private Task getTaskWipeHdd(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Task task = new WipeHdd();
            initializeTask(dc, taskRec, task);

            return task;
        }

        private Task getTaskRetrieveHdd(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Task task = new RetrieveHdd();
            initializeTask(dc, taskRec, task);

            return task;
        }

        private Task getTaskQueryIntelManageability(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Task task = new QueryIntelManageability();
            initializeTask(dc, taskRec, task);

            return task;
        }

        private Task getTaskQueryProvisioning(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Task task = new QueryProvisioning();
            initializeTask(dc, taskRec, task);

            return task;
        }

        private Task getTaskQueryBatteryHealth(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Task task = new QueryBatteryHealth();
            initializeTask(dc, taskRec, task);

            return task;
        }

        private Task getTaskQueryHardwareInventory(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Task task = new QueryHardwareInventory();
            initializeTask(dc, taskRec, task);

            return task;
        }

        /// <summary>
        /// Creates an empty task of the requested type, with nothing from storage filled in. A
        /// TaskType value without a case, including an out-of-range number cast to the enum, throws
        /// NotImplementedException.
        /// </summary>
        public static Task TaskFactory(TaskType taskType)
        {
            switch (taskType)
            {
                case TaskType.ConfigureIntelManageability:
                    return new ConfigureIntelManageability();
                case TaskType.ConfigureBoot:
                    return new ConfigureBoot();
                case TaskType.ConfigureBIOS:
                    return new ConfigureBIOS();
                case TaskType.ConfigureBIOSPassword:
                    return new ConfigureBIOSPassword();
                case TaskType.ManagePower:
                    return new ManagePower();
                case TaskType.WipeHDD:
                    return new WipeHdd();
                case TaskType.RetrieveHDD:
                    return new RetrieveHdd();
                case TaskType.QueryIntelManageability:
                    return new QueryIntelManageability();
                case TaskType.QueryProvisioning:
                    return new QueryProvisioning();
                case TaskType.QueryBatteryHealth:
                    return new QueryBatteryHealth();
                case TaskType.QueryHardwareInventory:
                    return new QueryHardwareInventory();
                default:
                    throw new NotImplementedException("Unknown TaskType in Storage.TaskFactory" + taskType);
            }
        }
    }
}

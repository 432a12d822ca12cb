/*
 * Saves edits to scheduled out-of-band tasks and maintains the certificate location table, using
 * LINQ to SQL data contexts from CreateDataContext. A task edit passes a status gate.
 * UpdateTaskBegin moves the task row from IDLE to IN_PROGRESS, and UpdateTask accepts only an
 * IN_PROGRESS task. UpdateTask picks one per-type update method by TaskType, which rewrites the
 * task row and its type-specific rows, and updateTaskRecord puts the status back to IDLE;
 * UpdateTaskEnd releases an IN_PROGRESS task without saving anything. Every per-type update stages
 * its changes on one shared context and commits them in a single submitChanges call, which turns
 * any exception into false. Certificate locations are read with LINQ queries and written with a
 * raw SQL insert or update, chosen by whether the ID already exists.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using System.Linq;
using System.Data.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Utils.Scheduler;
using Torritix.Command.vProOutOfBand.Utils.SecurityUtils;
using Microsoft.Win32;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using Utils.WS_Helpers;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using Torritix.Command.vProOutOfBand.Data.Exceptions;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        //==============================================================================
        // BIOS
        //==============================================================================

        private void removeAllBIOSAttributeRecords(TorritixAMTPlugin dc, int configID)
        {
            // The query is deferred: DeleteAllOnSubmit enumerates it and only marks the matching
            // rows, so nothing is removed until SubmitChanges runs on this same context. When no
            // rows match, nothing is marked.
            var biosAttributesRecords = from ar in dc.Torritix_OOBBIOSAttributes where ar.Fk_bios_config_id == configID select ar;
            dc.Torritix_OOBBIOSAttributes.DeleteAllOnSubmit(biosAttributesRecords);
        }

        private Torritix_OOBBIOSAttributes getBIOSAttributeRecord(TorritixAMTPlugin dc, int configID, String attributeName)
        {
            // SingleOrDefault gives null when the configuration has no attribute of that name and
            // throws InvalidOperationException when more than one row matches, so attribute names
            // must be unique within one configuration.
            return (from r in dc.Torritix_OOBBIOSAttributes where r.Fk_bios_config_id == configID && r.Attribute_name == attributeName select r).SingleOrDefault();
        }

        private IEnumerable<Torritix_OOBBIOSAttributes> getBIOSAttributeRecords(TorritixAMTPlugin dc, int configID)
        {
            // Returns the query without running it: rows are read only when the caller enumerates
            // the result, which needs dc to still be usable, and each new enumeration queries the
            // database again.
            return (from r in dc.Torritix_OOBBIOSAttributes where r.Fk_bios_config_id == configID select r);
        }

        private Torritix_OOBBIOSConfigPasswords createBIOSConfigPasswordRecord(ConfigureBIOSPassword task)
        {
            // Builds a new row that is not attached to the context and has no Fk_task_id set. Each
            // bool is stored as 1 or 0, and the min and max lengths must lie within 0 to 255 to
            // survive the byte casts unchanged.
            return new Torritix_OOBBIOSConfigPasswords
            {
                Admin_password_set = (byte)(task.AdminPasswordSet ? 1 : 0),
                Admin_password = task.AdminPasswordEncrypted,
                Admin_password_length_set = (byte)(task.AdminPasswordLengthSet ? 1 : 0),
                Admin_password_min = (byte)task.AdminPasswordMin,
                Admin_password_max = (byte)task.AdminPasswordMax,
                Admin_password_clear = BooleanToByte(task.AdminPasswordClear),
                System_password_set = (byte)(task.SystemPasswordSet ? 1 : 0),
                System_password = task.SystemPasswordEncrypted,
                System_password_length_set = (byte)(task.SystemPasswordLengthSet ? 1 : 0),
                System_password_min = (byte)task.SystemPasswordMin,
                System_password_max = (byte)task.SystemPasswordMax,
                System_password_clear = BooleanToByte(task.SystemPasswordClear),
                Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0),
                Reboot = (byte)(task.Reboot ? 1 : 0)
            };
        }

        private Torritix_OOBBIOSConfigPasswords getBIOSConfigPasswordRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Null when the task has no password row; InvalidOperationException when it has more
            // than one.
            return (from r in dc.Torritix_OOBBIOSConfigPasswords where r.Fk_task_id == taskID select r).SingleOrDefault();
        }

        private void removeBIOSConfigPasswordRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Expects exactly one row for the task: a missing row makes rec null, which
            // DeleteOnSubmit rejects with ArgumentNullException. The delete is only staged until
            // SubmitChanges.
            Torritix_OOBBIOSConfigPasswords rec = getBIOSConfigPasswordRecord(dc, taskID);
            dc.Torritix_OOBBIOSConfigPasswords.DeleteOnSubmit(rec);
        }

        //==============================================================================
        // POWER
        //==============================================================================

        private Torritix_OOBPowerCommands createPowerCommandRecord(ManagePower task)
        {
            // New unattached row holding just the command, with the enum value cast to byte; the
            // link to the task is not set here.
            return new Torritix_OOBPowerCommands
            {
                Power_command = (byte)task.PowerCommand
            };
        }

        private Torritix_OOBPowerCommands getPowerCommandRecord(TorritixAMTPlugin dc, int taskID)
        {
            // SingleOrDefault: null when the task has no power row, and an exception when the task
            // has two or more.
            return (from r in dc.Torritix_OOBPowerCommands where r.Fk_task_id == taskID select r).SingleOrDefault();
        }

        private void removePowerCommandRecord(TorritixAMTPlugin dc, int taskID)
        {
            // Same rule as the password delete: a row must exist for taskID, and the removal takes
            // effect only on the next SubmitChanges of dc.
            Torritix_OOBPowerCommands rec = getPowerCommandRecord(dc, taskID);
            dc.Torritix_OOBPowerCommands.DeleteOnSubmit(rec);
        }

        //==============================================================================
        // Etc
        //==============================================================================

        private Boolean submitChanges(TorritixAMTPlugin dc)
        {
            try
            {
                // Conflicts left in ChangeConflicts are resolved first by reloading database
                // values over the in-memory ones, with rows already deleted in the database also
                // resolved. On a context whose earlier submits raised no conflicts, the collection
                // is empty and this step does nothing.
                dc.ChangeConflicts.ResolveAll(RefreshMode.OverwriteCurrentValues, true);
                // Writes every insert, update and delete staged on this context in one call.
                dc.SubmitChanges();
            }
            catch (Exception e)
            {
                // A failure in either conflict resolution or the write is logged as a warning and
                // returned as false instead of thrown, so callers learn of it only through the
                // result.
                Log.Write(LogLevelEnum.WARNING, e, "STORG-SCS1: ");
                return false;
            }
            return true;
        }

        private static byte BooleanToByte(bool convertToByte)
        {
            // Uses the same 1/0 encoding that the other methods write inline with their ternary
            // casts.
            return convertToByte ? (byte)1 : (byte)0;
        }

        //==============================================================================
        // Certificate Location Table
        //==============================================================================
        public Torritix_OOBCertificateLocation GetCertificateLocation(int ID)
        {
            // Each call opens its own context. A null context and an unknown ID both return null,
            // so the result alone does not tell the two cases apart.
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-GCL1: Unable to create data context, returning null}");
                return null;
            }
            IQueryable<Torritix_OOBCertificateLocation> CertificateLocationRecs = (from p in dc.Torritix_OOBCertificateLocation
                                                                               where p.ID == ID
                                                                               select p);
            // ToList runs the query here. If several rows share the ID, the first list element is
            // returned, and no ordering is applied.
            List<Torritix_OOBCertificateLocation> CertLocRecList = CertificateLocationRecs.ToList();
            if (CertLocRecList.Count == 0)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-GCL3: cert list count is 0, returning null}");
                return null;
            }
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-GCL2: ID: {0}", ID);
            }
            Log.Write(LogLevelEnum.WARNING, "STORG-GCL4: returning" + CertLocRecList.Count().ToString() + "Certificates");
            return CertLocRecList[0];
        }
        private bool CertificateLocationTableExists()
        {
            return true;
        }
        public int getCertificateLocationTableCount()
        {
            TorritixAMTPlugin dc = CreateDataContext();
            // Raw SQL count: ExecuteQuery<int> maps the single scalar column to int.
            IEnumerable<int> result =
                dc.ExecuteQuery<int>(
                    "SELECT COUNT(*) FROM Torritix_OOBCertificateLocation");

            int count = 0;
            // The loop keeps the last value read, which for COUNT(*) is its only row; count stays
            // 0 if no row comes back.
            foreach (int rec in result)
            {
                count = rec;

            }
            return count;
        }
        public void addCertificateLocationTable()
        {
            if (!CertificateLocationTableExists())
            {
                TorritixAMTPlugin DBContext = CreateDataContext();
                DBContext.ExecuteCommand(
                    "CREATE TABLE [dbo].[Torritix_OOBCertificateLocation]("
                        + "[ID] [int] NULL,"
                        + "\t[IntermediateCA] [varchar](500) NULL,"
                        + "\t[SSLCertificatePath] [varchar](500) NULL"
                        + " ) ON [PRIMARY]");
            }
        }
        /// <summary>
        /// True when at least one row holds this ID. False means either that no such row exists or
        /// that the context could not be created.
        /// </summary>
        public bool CertificateLocationIDExists(int ID)
        {
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-CLE1: Testing Certificate ID: {0}", ID);
            }
            bool bRetval = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-CLE3: Unable to create data context, returning false}");
                return false;
            }
            IQueryable<Torritix_OOBCertificateLocation> CertificateLocationRecs = (from p in dc.Torritix_OOBCertificateLocation
                                                                               where p.ID == ID
                                                                               select p);
            // The matching rows are loaded only so that they can be counted.
            List<Torritix_OOBCertificateLocation> CertLocRecList = CertificateLocationRecs.ToList();
            if (CertLocRecList.Count == 0)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-CLE4: Cert count is 0, returning false}");
                return false;
            }
            bRetval = true;
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-CLE2: ID: {0}", ID);
            }
            return bRetval;
        }

        /// <summary>
        /// Upsert of one certificate location. The existence check runs through
        /// CertificateLocationIDExists on a separate context, and the insert or update then runs on
        /// this method's context. ExecuteCommand executes the write at once instead of staging it
        /// for SubmitChanges.
        /// </summary>
        public void SetCertificateLocation(Torritix_OOBCertificateLocation cl)
        {
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-SCL1: ID: {0}", cl.ID);
            }
            Log.Write(LogLevelEnum.WARNING, "STORG-SCL1: Trying to set cert ID: {0}", cl.ID);
            TorritixAMTPlugin dc = CreateDataContext();
            int iRowsAffected = 0;

            // The ID is converted through its string form to int to match the parameter of
            // CertificateLocationIDExists.
            if (!CertificateLocationIDExists(Convert.ToInt32(cl.ID.ToString())))
            {
                // ExecuteCommand turns {0}, {1} and {2} into SQL parameters bound in order to the
                // following arguments, so the values are not spliced into the command text.
                iRowsAffected = dc.ExecuteCommand("insert into Torritix_OOBCertificateLocation(ID,IntermediateCA,SSLCertificatePath) values({0},{1},{2}) ",
                    cl.ID, cl.IntermediateCA, cl.SSLCertificatePath);
            }
            else
            {
                // Placeholder numbers index the argument list, not their position in the text: {0}
                // in the WHERE clause is cl.ID, and {1} and {2} are the two paths. Every row with
                // that ID is updated, so iRowsAffected can exceed 1 if IDs repeat.
                iRowsAffected = dc.ExecuteCommand("update Torritix_OOBCertificateLocation set IntermediateCA={1},SSLCertificatePath={2} where ID={0} ",
                    cl.ID, cl.IntermediateCA, cl.SSLCertificatePath);
            }
            // The count comes from whichever command ran: normally 1 for the insert, or the number
            // of rows sharing the ID for the update.
            Log.Write(LogLevelEnum.WARNING, "STORG-SCL2: Database updated with {0} rows", iRowsAffected);
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.VERBOSE, "STORG-SCL2: Exiting with ID: {0}");
            }
        }

        /// <summary>
        /// First step of an edit: claims the task by moving it from IDLE to IN_PROGRESS so that
        /// UpdateTask will accept it. True means the status change was committed.
        /// </summary>
        public Boolean UpdateTaskBegin(int taskID)
        {
            Log.Write(LogLevelEnum.VERBOSE, "STORG-UTB1: taskID: " + taskID);
            Boolean result = false;
            TorritixAMTPlugin dc = CreateDataContext();
            // A null context returns false without changing anything.
            if (dc == null) return false;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, taskID);
            // Only IDLE is accepted. A task left IN_PROGRESS by an earlier begin returns false
            // here until UpdateTaskEnd or a successful UpdateTask sets it back to IDLE. The status
            // is compared as int and stored as byte.
            if (taskRec.Status == (int)Status.IDLE)
            {
                taskRec.Status = (byte)Status.IN_PROGRESS;
                result = submitChanges(dc);
            }
            Log.Write(LogLevelEnum.VERBOSE, "STORG-UTB2: result: " + result);
            return result;
        }

        /// <summary>
        /// Releases a claimed task without saving edits: only an IN_PROGRESS task is set back to
        /// IDLE, and any other status returns false.
        /// </summary>
        public Boolean UpdateTaskEnd(int taskID)
        {
            Log.Write(LogLevelEnum.VERBOSE, "STORG-UTE1: taskID: " + taskID);
            Boolean result = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null) return false;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, taskID);
            if (taskRec.Status == (int)Status.IN_PROGRESS)
            {
                taskRec.Status = (byte)Status.IDLE;
                result = submitChanges(dc);
            }
            Log.Write(LogLevelEnum.VERBOSE, "STORG-UTE2: result: " + result);
            return result;
        }

        /// <summary>
        /// Saves an edited task. The stored row must exist and be IN_PROGRESS, which means
        /// UpdateTaskBegin must have succeeded first; otherwise nothing is written and false is
        /// returned. On success the per-type update also sets the status back to IDLE through
        /// updateTaskRecord.
        /// </summary>
        public Boolean UpdateTask(Task task)
        {
            Log.Write(LogLevelEnum.VERBOSE, "STORG-UTK1: task: " + task.ToString());
            Boolean result = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null) return false;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if ((taskRec != null) && (taskRec.Status == (byte)Status.IN_PROGRESS))
            {
                // Computed before the switch, while taskRec still holds the stored time, because
                // updateTaskRecord writes task.ScheduledTime into the task row. For example, a
                // stored time of 10:00 edited to 11:00 gives true, while an unchanged 10:00 with
                // RunNow false gives false and skips ScheduleTask.
                Boolean fRescheduleTask = ((taskRec.Scheduled_time != task.ScheduledTime) || (task.RunNow));

                // Each case casts to its concrete task class, so TaskType must match the object's
                // runtime type or the cast throws InvalidCastException. A type with no case is
                // logged and leaves result false.
                switch (task.TaskType)
                {
                    case TaskType.ConfigureIntelManageability:
                        result = updateConfigureIntelManageability(dc, (ConfigureIntelManageability)task);
                        break;
                    case TaskType.ConfigureBoot:
                        result = updateConfigureBoot(dc, (ConfigureBoot)task);
                        break;
                    case TaskType.ConfigureBIOS:
                        result = updateConfigureBIOS(dc, (ConfigureBIOS)task);
                        break;
                    case TaskType.ConfigureBIOSPassword:
                        result = updateConfigureBIOSPassword(dc, (ConfigureBIOSPassword)task);
                        break;
                    case TaskType.ManagePower:
                        result = updateManagePower(dc, (ManagePower)task);
                        break;
                    case TaskType.WipeHDD:
                        result = updateWipeHdd(dc, (WipeHdd)task);
                        break;
                    case TaskType.QueryIntelManageability:
                        result = updateQueryIntelManageability(dc, (QueryIntelManageability)task);
                        break;
                    case TaskType.QueryProvisioning:
                        result = updateQueryProvisioning(dc, (QueryProvisioning)task);
                        break;
                    case TaskType.QueryBatteryHealth:
                        result = updateQueryBatteryHealth(dc, (QueryBatteryHealth)task);
                        break;
                    case TaskType.QueryHardwareInventory:
                        result = updateQueryHardwareInventory(dc, (QueryHardwareInventory)task);
                        break;
                    default:
                        Log.Write(LogLevelEnum.WARNING, "STORG-UTK2", "Unsupported task type: " + task.TaskType);
                        break;
                }
                if (fRescheduleTask)
                {
                    // The scheduler receives the edited timing, RunNow, the client count and the
                    // description of the task.
                    Scheduler.ScheduleTask(task.TaskID, task.RunNow, task.ScheduledTime, task.Clients.Count, task.Description);
                }
            }
            Log.Write(LogLevelEnum.VERBOSE, "STORG-UTK3: result: " + result);
            return result;
        }

        /// <summary>
        /// Pattern shared by the type-specific updates: find the task row and the config row in dc,
        /// change them only when both exist, then commit once. A missing row is logged, nothing in
        /// dc changes, the submit is skipped, and false is returned.
        /// </summary>
        private Boolean updateConfigureIntelManageability(TorritixAMTPlugin dc, ConfigureIntelManageability task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                Torritix_OOBIntelManageabilityConfigs configRec = getIntelManageabilityConfigRecord(dc, task.TaskID);
                if (configRec != null)
                {
                    // The task row is rewritten only after the config row has been found, so a
                    // missing config leaves the task row untouched.
                    updateTaskRecord(dc, taskRec, task);
                    configRec.Desktop_power_pkg = (byte)task.DesktopPowerPackage;
                    configRec.Mobile_power_pkg = (byte)task.MobilePowerPackage;
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "STORG-UCM1: Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UCM2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            // submitChanges runs only when both rows were found; its false result means the commit
            // failed.
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateConfigureBoot(TorritixAMTPlugin dc, ConfigureBoot task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // The boot config row is looked up by the same task ID as the task row.
                Torritix_OOBBootConfigs configRec = getBootConfigRecord(dc, task.TaskID);
                if (configRec != null)
                {
                    updateTaskRecord(dc, taskRec, task);
                    configRec.Persistence = (byte)task.Persistence;
                    configRec.Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0);
                    configRec.Reboot = (byte)(task.Reboot ? 1 : 0);
                    // The boot order rows are changed through updateBootDeviceRecords on the same
                    // context, so they go out in the same submit as the config and task rows.
                    updateBootDeviceRecords(dc, configRec, task.BootOrder);
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "STORG-UCO1: Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UCO2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateConfigureBIOS(TorritixAMTPlugin dc, ConfigureBIOS task)
        {
	        bool bResult = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                Torritix_OOBBIOSConfigs configRec = getBIOSConfigRecord(dc, task.TaskID);
                if (configRec != null)
                {
                    updateTaskRecord(dc, taskRec, task);
                    configRec.Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0);
                    // Each flag is stored as 1 or 0, overwriting the previous value.
                    configRec.Continue_on_unavailable_bios_attribute = (byte)(task.ContinueOnUnavailableBiosAttribute ? 1 : 0);
                    configRec.Reboot = (byte)(task.Reboot ? 1 : 0);
                    // The selected attributes are written through updateBIOSAttributeRecords on
                    // this context and are committed together with the flags above.
                    updateBIOSAttributeRecords(dc, configRec, task.SelectedBIOSAttributes);
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "STORG-UCB1 Unable to locate configuration record for task: {0}", task.TaskID);
                    bResult = false;
                }
            }
            else
            {
	            Log.Write(LogLevelEnum.WARNING, "STORG-UCB2 Unable to locate task record: {0}", task.TaskID);
                bResult = false;
            }
            // The BIOS config and its attribute changes are committed only when both the task and
            // config rows exist.
            if (bResult) bResult = submitChanges(dc);
            return bResult;
        }

        private Boolean updateConfigureBIOSPassword(TorritixAMTPlugin dc, ConfigureBIOSPassword task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                Torritix_OOBBIOSConfigPasswords configRec = getBIOSConfigPasswordRecord(dc, task.TaskID);
                if (configRec != null)
                {
                    updateTaskRecord(dc, taskRec, task);
                    // The two *_password_clear fields are set here as on create, so an edit
                    // replaces their stored values.
                    configRec.Admin_password_clear = BooleanToByte(task.AdminPasswordClear);
                    configRec.System_password_clear = BooleanToByte(task.SystemPasswordClear);
                    configRec.Admin_password_set = (byte)(task.AdminPasswordSet ? 1 : 0);
                    // Password fields take the task's encrypted values as they are. The min and
                    // max lengths go through the same byte casts as in
                    // createBIOSConfigPasswordRecord, so they must fit 0 to 255.
                    configRec.Admin_password = task.AdminPasswordEncrypted;
                    configRec.Admin_password_length_set = (byte)(task.AdminPasswordLengthSet ? 1 : 0);
                    configRec.Admin_password_min = (byte)task.AdminPasswordMin;
                    configRec.Admin_password_max = (byte)task.AdminPasswordMax;
                    configRec.System_password_set = (byte)(task.SystemPasswordSet ? 1 : 0);
                    configRec.System_password = task.SystemPasswordEncrypted;
                    configRec.System_password_length_set = (byte)(task.SystemPasswordLengthSet ? 1 : 0);
                    configRec.System_password_min = (byte)task.SystemPasswordMin;
                    configRec.System_password_max = (byte)task.SystemPasswordMax;
                    configRec.Continue_on_error = (byte)(task.ContinueOnError ? 1 : 0);
                    configRec.Reboot = (byte)(task.Reboot ? 1 : 0);
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "STORG-UCP1: Unable to locate configuration record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UCP2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateManagePower(TorritixAMTPlugin dc, ManagePower task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // The power command row plays the part of the config row for this task type, and
                // the task row is changed only when it exists.
                Torritix_OOBPowerCommands powerCmdRec = getPowerCommandRecord(dc, task.TaskID);
                if (powerCmdRec != null)
                {
                    updateTaskRecord(dc, taskRec, task);
                    // Only the command value changes on this row; the schedule and clients are in
                    // the task row.
                    powerCmdRec.Power_command = (byte)task.PowerCommand;
                }
                else
                {
                    Log.Write(LogLevelEnum.WARNING, "STORG-UMP1: Unable to locate power command record for task: {0}", task.TaskID);
                    result = false;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UMP2: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateWipeHdd(TorritixAMTPlugin dc, WipeHdd task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // A hard disk wipe task has no extra row here, so only the task row and its
                // clients are rewritten before the single submit.
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UWH1: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateQueryIntelManageability(TorritixAMTPlugin dc, QueryIntelManageability task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // The manageability query task keeps only the task row fields and clients, so no
                // config lookup comes first.
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UQI1: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateQueryProvisioning(TorritixAMTPlugin dc, QueryProvisioning task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // As with the other query tasks, a missing task row is the only failure case
                // before the submit.
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UQP1: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateQueryBatteryHealth(TorritixAMTPlugin dc, QueryBatteryHealth task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // The battery health query is stored entirely in the task row and its client
                // records.
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UQB1: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        private Boolean updateQueryHardwareInventory(TorritixAMTPlugin dc, QueryHardwareInventory task)
        {
            Boolean result = true;
            Torritix_OOBTasks taskRec = getTaskRecord(dc, task.TaskID);
            if (taskRec != null)
            {
                // The hardware inventory query likewise changes only the task row and clients,
                // committed once below.
                updateTaskRecord(dc, taskRec, task);
            }
            else
            {
                Log.Write(LogLevelEnum.WARNING, "STORG-UHI1: Unable to locate task record: {0}", task.TaskID);
                result = false;
            }
            if (result) result = submitChanges(dc);
            return result;
        }

        /// <summary>
        /// Copies the editable task fields onto the tracked row; they reach the database only
        /// through the caller's submitChanges. Setting Status to IDLE ends the IN_PROGRESS state
        /// that UpdateTaskBegin set.
        /// </summary>
        private void updateTaskRecord(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, Task task)
        {
            taskRec.Status = (int)Status.IDLE;
            taskRec.Description = task.Description;
            // ScheduledTime must have a value: .Value on an empty nullable throws
            // InvalidOperationException, and UpdateTask does not catch it.
            taskRec.Scheduled_time = task.ScheduledTime.Value;
            taskRec.Run_now = (byte)(task.RunNow ? 1 : 0);
            taskRec.Client_name = task.ClientName;
            // The task's client list is passed to updateClientRecords with the same context and
            // task ID.
            updateClientRecords(dc, task.TaskID, task.Clients);
        }
    }
}

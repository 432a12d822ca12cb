/*
 * Reads and writes task results, task status, stored connection credentials and device report data
 * through a data context from CreateDataContext. Each public method creates its own context, finds
 * rows with the lookup helpers (getSystemRecord, getClientRecord, getTaskRecord), changes the
 * tracked entities and persists them with submitChanges. When no context can be created, methods
 * return null, false or TaskStatus.Unknown. Task results are keyed by task ID plus a system's
 * network address, resolved to a system row and then to its client row. Reports are dispatched by
 * report type to private per-type getters and setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Connections.Enum;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Data.Utils.Database;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// The Storage class mediates access to the underlying storage mechanism.
    /// </summary>

    public partial class Storage : IStorage
    {
        /// <summary>
        /// Returns the task results that are associated with the task ID
        /// </summary>
        /// <param name="taskID">system ID of the task</param>
        /// <returns>list of results associated with the task</returns>
        public ICollection<TaskResults> GetTaskResults(int taskID)
        {
            Log.Write(LogLevelEnum.Data, "STORG-GTS1: taskID: " + taskID);
            TorritixAMTPlugin dc = CreateDataContext();
            // A missing context yields null rather than an empty list, so callers can tell a
            // storage failure apart from a task with no results.
            if (dc == null)
            {
                return null;
            }

            var clients = dc.Torritix_OOBClients;
            var systems = dc.Torritix_OOBSystems;
            // Client rows are joined to system rows on the system foreign key, filtered to this
            // task, and projected with the system's network address. For example, task 7 with
            // client rows for systems A and B gives two TaskResults carrying A's and B's
            // addresses. Enum.ToObject turns the stored code into TaskResultCode without throwing,
            // even for numbers the enum does not define. ToList runs the query here, so the count
            // logged next is the real row count.
            ICollection<TaskResults> ret = clients.Join(systems, client => client.Fk_system_id, systemrec => systemrec.Pk_id, (client, systemrec) => new { client = client, systemrec = systemrec }).Where(joined => joined.client.Fk_task_id == taskID).Select(joined => new TaskResults(joined.systemrec.Network_address, (TaskResultCode)Enum.ToObject(typeof(TaskResultCode), joined.client.Result_code), joined.client.Result_description, joined.client.Result_unavailable_attributes)).ToList();
            Log.Write(LogLevelEnum.Data, "STORG-GTS2: taskResults count: " + ret.Count);
            return ret;
        }

        /// <summary>
        /// Returns the task results that are associated with the task ID and network address
        /// </summary>
        /// <param name="taskID">system ID of the task</param>
        /// <param name="networkAddress">the network address of the target system</param>
        /// <returns>task results</returns>
        public TaskResults GetTaskResults(int taskID, string networkAddress)
        {
            // Stays null when either the system or the client record is missing; both cases are
            // only logged at trace level, so callers see null either way.
            TaskResults results = null;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }

            // The system is looked up first because client rows reference systems by Pk_id, not by
            // address.
            var systemRecord = getSystemRecord(dc, networkAddress);
            if (systemRecord != null)
            {
                var clientRecord = getClientRecord(dc, taskID, systemRecord.Pk_id);
                if (clientRecord != null)
                {
                    // The result carries the caller's networkAddress argument rather than the
                    // address stored on the system row.
                    results = new TaskResults(
                        networkAddress,
                        (TaskResultCode) Enum.ToObject(typeof(TaskResultCode), clientRecord.Result_code),
                        clientRecord.Result_description,
                        clientRecord.Result_unavailable_attributes);
                }
                else
                {
                    Log.Write(LogLevelEnum.Trace, "STORG-GTS1: Unable to locate client record for task ID: {0}, " +
                                                  "system ID: {1}", taskID, systemRecord.Pk_id);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Trace, "STORG-GTS2: Unable to located system record with network address: " +
                                              networkAddress);
            }

            return results;
        }

        /// <summary>
        /// Saves the given results for the given task
        /// </summary>
        /// <param name="taskID">the ID of the task</param>
        /// <param name="taskResults">the results to save</param>
        /// <returns>true if successful, false otherwise</returns>
        public bool SetTaskResults(int taskID, TaskResults taskResults)
        {
            // taskResults is concatenated into the log message through its ToString.
            Log.Write(LogLevelEnum.Data, "STORG-STR1: taskID: " + taskID + Log.STR_DELIM + "taskResults: " +
                                         taskResults);

            bool ret = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            // The target system is identified by the address inside the result object, so that
            // address must match a stored system row.
            var systemRecord = getSystemRecord(dc, taskResults.NetworkAddress);
            if (systemRecord != null)
            {
                var clientRecord = getClientRecord(dc, taskID, systemRecord.Pk_id);
                // Only an existing client row for this task and system is updated; no row is
                // inserted, and the method returns false if none exists.
                if (clientRecord != null)
                {
                    // The result code is stored in a byte-sized column, so its underlying value
                    // must fit in 0 to 255.
                    clientRecord.Result_code = (byte) taskResults.ResultCode;
                    clientRecord.Result_description = taskResults.ResultDescription;
                    // The unavailable-attributes text is cut to at most 256 characters; for
                    // example, a 300-character string keeps its first 256, and a 10-character
                    // string is kept whole.
                    clientRecord.Result_unavailable_attributes = taskResults.ResultUnavailableAttributes.Substring(0,Math.Min(taskResults.ResultUnavailableAttributes.Length,256));
                
                    // The return value reflects whether the database submit succeeded, not just
                    // whether the record was found.
                    ret = submitChanges(dc);
                }
            }

            Log.Write(LogLevelEnum.Data, "STORG-STR2: result: " + ret);
            return ret;
        }

        /// <summary>
        /// Cancels this task.
        /// </summary>
        /// <param name="taskID">system ID of the task</param>
        /// <returns>true if successful, false otherwise</returns>
        public bool CancelTask(int taskID)
        {
            bool success = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            var task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                // Only tasks that are Runnable, Running or Pending can be canceled. Any other
                // status leaves success false, so canceling the same task twice returns false the
                // second time because its status is then Canceled.
                if (task.Status == (byte) TaskStatusCode.Runnable ||
                    task.Status == (byte) TaskStatusCode.Running ||
                    task.Status == (byte) TaskStatusCode.Pending)
                {
                    task.Status = (byte) TaskStatusCode.Canceled;
                    Log.Write(LogLevelEnum.Trace, "STORG-CCT1: Changing task status to canceled");
                    // The status change is persisted immediately; success is false if the submit
                    // fails.
                    success = submitChanges(dc);
                }
            }

            Log.Write(LogLevelEnum.Trace, "STORG-CCT2: database change result: {0}", success);
            Log.Write(LogLevelEnum.Data, "STORG-CCT2: Exiting with result: {0}", success);
            return success;
        }

        /// <summary>
        /// Return the current setting for how connecting to HW devices (for now,
        /// just MEBx) should be done for this server.
        /// </summary>
        /// <returns>object containing credentials, etc.</returns>
        public Connection GetConnection()
        {
            // Null is returned only when no context can be created; otherwise a Connection object
            // is always returned, even when no stored credentials exist.
            Connection connection = null;
            TorritixAMTPlugin dc = CreateDataContext();

            if (dc != null)
            {
                Log.Write(LogLevelEnum.Trace, "STORG-GCN1: dc is not null");
                connection = new Connection();
                // SingleOrDefault expects at most one connection row: it gives null when the table
                // is empty and throws InvalidOperationException if there is more than one.
                var conn = dc.Torritix_OOBConnections.SingleOrDefault();
                if (conn != null)
                {
                    connection.Username = conn.Username;
                    // The stored passwords are already in encrypted form, so they go to the
                    // encrypted properties rather than the plaintext ones.
                    connection.PasswordEncrypted = conn.Password;
                    connection.WinUsername = conn.Win_username;
                    connection.WinPasswordEncrypted = conn.Win_password;
                    // Kerberos and TLS flags always come from ProgramConfigData, not from the
                    // database row, in both this branch and the fallback.
                    connection.Kerberos = ProgramConfigData.Kerberos;
                    connection.Tls = ProgramConfigData.TLS;
                }
                else
                {
                    // With no stored row, values are filled in from program settings instead.
                    GetConnectionInfoFromProgramSettings(connection);
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Data, "STORG-GCN2: DC is null!");
            }

            return connection;
        }

        /// <summary>
        /// Set the credentials for configuring all devices
        /// </summary>
        /// <param name="username">user name</param>
        /// <param name="password">password</param>
        /// <returns>true if credentials are saved successfully, false otherwise</returns>
        public bool SetCredentials(string username, string password, string winUsername, string winPassword)
        {
            bool success = false;
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc != null)
            {
                // Keeps the table at a single row: the existing row is updated, or a new one is
                // queued for insert when the table is empty.
                var conn = dc.Torritix_OOBConnections.SingleOrDefault();
                if (conn == null)
                {
                    conn = new Torritix_OOBConnections();
                    Log.Write(LogLevelEnum.Data, "STORG-STS1: Inserting on submit being added");
                    dc.Torritix_OOBConnections.InsertOnSubmit(conn);
                }

                // A temporary Connection is used only to convert plaintext into encrypted form.
                // The values read back from PasswordEncrypted and WinPasswordEncrypted are stored;
                // the plaintext password arguments are not written to the row.
                var connection = new Connection();
                connection.Password = password;
                connection.WinPassword = winPassword;
                conn.Username = username;
                conn.Password = connection.PasswordEncrypted;
                conn.Win_username = winUsername;
                conn.Win_password = connection.WinPasswordEncrypted;
                // The insert, if one was queued, and the field updates are committed together in
                // this one submit.
                success = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.Trace, "STORG-STS2: Returning result: {0}", success.ToString());
            return success;
        }

        /// <summary>
        /// Each credential is copied into the connection only when its value is non-empty, so empty
        /// values leave whatever the connection already holds. The Kerberos and TLS flags are
        /// always set from ProgramConfigData.
        /// </summary>
        private void GetConnectionInfoFromProgramSettings(Connection connection)
        {
            string username = string.Empty;
            string password = string.Empty;

            string winUsername = string.Empty;
            string winPassword = string.Empty;


            if (String.IsNullOrEmpty(username) == false)
            {
                connection.Username = username;
            }

            if (String.IsNullOrEmpty(password) == false)
            {
                connection.Password = password;
            }

            if (String.IsNullOrEmpty(winUsername) == false)
            {
                connection.WinUsername = winUsername;
            }

            if (String.IsNullOrEmpty(winPassword) == false)
            {
                connection.WinPassword = winPassword;
            }

            connection.Kerberos = ProgramConfigData.Kerberos;
            connection.Tls = ProgramConfigData.TLS;
        }

        /// <summary>
        /// Returns the task status of the task with the given ID.
        /// </summary>
        /// <param name="taskID">ID of the task</param>
        /// <returns>the status</returns>
        public TaskStatus GetTaskStatus(int taskID)
        {
            Log.Write(LogLevelEnum.Data, "STORG-GTT1: taskID: " + taskID);
            // Unknown is returned both when no context can be created and when no task has this
            // ID.
            TaskStatus status = TaskStatus.Unknown;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Data, "STORG-GTT3: Unable to get dc");
                return TaskStatus.Unknown;
            }

            var task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                // The stored status byte is converted straight to TaskStatus; Enum.ToObject does
                // not reject values the enum does not define.
                status = (TaskStatus) Enum.ToObject(typeof(TaskStatus), task.Status);
            }
            Log.Write(LogLevelEnum.Data, "STORG-GTT2: status: " + status);
            return status;
        }

        /// <summary>
        /// Saves the given task status of the task with the given ID.
        /// </summary>
        /// <param name="taskID">ID of the task</param>
        /// <param name="status">the status</param>
        /// <returns>true if successful, false otherwise</returns>

        public bool SetTaskStatus(int taskID, TaskStatus status)
        {
            Log.Write(LogLevelEnum.Data, "STORG-STT1: taskID: " + taskID + Log.STR_DELIM + 
                                         "status: " + status);

            bool ret = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            var task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                // Any status is written as given, cast to a byte, with no check of the current
                // status, unlike CancelTask's allowed-status rule.
                task.Status = (byte)status;
                ret = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.Data, "STORG-STT2: result: " + ret);
            return ret;
        }

        /// <summary>
        /// Returns the IDs of tasks whose forced deletion failed, so an empty list means every task
        /// was removed.
        /// </summary>
        public List<int> DeleteAllTasks()
        {
            List<int> failedDeleteIDs = new List<int>();
            
            // This context is used only to enumerate task IDs. Each ForceDeleteTask call opens its
            // own context and submits separately, so tasks deleted earlier stay deleted even if a
            // later one fails.
            using (TorritixAMTPlugin dc = CreateDataContext())
            {
                foreach (var task in dc.Torritix_OOBTasks)
                {
                    if (!ForceDeleteTask(task.Pk_id))
                    {
                        failedDeleteIDs.Add(task.Pk_id);
                    }
                }
            }

            return failedDeleteIDs;
        }

        /// <summary>
        /// Deletes the task whatever its status, unlike DeleteTask. It returns false when the task
        /// ID is not found.
        /// </summary>
        public bool ForceDeleteTask(int taskID)
        {
            bool ret = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Data, "STORG-DTK1: DC is null returning false");
                return false;
            }

            var task = getTaskRecord(dc, taskID);
            if (task != null)
            {
                // Client records are removed and the task is marked for deletion first; the
                // per-type configuration cleanup below joins them in the same single submit.
                removeClientRecords(dc, task);
                dc.Torritix_OOBTasks.DeleteOnSubmit(task);

                // Only configuration and power-command task types have an extra record to remove.
                // Query, wipe and retrieve types have none, and unknown types are logged but the
                // task itself is still deleted.
                switch ((TaskType) task.Type)
                {
                    case TaskType.ConfigureIntelManageability:
                        removeIntelManageabilityConfigRecord(dc, taskID);
                        break;
                    case TaskType.ConfigureBoot:
                        removeBootConfigRecord(dc, taskID);
                        break;
                    case TaskType.ConfigureBIOSPassword:
                        removeBiosPasswordConfigRecord(dc, taskID);
                        break;
                    case TaskType.ConfigureBIOS:
                        removeBIOSConfigRecord(dc, taskID);
                        break;
                    case TaskType.ManagePower:
                        removePowerCommandRecord(dc, taskID);
                        break;
                    case TaskType.WipeHDD:
                        break;
                    case TaskType.QueryIntelManageability:
                        break;
                    case TaskType.QueryProvisioning:
                        break;
                    case TaskType.QueryBatteryHealth:
                        break;
                    case TaskType.QueryHardwareInventory:
                        break;
                    case TaskType.RetrieveHDD:
                        break;
                    default:
                        Log.Write(LogLevelEnum.Trace,
                            "STORG-DTK2: Unsupported force delete task type: " + (TaskType) task.Type);
                        break;
                }

                // All removals queued above succeed or fail together in this submit.
                ret = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.Data, "STORG-DTK3: result: {0}", ret);
            return ret;
        }

        #region delete task

        public bool DeleteTask(int taskID)
        {
            bool ret = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Data, "STORG-DTK1: DC is null returning false");
                return false;
            }

            var task = getTaskRecord(dc, taskID);
            // Only tasks whose status byte is numerically at or above Task.PostrunMin are deleted.
            // A task with a lower status, or a missing task, is left untouched and false is
            // returned.
            if (task != null && task.Status >= (byte) Task.PostrunMin)
            {
                // From here the steps match ForceDeleteTask: client rows, the task row and any
                // type-specific record are removed in one submit.
                removeClientRecords(dc, task);
                dc.Torritix_OOBTasks.DeleteOnSubmit(task);

                switch ((TaskType)task.Type)
                {
                    case TaskType.ConfigureIntelManageability:
                        removeIntelManageabilityConfigRecord(dc, taskID);
                        break;
                    case TaskType.ConfigureBoot:
                        removeBootConfigRecord(dc, taskID);
                        break;
                    case TaskType.ConfigureBIOSPassword:
                        removeBiosPasswordConfigRecord(dc, taskID);
                        break;
                    case TaskType.ConfigureBIOS:
                        removeBIOSConfigRecord(dc, taskID);
                        break;
                    case TaskType.ManagePower:
                        removePowerCommandRecord(dc, taskID);
                        break;
                    case TaskType.WipeHDD:
                        break;
                    case TaskType.QueryIntelManageability:
                        break;
                    case TaskType.QueryProvisioning:
                        break;
                    case TaskType.QueryBatteryHealth:
                        break;
                    case TaskType.QueryHardwareInventory:
                        break;
                    case TaskType.RetrieveHDD:
                        break;
                    default:
                        Log.Write(LogLevelEnum.Trace,"STORG-DTK2: Unsupported delete task type: " + (TaskType) task.Type);
                        break;
                }

                ret = submitChanges(dc);
            }

            Log.Write(LogLevelEnum.Data, "STORG-DTK3: result: {0}", ret);
            return ret;
        }

        #endregion

        #region report getters & setters

        public ICollection<Report> GetReportContent(Report.ReportType reportType,
            ICollection<string> networkAddresses)
        {
            // networkAddresses must not be null, because its Count is read for this log line
            // before anything else runs.
            Log.Write(LogLevelEnum.Data, "STORG-GRC1: reportType: " + reportType + Log.STR_DELIM +
                                         "network address count: " + networkAddresses.Count);

            // An unrecognized report type leaves this null, which differs from the empty list a
            // known type returns when no address matches.
            ICollection<Report> ret = null;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }

            switch (reportType)
            {
                case Report.ReportType.IntelManageability:
                    ret = getContentIntelManageability(dc, networkAddresses);
                    break;
                case Report.ReportType.Provisioning:
                    ret = getContentProvisioning(dc, networkAddresses);
                    break;
                case Report.ReportType.BatteryHealth:
                    ret = getContentBatteryHealth(dc, networkAddresses);
                    break;
                case Report.ReportType.HardwareInventory:
                    ret = getContentHardwareInventory(dc, networkAddresses);
                    break;
                default:
                    break;
            }

            if (ret != null)
            {
                Log.Write(LogLevelEnum.Data, "STORG-GRC2: report count: {0}", ret.Count);
            }

            return ret;
        }

        public bool SetReportContent(Report report)
        {
            bool ret = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Data, "STORG-SRC1: dc not created, returning false");
                return false;
            }

            Log.Write(LogLevelEnum.Data, "STORG-SRC1: dc created");
            
            // Each branch casts the report to the concrete class for its reportType. A report
            // whose reportType disagrees with its runtime class throws InvalidCastException.
            switch (report.reportType)
            {
                case Report.ReportType.IntelManageability:
                    ret = setContentIntelManageability(dc,
                        (Reports.IntelManageability.IntelManageability) report);
                    break;
                case Report.ReportType.Provisioning:
                    ret = setContentProvisioning(dc, (Reports.Provisioning.Provisioning) report);
                    break;
                case Report.ReportType.BatteryHealth:
                    ret = setContentBatteryHealth(dc, (Reports.BatteryHealth.BatteryHealth) report);
                    break;
                case Report.ReportType.HardwareInventory:
                    ret = setContentHardwareInventory(dc, (Reports.HardwareInventory.HardwareInventory) report);
                    break;
                default:
                    break;
            }

            Log.Write(LogLevelEnum.Data, "STORG-SRC2: result: " + ret);
            return ret;
        }

        #endregion

        #region private getters and setters

        /// <summary>
        /// Addresses are silently skipped when they have no system row, the system is not
        /// initialized, or it has no manageability report row. The result can therefore be shorter
        /// than the input; for example, three addresses with one unknown give at most two reports.
        /// </summary>
        private ICollection<Report> getContentIntelManageability(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            ICollection<Report> ret = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                var system = getSystemRecord(dc, networkAddress);
                if (system != null)
                {
                    // Only systems marked Initialized produce a report entry.
                    if (system.Initialized == (byte) InitializeStat.Initialized)
                    {
                        var report = getIntelManageabilityReportRecord(dc, system.Pk_id);
                        if (report != null)
                        {
                            var ima = new Reports.IntelManageability.IntelManageability(networkAddress);
                            ima.SystemInfo = getSystemInfo(system);
                            ima.IntelManageabilityInfo = new Reports.IntelManageability.IntelManageabilityInfo();
                            ima.IntelManageabilityInfo.LastUpdated = report.Last_updated;
                            ima.IntelManageabilityInfo.ManagementType =
                                (ManagementType) Enum.ToObject(typeof(ManagementType), report.Management_type);
                            ima.IntelManageabilityInfo.UserConsent =
                                (UserConsent) Enum.ToObject(typeof(UserConsent), report.User_consent);
                            ima.IntelManageabilityInfo.UserConsentTimeout = report.User_consent_timeout;
                            // Stored flag bytes map to true for any non-zero value, so 1 and 255
                            // both read as enabled.
                            ima.IntelManageabilityInfo.KVMEnabled = report.Kvm_enabled != 0;
                            ima.IntelManageabilityInfo.SolEnabled = report.Sol_enabled != 0;
                            ima.IntelManageabilityInfo.IderEnabled = report.Ider_enabled != 0;
                            // Power_package is stored as an index into the mobile or desktop list
                            // chosen by the system's machine type. If the lookup throws, for
                            // example for an index past the end of the list, the error is logged
                            // and the package name becomes an empty string instead of failing the
                            // whole report.
                            try
                            {
                                if (system.Machine_type == (byte) MachineType.Notebook)
                                {
                                    ima.IntelManageabilityInfo.PowerPackage =
                                        ConfigureIntelManageability.MobilePowerPackages[report.Power_package];
                                }
                                else
                                {
                                    ima.IntelManageabilityInfo.PowerPackage =
                                        ConfigureIntelManageability.DesktopPowerPackages[report.Power_package];
                                }
                            }
                            catch (Exception e)
                            {
                                Log.Write(LogLevelEnum.Trace, e, "");
                                Log.Write(LogLevelEnum.Trace, "STORG-GCJ1: Bad value for power_package: {0}",
                                    report.Power_package);
                                ima.IntelManageabilityInfo.PowerPackage = "";
                            }

                            ret.Add(ima);
                        }
                    }
                }
            }

            return ret;
        }

        private bool setContentIntelManageability(TorritixAMTPlugin dc, Reports.IntelManageability.IntelManageability report)
        {
            bool ret = false;

            // Both the system info and the manageability info must be present; otherwise nothing
            // is written and false is returned.
            if (report.SystemInfo != null && report.IntelManageabilityInfo != null)
            {
                // setSystemInfo supplies the system row that the report row hangs off; a null
                // result stops the save.
                var system = setSystemInfo(dc, report.SystemInfo);
                if (system != null)
                {
                    var imr = getIntelManageabilityReportRecord(dc, system.Pk_id);
                    // When the system has no report row yet, a new one is queued for insert. It is
                    // also added to the system's report collection, which ties the new row to that
                    // system.
                    if (imr == null)
                    {
                        imr = new Torritix_OOBIntelManageabilityReports();
                        dc.Torritix_OOBIntelManageabilityReports.InsertOnSubmit(imr);
                        system.Torritix_OOBIntelManageabilityReports.Add(imr);
                    }

                    if (imr != null)
                    {
                        // The timestamp is the server's local time at the moment of saving.
                        imr.Last_updated = DateTime.Now;
                        imr.Management_type = (byte) report.IntelManageabilityInfo.ManagementType;
                        imr.User_consent = (byte) report.IntelManageabilityInfo.UserConsent;
                        // The consent timeout is narrowed to Int16 for its column, so it must fit
                        // in that range.
                        imr.User_consent_timeout = (Int16) report.IntelManageabilityInfo.UserConsentTimeout;
                        imr.Kvm_enabled = (byte) (report.IntelManageabilityInfo.KVMEnabled ? 1 : 0);
                        imr.Sol_enabled = (byte) (report.IntelManageabilityInfo.SolEnabled ? 1 : 0);
                        imr.Ider_enabled = (byte) (report.IntelManageabilityInfo.IderEnabled ? 1 : 0);
                        // Index 0 is the default when the package name is not found in the list,
                        // so an unknown name reads back later as the list's first entry.
                        imr.Power_package = (byte) 0;
                        // The list is chosen from the report's machine type, mirroring how the
                        // getter chooses by the stored Machine_type. The two must agree for the
                        // stored index to map back to the same name.
                        IList<String> powerPackageList =
                            (report.SystemInfo.MachineType == MachineType.Notebook
                                ? ConfigureIntelManageability.MobilePowerPackages
                                : ConfigureIntelManageability.DesktopPowerPackages);

                        // The name is stored as its index in the list. For example, if the list
                        // were "A", "B", then "B" is stored as 1. The loop does not stop at a
                        // match, so if a name appears more than once, the last matching index is
                        // kept.
                        for (int ix = 0; ix < powerPackageList.Count(); ix++)
                        {
                            // String equality here is ordinal and case-sensitive, so a name
                            // differing only in case does not match and leaves the index at 0.
                            if (powerPackageList[ix] == report.IntelManageabilityInfo.PowerPackage)
                            {
                                imr.Power_package = (byte) ix;
                            }
                        }

                        // The report row changes and any queued insert are committed together; the
                        // result reflects that submit.
                        ret = submitChanges(dc);
                    }
                }
            }

            return ret;
        }

        #endregion
    }
}

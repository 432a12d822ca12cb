using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;

using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// Storage layer class
    /// </summary>
    public partial class Storage : IStorage
    {
        #region Public Properties

        /// <summary>
        /// Gets / Sets DBConnection attribute of this storage layer
        /// </summary>
        public string DBConnection { get; set; }

        /// <summary>
        /// Gets / Sets InitSuccessful attribute of this storage layer
        /// </summary>
        public bool InitSuccessful { get; set; }

        /// <summary>
        /// Gets / Sets Logging state of this storage layer
        /// </summary>
        public bool EnableLogging { get; set; }

        #endregion

        /// <summary>
        /// Constructor to initialize the attributes of this class
        /// </summary>
        /// <param name="enableLogging"></param>
        public Storage(bool enableLogging = true)
        {
            EnableLogging = enableLogging;
            DBConnection = ProgramConfigData.DBConnString;

            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.Debug, "STORG-STO1", "Using database connection string: {0}", ProgramConfigData.MaskDatabaseConnectionString(DBConnection));
            }
        }

        /// <summary>
        /// Updates client records for a task in the database.
        /// </summary>
        /// <param name="dc">A data context.</param>
        /// <param name="taskID">The ID of the task to update client records for.</param>
        /// <param name="newClients">The (possibly) updated list of clients.</param>
        private void updateClientRecords(TorritixAMTPlugin dc, int taskID, ICollection<Client> newClients)
        {
            // Get all the systems for the specified task.
            //
            var taskSystems =
                from c in dc.Torritix_OOBClients
                from s in dc.Torritix_OOBSystems
                where c.Fk_task_id == taskID && c.Fk_system_id == s.Pk_id
                select s.Network_address;

            // Compare the new systems with the systems already stored in the database.
            //
            var newSystems = from c in newClients select c.NetworkAddress;
            // The symmetric difference keeps only addresses in exactly one of the two sets;
            // addresses in both need no change. For example, stored {A, B} and new {B, C} give {A,
            // C}: A is removed and C is added.
            var storedSystems = new HashSet<string>(taskSystems);
            var changedSystems = new HashSet<string>(newSystems);
            changedSystems.SymmetricExceptWith(storedSystems);

            // Update each client record appropriately.
            //
            foreach (string networkAddress in changedSystems)
            {
                // taskSystems is a deferred query, so each Contains call runs against the
                // database. Membership here means the address is stored but no longer wanted, so
                // its client record is removed.
                if (taskSystems.Contains(networkAddress) == true)
                {
                    removeClientRecord(dc, taskID, networkAddress);
                }
                else
                {
                    // The address is new for this task and needs a client record linking the task
                    // to a system record.
                    var taskRec = getTaskRecord(dc, taskID);
                    var sysRec = getSystemRecord(dc, networkAddress);
                   
                    // If no system record exists, create one - should not come here as systems
                    // table is updated in AddTaskClient method.
                    if (sysRec == null)
                    {
                        sysRec = addSystemRecord(dc, networkAddress);
                    }

                    // The client record is only added when a system record exists or could be
                    // created; otherwise the address is logged and skipped.
                    if (sysRec != null)
                    {
                        addClientRecord(dc, taskRec, sysRec);
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.Error, "STORG-UCR1: Unable to create system record for network address: " + networkAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the booting sequence records for a Boot Configuration in the database.
        /// </summary>
        /// <param name="dc">A data context.</param>
        /// <param name="configRec">The boot configuration record.</param>
        /// <param name="newBootOrder">The (possibly) updated boot sequence.</param>
        private void updateBootDeviceRecords(TorritixAMTPlugin dc, Torritix_OOBBootConfigs configRec, IDictionary<BootDevice, int> newBootOrder)
        {
            // Get a list of all the boot devices currently stored in the database for this
            // boot sequence.
            //
            var oldBootOrder = from d in dc.Torritix_OOBBootDevices
                               where d.Fk_boot_config_id == configRec.Pk_id
                               select d.Boot_device;

            // Create a new list containing just the device IDs for the boot devices which we 
            // will potentially add to the database (these can be obtained from the newBootOrder
            // parameter).
            //
            ICollection<byte> deviceIDs = new List<byte>();
            // Device IDs are compared as bytes because that is how the boot device column is
            // queried.
            foreach (BootDevice device in newBootOrder.Keys) deviceIDs.Add((byte)device);

            // Build sets of the boot devices in the old set and new set.
            //
            var oldSet = new HashSet<byte>(oldBootOrder);
            var newSet = new HashSet<byte>(deviceIDs);

            // The devices in both the old and new sets keep their record, and only Boot_order is
            // rewritten from newBootOrder. For example, old {1, 2} and new {2, 3} update device 2
            // only.
            var inBoth = new HashSet<byte>(newSet);
            inBoth.IntersectWith(oldSet);
            foreach (byte id in inBoth)
            {
                var bd = (BootDevice)Enum.ToObject(typeof(BootDevice), id);
                var recBootDevice = getBootDeviceRecord(dc, configRec.Pk_id, bd);
                recBootDevice.Boot_order = (byte)newBootOrder[bd];
            }

            // The devices in exactly one set are removed (old only) or added (new only). With old
            // {1, 2} and new {2, 3}, device 1 is removed and device 3 is added.
            var inOneOnly = new HashSet<byte>(newSet);
            inOneOnly.SymmetricExceptWith(oldSet);
            foreach (byte id in inOneOnly)
            {
                var bd = (BootDevice)Enum.ToObject(typeof(BootDevice), id);
                // oldBootOrder is deferred and queries the database again on each call.
                if (oldBootOrder.Contains(id) == true)
                {
                    removeBootDeviceRecord(dc, configRec.Pk_id, bd);
                }
                else
                {
                    addBootDeviceRecord(dc, configRec, bd, newBootOrder[bd]);
                }
            }
        }

        /// <summary>
        /// Updates the BIOS attribute records for a BIOS Configuration in the database.
        /// </summary>
        /// <param name="dc">A data context.</param>
        /// <param name="configRec">The BIOS configuration record.</param>
        /// <param name="newBIOSAttributes">The (possibly) updated list of BIOS attributes.</param>
        private void updateBIOSAttributeRecords(TorritixAMTPlugin dc, Torritix_OOBBIOSConfigs configRec, Dictionary<string, string> newBIOSAttributes)
        {
            // Get a list of all the BIOS attributes currently stored in the database related to
            // this BIOS configuration.
            //
            var oldBIOSAttributes = from r in dc.Torritix_OOBBIOSAttributes
                                    where r.Fk_bios_config_id == configRec.Pk_id
                                    select r.Attribute_name;

            // Create a new list containing the names of the attributes which we will potentially
            // add to the database (these can be obtained from the newBIOSAttributes parameter).
            //
            ICollection<string> attributeNames = new List<string>();
            foreach (KeyValuePair<string, string> entry in newBIOSAttributes) attributeNames.Add(entry.Key);

            // Build sets of the BIOS attributes in the old set and new set.
            //
            var oldSet = new HashSet<string>(oldBIOSAttributes);
            var newSet = new HashSet<string>(attributeNames);

            // The attributes in both sets keep their record, and only the value is replaced from
            // newBIOSAttributes.
            var inBoth = new HashSet<string>(newSet);
            inBoth.IntersectWith(oldBIOSAttributes);
            foreach (string attributeName in inBoth)
            {
                var biosAttribute = getBIOSAttributeRecord(dc, configRec.Pk_id, attributeName);
                biosAttribute.Attribute_value = newBIOSAttributes[attributeName];
            }

            // The attributes in exactly one set are removed (stored only) or added (new only). For
            // example, stored {X, Y} and new {Y, Z} remove X, add Z and update Y above.
            var inOneOnly = new HashSet<string>(newSet);
            inOneOnly.SymmetricExceptWith(oldSet);
            foreach (string attributeName in inOneOnly)
            {
                // oldBIOSAttributes is deferred, so this check queries the database each time.
                if (oldBIOSAttributes.Contains(attributeName))
                {
                    removeBIOSAttributeRecord(dc, configRec.Pk_id, attributeName);
                }
                else
                {
                    addBIOSAttributeRecord(dc, configRec, attributeName, newBIOSAttributes[attributeName]);
                }
            }
        }

        /// <summary>
        /// Method to create a TorritixAMTPlugin DB connection
        /// </summary>
        /// <returns></returns>
        public TorritixAMTPlugin CreateDataContext()
        {
            TorritixAMTPlugin dc = null;
            try
            {
                if (null != DBConnection)
                {
                    if (ProgramConfigData.IsIntegrationSuite)
                    {
                        // Connecting to SQL Server
                        dc = new TorritixAMTPlugin(DBConnection);
                    }
                    else
                    {
                        // Connecting to SQL CE
                        dc = new TorritixAMTPlugin(new SqlCeConnection(DBConnection));
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "STORG-CDC1", "Error creating database context (connection string is null)");
                }

                // InitDatabase runs until it succeeds once for this instance. While it keeps
                // failing, including when dc is null, every call retries it.
                if (InitSuccessful == false)
                {
                    InitSuccessful = InitDatabase(dc);
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, "STORG-CDC2", "Error creating data context using connection string: {0}", DBConnection != null ? ProgramConfigData.MaskDatabaseConnectionString(DBConnection) : "null");
                Log.Write(LogLevelEnum.Error, ex, "STORG-CDC3");
            }
            // This may be null when the connection string is null or construction threw. It can
            // also be a usable context even though initialisation failed, because only
            // InitSuccessful records that failure.
            return dc;
        }
        /// <summary>
        /// check database connected or not.
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        private bool InitDatabase(TorritixAMTPlugin dc)
        {
            bool bSuccessful = true;
            if (dc != null)
            {
                try
                {
                    if (ProgramConfigData.IsIntegrationSuite)
                    {
                        IEnumerable<string> result = dc.ExecuteQuery<string>(GetDatabaseVersion);
                        Log.Write(LogLevelEnum.Debug, "STORG-IDB1", "Connected SQL version: {0}", result.First());
                    }
                    // Check if we need to run scripts to create new database or upgrade 
                    // existing database (in SCCM environment)
                    IEnumerable<int> versionTableCount = dc.ExecuteQuery<int>(CheckDatabaseVersionSql);
                    // A value of 1 means the version table is present. First throws on an empty
                    // result, and that exception is caught below, which makes initialisation fail.
                    bool bPatchNotApplied = (versionTableCount.First() == 1) ? false : true;
                    if (bPatchNotApplied)
                    {
                        // On SQL Server Compact neither branch runs any script, so only the
                        // version check is made.
                        if (ProgramConfigData.IsIntegrationSuite)
                        {
                            // Create SCCM Systems view and related indexes; a view left by an
                            // earlier attempt that failed is dropped first
                            dc.ExecuteCommand(DropSCCMSystemsViewSql);
                            dc.ExecuteCommand(CreateSCCMSystemsViewSql);
                            dc.ExecuteCommand(CreateSCCMSystemTableIndexes);

                            // Run a script to initialize DB with command list, memory types, default providers etc.
                            dc.ExecuteCommand(InitDatabaseScript);

                            // Version table not found on detecting SSQL
                            // Create new version table and add the current version number, once
                            // everything above is in place, so a failed attempt is made again
                            dc.ExecuteCommand(CreateVersionTableSql);
                            dc.ExecuteCommand(SetVersionRow);
                        }
                    }
                    else
                    {
                        if (ProgramConfigData.IsIntegrationSuite)
                        {
                            // Drop SCCM Systems view and recreate it
                            dc.ExecuteCommand(DropSCCMSystemsViewSql);
                            dc.ExecuteCommand(CreateSCCMSystemsViewSql);

                            // On SSQL, version table already exists but upgrade is required
                            dc.ExecuteCommand(ModifyPowerCommandConstraintOfPowerCommandsTableScript);
                            dc.ExecuteCommand(AddOSNameToTorritixOOBSystemsTable);
                            dc.ExecuteCommand(DropMemoryTypeConstraintFromHwMemoryReportsTableScript);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any script failure stops the remaining scripts and leaves InitSuccessful
                    // false, so the whole sequence is attempted again on the next
                    // CreateDataContext.
                    Log.Write(LogLevelEnum.Error, "STORG-IDB1", "Error initializing database using connection string: {0}", ProgramConfigData.MaskDatabaseConnectionString(dc.Connection.ConnectionString));
                    Log.Write(LogLevelEnum.Error, ex, "STORG-IDB2");
                    bSuccessful = false;
                }

            }
            else
            {
                Log.Write(LogLevelEnum.Error, "STORG-IDB3", "Could not create data context");
                bSuccessful = false;                                                
            }
            return bSuccessful;
        }

        /// <summary>
        /// This method gets the execution time taken for Task execution from
        /// database for the specified taskID
        /// </summary>
        /// <param name="taskID"></param>
        public int GetTaskExecutionTime(int taskID)
        {
            Log.Write(LogLevelEnum.Debug, "STORG-GET1: taskID: " + taskID);
            // A missing task or an unavailable database both return 0, so callers cannot tell them
            // apart from a real zero.
            int executionTime = 0;
            TorritixAMTPlugin dc = CreateDataContext();

            if (dc == null)
            {
                return 0;
            }

            Torritix_OOBTasks rec = getTaskRecord(dc, taskID);
            if (rec != null)
            {
                // Value throws InvalidOperationException when the stored column is null.
                executionTime = rec.Execution_time.Value;
            }
            Log.Write(LogLevelEnum.Debug, "STORG-GET2: executionTime: " + executionTime);
            return executionTime;
        }


        /// <summary>
        /// This method sets the execution time taken for a Task execution into
        /// database for the specified taskID
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="executionTime"></param>
        public bool SetTaskExecutionTime(int taskID, int executionTime)
        {
            Log.Write(LogLevelEnum.Debug, "STORG-STE1: taskID: " + taskID + Log.STR_DELIM + "executionTime: " + executionTime);
            // A missing task still returns true, because nothing is submitted and result keeps its
            // initial value.
            bool result = true;
            TorritixAMTPlugin dc = CreateDataContext();

            if (dc == null)
            {
                return false;
            }
            Torritix_OOBTasks rec = getTaskRecord(dc, taskID);
            if (rec != null)
            {
                // The time is added to the stored total rather than replacing it. For example, a
                // stored 120 plus an executionTime of 30 stores 150. When the stored value is
                // null, the lifted addition leaves it null.
                rec.Execution_time += executionTime;
                result = submitChanges(dc);
            }
            Log.Write(LogLevelEnum.Debug, "STORG-STE2: result: " + result);
            return result;
        }

        /// <summary>
        /// This method gets SCCM systems information.
        /// </summary>
        public IEnumerable<SccmSystem> GetSccmSystems()
        {
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Debug, "STORG-GSS1", "Unable to get dc");
                return null;
            }
            IEnumerable<SccmSystem> sccmSystems = null;
            if (ProgramConfigData.IsIntegrationSuite)
            {
                // Retrieving sccmSystems data from view
                Log.Write(LogLevelEnum.Error, "STORG-GSS2", "retrieve sccmSystems from view");
                // The query is deferred and runs only when the caller enumerates it, using this
                // data context.
                sccmSystems = (from s in dc.v_TORRITIX_AMT_GS_COMPUTER_SYSTEMs
                               orderby s.DomainName, s.HostName
                               select new SccmSystem(s.HostName,
                                                     s.DomainName,
                                                     s.Model,
                                                     s.ServiceTag,
                                                     s.OSName)).Distinct();
                if (sccmSystems != null)
                {
                    Log.Write(LogLevelEnum.Debug, "STORG-GSS3", "sccmSystems data retrieved successfully");
                }
            }
            else
            {
                // Outside the integration suite the list comes from the systems table instead of
                // the view.
                sccmSystems = from s in dc.Torritix_OOBSystems
                              orderby s.Domain, s.Host
                              select new SccmSystem(s.Host,
                                                    s.Domain,
                                                    s.Machine_model,
                                                    s.Service_tag,
                                                    s.Os_name);
            }
            return sccmSystems;
        }
        /// <summary>
        /// This method gets discovered systems information
        /// </summary>
        public IEnumerable<DiscoveredSystem> GetDiscoveredSystems()
        {
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Debug, "STORG-GDS1", " Unable to get dc");
                return null;
            }
            IEnumerable<DiscoveredSystem> discoveredSystems = null;

            // The query is deferred, so the non-null check below always passes and says nothing
            // about whether rows exist.
            discoveredSystems = from s in dc.Torritix_OOBSystems
                                orderby s.Host
                                select new DiscoveredSystem(s.Network_address,
                                                            s.Fw_version,
                                                            s.Network_address,
                                                            s.Machine_model,
                                                            s.Service_tag,
                                                            s.Os_name,
                                                            s.Initialized.ToString());

            if (discoveredSystems != null)
            {
                Log.Write(LogLevelEnum.Error, "STORG-GDS2", "discoveredSystems data retrieved successfully");
            }
            Log.Write(LogLevelEnum.Debug, "STORG-GDS3", " Exiting");
            return discoveredSystems;     
        }
        /// <summary>
        /// This method deletes systems from External tables based on input systems
        /// </summary>
        /// <param name="systems"> a list system to clear DB record</param>
        public void CleanTorritix_OOBSystems(List<string> systems)
        {
            TorritixAMTPlugin dc = CreateDataContext();
            try
            {
                // A null list or any exception stops processing of all remaining systems; the
                // error is logged and nothing is rethrown.
                foreach (string v in systems)
                {
                    Torritix_OOBSystems sys = getSystemRecord(dc, v);
                    if (sys != null)
                    {                      
                       // Reports and client rows that refer to the system by its id are removed
                       // before the system row itself.
                       removeBatteryReportRecords(dc, sys.Pk_id);
                       removeHardwareInventoryReportRecords(dc, sys.Pk_id); 
                       removeProvisioningReportRecord(dc, sys.Pk_id);
                       removeIntelManageabilityReportRecord(dc, sys.Pk_id);
                       // DeleteClients calls SubmitChanges on this context, which also commits any
                       // changes still pending from the removals above.
                       DeleteClients(sys.Pk_id, dc);
                       // DeleteSystem creates and submits through its own data context, not dc.
                       DeleteSystem(sys.Pk_id);
                    }
                }
            }
            catch
            {
                Log.Write(LogLevelEnum.Error, "STORG-COS1", " Error occurred deleting systems");
            }
        }

        /// <summary>
        /// This method: deletes the systems returned by GetSccmSystems from the database.
        /// </summary>
        public void ClearTorritix_OOBSystems()
        {
            // This call makes sure initialisation has been attempted, but its context is not used
            // here.
            CreateDataContext();            
            List<string> systemList = new List<string> { };

            try
            {
                // A null result makes the foreach throw, which the catch below turns into a logged
                // error.
                IEnumerable<SccmSystem> sccmSystems = GetSccmSystems();               
                foreach(SccmSystem s in sccmSystems)
                {
                    // The entries are collected as network addresses because
                    // CleanTorritix_OOBSystems looks up each system by that value.
                    systemList.Add(s.NetworkAddress.ToString());
                }
                CleanTorritix_OOBSystems(systemList);
            }
            catch
            {
                Log.Write(LogLevelEnum.Error, "STORG-COS2", " Error occurred clearing systems");
            }
        }

        /// <summary>
        /// This method: Deletes Clients related to systemID 
        /// delete systems from ClientDB. 
        /// </summary>
        /// <param name="systemID">SystemID is pk</param>
        /// <param name="dc">dbContext as TorritixAMTPlugin</param>
        private bool DeleteClients(int systemID, TorritixAMTPlugin dc)
        {
            bool bSuccessful = false;
            try
            {
                Log.Write(LogLevelEnum.Debug, "STORG-DCT1", "systemID: {0}", systemID);
                if (dc == null)
                {
                    return false;
                }
                // All client rows of the system are deleted, across every task that targets it.
                IEnumerable<Torritix_OOBClients> ss = from s in dc.Torritix_OOBClients
                                                  where s.Fk_system_id == systemID
                                                  select s;                
                dc.Torritix_OOBClients.DeleteAllOnSubmit(ss);
                // Any exception, including a failed submit, makes this method return false without
                // logging.
                dc.SubmitChanges();
                bSuccessful = true;
                Log.Write(LogLevelEnum.Debug, "STORG-DCT2", " Exiting");
            }
            catch (Exception)
            {
                bSuccessful = false;
            }
            return bSuccessful;
        }

        /// <summary>
        /// This method: deletes system by SystemID in Systems Table
        /// </summary>
        /// <param name="systemID">SystemID is pk</param>     
        private bool DeleteSystem(int systemID)
        {
            bool bSuccessful = false;
            try
            {
                Log.Write(LogLevelEnum.Debug, "STORG-DST1", "systemID: {0}", systemID);

                // This separate context only sees changes that were already submitted through
                // other contexts.
                TorritixAMTPlugin dc = CreateDataContext();
                if (dc == null)
                {
                    return false;
                }
                Torritix_OOBSystems sys = getSystemRecord(dc, systemID);
                if (sys != null)
                {
                    removeSystemRecord(dc, systemID);
                    dc.SubmitChanges();
                }
                // This also returns true when no system with this id exists.
                bSuccessful = true;
                Log.Write(LogLevelEnum.Error, "STORG-DST2", "Delete system success");
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Debug, ex, "STORG-DST3");
                bSuccessful = false;
            }
            return bSuccessful;
        }
    }
}

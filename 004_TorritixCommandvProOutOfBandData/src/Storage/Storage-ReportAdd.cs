/*
 * Converts stored out-of-band system data into report objects and writes report objects back,
 * using a LINQ to SQL style context passed in as dc. The readers take a list of network addresses,
 * look up each system record, skip systems that are missing or not in the Initialized state, and
 * build Provisioning, BatteryHealth or HardwareInventory reports from the child rows keyed by the
 * system's Pk_id. The writers first resolve the system row through setSystemInfo, then update or
 * replace the child rows, and finish with one submitChanges call. Inserts and deletes are only
 * queued on the context through InsertOnSubmit and DeleteOnSubmit, so the remove helpers must run
 * before new rows are added, and nothing is committed until changes are submitted. The small query
 * helpers near the end filter each report table by Fk_system_id and are shared by the readers and
 * the removers.
 */
namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    using System.Linq;
    using System.Collections.Generic;
    using CommonFramework.Logging;
    using Defs;
    using Battery = Defs.Battery;
    using Reports;
    using Reports.BatteryHealth;
    using Reports.HardwareInventory;
    using Reports.IntelManageability;
    using Reports.Provisioning;
    using Utilities;

    public partial class Storage
    {        
        /// <summary>
        /// Retrieve the named Report information.
        /// </summary>
        /// <param name="dc">DC to use for the request</param>
        /// <param name="networkAddresses">A unique system moniker</param>
        /// <returns>A dictionary containing the Report information by network address</returns>
        private ICollection<Report> getContentProvisioning(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            // Results are kept in input order. An address with no record, an uninitialized system
            // or no provisioning row adds nothing, so an empty input or a list where every address
            // is skipped yields an empty list, not null.
            ICollection<Report> returnCol = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                Torritix_OOBSystems systemRec = this.getSystemRecord(dc, networkAddress);
                // Only systems whose Initialized byte equals the Initialized task state are
                // reported. A system in any other state is skipped even if it already has report
                // rows.
                if (systemRec != null &&
                    systemRec.Initialized == (byte)Tasks.InitializeStat.Initialized)
                {
                    // SingleOrDefault gives null when the system has no provisioning row and
                    // throws if more than one row shares the key, so each system is expected to
                    // have at most one.
                    Torritix_OOBProvisioningReports provRec = this.getProvisioningReportRecord(dc, systemRec.Pk_id);
                    if (provRec != null)
                    {
                        /* Create our net stack report */
                        Provisioning provRep = new Provisioning(networkAddress);
                        // System details come from the record already loaded, so the address is
                        // not looked up a second time.
                        provRep.SystemInfo = this.getSystemInfo(systemRec);

                        provRep.ProvisioningInfo = new ProvisioningInfo();
                        provRep.ProvisioningInfo.LastUpdated = provRec.Last_updated;
                        // Enum.ToObject does not check that the stored byte is a defined member. A
                        // stored 7 becomes a ProvisioningMode whose underlying value is 7 even if
                        // no member has that value.
                        provRep.ProvisioningInfo.Mode = (ProvisioningMode)System.Enum.ToObject(typeof(ProvisioningMode), provRec.Mode);
                        provRep.ProvisioningInfo.IpAddress = provRec.Ip_address;
                        provRep.ProvisioningInfo.Fqdn = provRec.Fqdn;
                        provRep.ProvisioningInfo.ProvDT = provRec.Prov_date.Value;
                        // Flag columns are bytes that may be null. A non-zero value or a null
                        // reads as true, and only an explicit 0 reads as false: 1 gives true, 0
                        // gives false, null gives true. HostInitiated, IsDefault and
                        // TimeValidityPass below follow the same rule.
                        provRep.ProvisioningInfo.Dns = (provRec.Dns != 0) || provRec.Dns == null;
                        provRep.ProvisioningInfo.HostInitiated = (provRec.Host_initiated != 0 || provRec.Host_initiated == null);
                        provRep.ProvisioningInfo.HashData = provRec.Hash_data;
                        // The hash algorithm byte is converted with the same unchecked mapping as
                        // Mode.
                        provRep.ProvisioningInfo.hashAlgorithm = (HashAlgorithmType)System.Enum.ToObject(typeof(HashAlgorithmType), provRec.Hash_algorithm);
                        provRep.ProvisioningInfo.IsDefault = (provRec.Is_default != 0 || provRec.Is_default == null);
                        provRep.ProvisioningInfo.CaSerialNumber = provRec.Ca_serial_number;
                        provRep.ProvisioningInfo.TimeValidityPass = (provRec.Time_validity_pass != 0 || provRec.Time_validity_pass == null);
                        
                        // The report is stored as the base Report type, so all report kinds can be
                        // returned in one collection type.
                        returnCol.Add(provRep);
                    }
                }
            }
            return returnCol;
        }

        /// <summary>
        /// Adds/updates the named Report to the datastore.
        /// </summary>
        /// <param name="dc">DC to use for the request</param>
        /// <param name="report">Network Report</param>
        /// <returns>True for success, otherwise false</returns>
        private bool setContentProvisioning(TorritixAMTPlugin dc, Provisioning report)
        {
            // Stays false unless both report parts are present, the system record resolves, and
            // the submit call reports success.
            bool success = false;

            // Both SystemInfo and ProvisioningInfo are required. A report missing either one is
            // ignored, and no changes are queued for it.
            if (report.SystemInfo != null &&
                report.ProvisioningInfo != null)
            {
                // setSystemInfo provides the system row that the provisioning data hangs off. A
                // null result ends the write before any provisioning row is touched.
                Torritix_OOBSystems dbSystemRec = this.setSystemInfo(dc, report.SystemInfo);
                if (dbSystemRec != null)
                {
                    // An existing row is updated in place, so a system keeps a single provisioning
                    // row. This matches the SingleOrDefault lookup used when reading.
                    Torritix_OOBProvisioningReports dbProvRec = this.getProvisioningReportRecord(dc, dbSystemRec.Pk_id);
                    if (dbProvRec == null)
                    {
                        dbProvRec = new Torritix_OOBProvisioningReports();
                        // Queues the new row for insertion. Adding it to the system's child
                        // collection links it to that system, so its foreign key comes from the
                        // system record on submit.
                        dc.Torritix_OOBProvisioningReports.InsertOnSubmit(dbProvRec);
                        dbSystemRec.Torritix_OOBProvisioningReports.Add(dbProvRec);
                    }

                    if (dbProvRec != null)
                    {
                        // Last_updated is stamped with the local time of this write. The report's
                        // own LastUpdated value is not stored.
                        dbProvRec.Last_updated = System.DateTime.Now;
                        // The enum is written as its byte value. getContentProvisioning converts
                        // it back with Enum.ToObject, so values must fit in a byte.
                        dbProvRec.Mode = (byte)report.ProvisioningInfo.Mode;
                        dbProvRec.Ip_address = report.ProvisioningInfo.IpAddress;
                        dbProvRec.Fqdn = report.ProvisioningInfo.Fqdn;
                        dbProvRec.Prov_date = report.ProvisioningInfo.ProvDT;
                        // Booleans are stored as 1 or 0. A value written here therefore reads back
                        // unchanged through the non-zero test in getContentProvisioning.
                        dbProvRec.Dns = (byte)(report.ProvisioningInfo.Dns ? 1 : 0);
                        dbProvRec.Host_initiated = (byte)(report.ProvisioningInfo.HostInitiated ? 1 : 0);
                        dbProvRec.Hash_data = report.ProvisioningInfo.HashData;
                        dbProvRec.Hash_algorithm = (byte)report.ProvisioningInfo.hashAlgorithm;
                        dbProvRec.Is_default = (byte)(report.ProvisioningInfo.IsDefault ? 1 : 0);
                        dbProvRec.Ca_serial_number = report.ProvisioningInfo.CaSerialNumber;
                        dbProvRec.Time_validity_pass = (byte)(report.ProvisioningInfo.TimeValidityPass ? 1 : 0);

                        // The insert or update for this report is committed in one call, and its
                        // result becomes the method's return value.
                        success = this.submitChanges(dc);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Retrieve the named Report information.
        /// </summary>
        /// <param name="dc">DC to use for the request</param>
        /// <param name="networkAddresses">A unique system moniker</param>
        /// <returns>A dictionary containing the Report information by network address</returns>
        private ICollection<Report> getContentBatteryHealth(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            // One BatteryHealth report is produced per qualifying address. It holds every battery
            // row stored for that system, and the same skip rules as the provisioning reader
            // apply.
            ICollection<Report> returnCol = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                Torritix_OOBSystems systemRec = this.getSystemRecord(dc, networkAddress);
                if (systemRec != null &&
                    systemRec.Initialized == (byte)Tasks.InitializeStat.Initialized)
                {
                    // The helper returns a query filtered on Fk_system_id. The Count call below
                    // runs it once, and getBatteryInfoFromRecords enumerates it again.
                    IEnumerable<Torritix_OOBBatteryReports> reportRecs = this.getBatteryReportRecords(dc, systemRec.Pk_id);

                    // A system with zero battery rows produces no report. The caller sees the same
                    // result for a system with no batteries as for an unknown address.
                    if (reportRecs != null && reportRecs.Count<Torritix_OOBBatteryReports>() > 0)
                    {
                        /* Create our battery report */
                        BatteryHealth batteryReport = new BatteryHealth(networkAddress);
                        batteryReport.SystemInfo = this.getSystemInfo(systemRec);
                        // Every stored row is turned into one BatteryInfo, in the order the query
                        // yields them.
                        batteryReport.ColBatteryInfo = getBatteryInfoFromRecords(reportRecs);                        
                        returnCol.Add(batteryReport);
                    }
                }                
            }

            return returnCol;
        }

        /// <summary>
        /// Adds/updates the named Report to the datastore.
        /// </summary>
        /// <param name="dc">DC to use for the request</param>
        /// <param name="report">Battery Report</param>
        /// <returns>True for success, otherwise false</returns>
        private bool setContentBatteryHealth(TorritixAMTPlugin dc, BatteryHealth report)
        {
            bool success = false;

            // Both SystemInfo and ColBatteryInfo must be non-null. An empty but non-null
            // collection still clears the system's existing battery rows.
            if (report.SystemInfo != null &&
                report.ColBatteryInfo != null)
            {
                // The system row is resolved or written first, so the battery rows have a parent
                // whose Pk_id can be used for the removal below.
                Torritix_OOBSystems dbSystemRec = this.setSystemInfo(dc, report.SystemInfo);
                if (dbSystemRec != null && report.ColBatteryInfo != null)
                {
                    /* Remove the existing battery records before processing. Battery may have been 
                     * replaced so batteryID may not match */
                    this.removeBatteryReportRecords(dc, dbSystemRec.Pk_id);
                    // New rows are queued after the deletes, and both take effect on submit. The
                    // reported batteries fully replace the stored ones: two stored rows and one
                    // reported battery leave one row.
                    addBatteryReportRecords(dc, dbSystemRec, report.ColBatteryInfo);
                    // The queued deletes and inserts are committed together, and the result is the
                    // return value.
                    success = this.submitChanges(dc);
                }
            }

            return success;
        }
        
        /// <summary>
        /// Retrieve the named Report information.
        /// </summary>
        /// <param name="dc">DC to use for the request</param>
        /// <param name="networkAddresses">A unique system moniker</param>
        /// <returns>A dictionary containing the Report information by network address</returns>
        private ICollection<Report> getContentHardwareInventory(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            ICollection<Report> returnCol = new List<Report>();

            // Each address is handled on its own. A skipped or incomplete system only leaves out
            // its own report.
            foreach (string networkAddress in networkAddresses)
            {
                // A fresh report is built for each address and simply dropped if the system is
                // skipped or fails the inventory check below.
                HardwareInventory hwRep = new HardwareInventory(networkAddress);
                
                Torritix_OOBSystems systemRec = this.getSystemRecord(dc, networkAddress);
                if (systemRec != null &&
                    systemRec.Initialized == (byte)Tasks.InitializeStat.Initialized)
                {
                    // These five queries are keyed on the system's primary key. Each one runs only
                    // when it is counted or enumerated below.
                    IEnumerable<Torritix_OOBHwCdDvdReports> cdDvdRecs = this.getHwCdDvdReportRecords(dc, systemRec.Pk_id);
                    IEnumerable<Torritix_OOBHwHddReports> hddRecs = this.getHwHddReportRecords(dc, systemRec.Pk_id);
                    IEnumerable<Torritix_OOBHwMemoryReports> memoryRecs = this.getHwMemoryReportRecords(dc, systemRec.Pk_id);
                    IEnumerable<Torritix_OOBHwNetworkReports> networkRecs = this.getHwNetworkReportRecords(dc, systemRec.Pk_id);
                    IEnumerable<Torritix_OOBHwProcessorReports> processorRecs = this.getHwProcessorReportRecords(dc, systemRec.Pk_id);                       
                    
                    hwRep.SystemInfo = this.getSystemInfo(systemRec);
                    // The CD/DVD and HDD lists are projected straight into lists without a count
                    // check, so they are assigned even when empty.
                    hwRep.ColCdDvdInfo = cdDvdRecs.Select<Torritix_OOBHwCdDvdReports, CdDvdInfo>(cdDvdRec => 
                            { return new CdDvdInfo() { 
                                    LastUpdated = cdDvdRec.Last_updated, 
                                    CdDvdModel = cdDvdRec.Cddvd_model };  
                            }).ToList();
                    hwRep.ColHddInfo = hddRecs.Select<Torritix_OOBHwHddReports, HddInfo>(hddRec =>
                            { return new HddInfo()
                                {
                                    LastUpdated = hddRec.Last_updated,
                                    HddModel = hddRec.Hdd_model,
                                    HddSize = hddRec.Hdd_size};
                            }).ToList();

                    // The memory, network and processor lists are only assigned when at least one
                    // row exists. The final inventory check depends on this.
                    if (memoryRecs != null && memoryRecs.Count() > 0)
                    {
                        ICollection<MemoryInfo> colMemInfo = new List<MemoryInfo>();
                        foreach (Torritix_OOBHwMemoryReports memoryRec in memoryRecs) 
                        {
                            MemoryInfo memInfo = new MemoryInfo();
                            memInfo.LastUpdated = memoryRec.Last_updated;
                            memInfo.MemorySize = memoryRec.Memory_size;
                            memInfo.MemorySpeed = memoryRec.Memory_speed;
                            // The memory type byte is converted without validation, like the other
                            // enum columns in this file.
                            memInfo.memoryType = (MemoryType)System.Enum.ToObject(typeof(MemoryType), memoryRec.Memory_type);
                            colMemInfo.Add(memInfo);                            
                        }

                        hwRep.ColMemoryInfo = colMemInfo;
                    }

                    // Count runs its own query before the loop enumerates the network rows.
                    if (networkRecs != null && networkRecs.Count() > 0)
                    {
                        ICollection<NetworkDeviceInfo> colNetInfo = new List<NetworkDeviceInfo>();
                        foreach (Torritix_OOBHwNetworkReports networkRec in networkRecs) 
                        {
                            NetworkDeviceInfo netInfo = new NetworkDeviceInfo();
                            netInfo.LastUpdated = networkRec.Last_updated;
                            // Device, link, speed, MAC and IP values are copied across without
                            // conversion.
                            netInfo.DeviceID = networkRec.Device_id;                            
                            netInfo.LinkTechnology = networkRec.Link_technology;
                            netInfo.MaxSpeed = networkRec.Max_speed;
                            netInfo.MacAddress = networkRec.Mac_address;
                            netInfo.IpAddress = networkRec.Ip_address;
                            colNetInfo.Add(netInfo);
                        }

                        hwRep.ColNetworkDeviceInfo = colNetInfo;
                    }

                    // The processor list follows the same rule: it is left unassigned when the
                    // system has no processor rows.
                    if (processorRecs != null && processorRecs.Count() > 0)
                    {
                        ICollection<ProcessorInfo> colProcInfo = new List<ProcessorInfo>();
                        foreach (Torritix_OOBHwProcessorReports procRec in processorRecs)
                        {
                            ProcessorInfo procInfo = new ProcessorInfo();
                            procInfo.LastUpdated = procRec.Last_updated;
                            procInfo.ProcessorType = procRec.Processor_type;
                            procInfo.ProcessorSpeed = procRec.Processor_speed;
                            colProcInfo.Add(procInfo);
                        }
                        hwRep.ColProcessorInfo = colProcInfo;
                    }

                    // Only return the report if we have valid hw inventory
                    if ((hwRep.ColProcessorInfo != null) 
                        && (hwRep.ColNetworkDeviceInfo != null) 
                        && (hwRep.ColMemoryInfo != null))
                    {
                        // The report is added only when the processor, network device and memory
                        // lists are all non-null. If the constructor leaves them null, a system
                        // lacking any one of those categories yields no report, even when it has
                        // CD/DVD or HDD rows.
                        returnCol.Add(hwRep);
                    }
                }
            }

            // The result may be shorter than the input list. An empty input gives an empty list.
            return returnCol;
        }

        /// <summary>
        /// Adds/updates the named Report to the datastore.
        /// </summary>
        /// <param name="dc">DC to use for the request</param>
        /// <param name="report">Hardware Inventory Report</param>
        /// <returns>True for success, otherwise false</returns>
        private bool setContentHardwareInventory(TorritixAMTPlugin dc, HardwareInventory report)
        {
            bool success = false;

            // Only SystemInfo is required. Each inventory collection is optional.
            if (report.SystemInfo != null)
            {
                Torritix_OOBSystems dbSystemRec = this.setSystemInfo(dc, report.SystemInfo);
                if (dbSystemRec != null)
                {
                    // Existing rows in all five inventory tables are queued for deletion before
                    // any new row is added, so a write always replaces the whole inventory. If the
                    // report has only ColHddInfo set, only HDD rows remain after submit.
                    removeHardwareInventoryReportRecords(dc, dbSystemRec.Pk_id);
                    if (report.ColCdDvdInfo != null)
                    {
                        foreach (CdDvdInfo cdDvdRec in report.ColCdDvdInfo)
                        {
                            Torritix_OOBHwCdDvdReports cdDvdDbRec = new Torritix_OOBHwCdDvdReports();

                            // Each new row is stamped with the local time of the write rather than
                            // the LastUpdated value carried in the report.
                            cdDvdDbRec.Last_updated = System.DateTime.Now;
                            cdDvdDbRec.Cddvd_model = cdDvdRec.CdDvdModel;

                            dc.Torritix_OOBHwCdDvdReports.InsertOnSubmit(cdDvdDbRec);
                            // Adding the row to the system's collection links it to that system,
                            // so its foreign key is set on submit.
                            dbSystemRec.Torritix_OOBHwCdDvdReports.Add(cdDvdDbRec);
                        }
                    }

                    if (report.ColHddInfo != null)
                    {
                        foreach (HddInfo hddRec in report.ColHddInfo)
                        {
                            Torritix_OOBHwHddReports hddDbRec = new Torritix_OOBHwHddReports();

                            hddDbRec.Last_updated = System.DateTime.Now;
                            hddDbRec.Hdd_model = hddRec.HddModel;
                            hddDbRec.Hdd_size = hddRec.HddSize;

                            dc.Torritix_OOBHwHddReports.InsertOnSubmit(hddDbRec);
                            dbSystemRec.Torritix_OOBHwHddReports.Add(hddDbRec);
                        }
                    }

                    if (report.ColMemoryInfo != null)
                    {
                        foreach (MemoryInfo memRec in report.ColMemoryInfo)
                        {
                            Torritix_OOBHwMemoryReports memoryDbRec = new Torritix_OOBHwMemoryReports();

                            memoryDbRec.Last_updated = System.DateTime.Now;                            
                            memoryDbRec.Memory_size = memRec.MemorySize;
                            memoryDbRec.Memory_speed = memRec.MemorySpeed;
                            // The memory type is stored as its byte value. The reader turns it
                            // back into MemoryType with Enum.ToObject.
                            memoryDbRec.Memory_type = (byte)memRec.memoryType;

                            dc.Torritix_OOBHwMemoryReports.InsertOnSubmit(memoryDbRec);
                            dbSystemRec.Torritix_OOBHwMemoryReports.Add(memoryDbRec);
                        }
                    }

                    if (report.ColNetworkDeviceInfo != null)
                    {
                        foreach (NetworkDeviceInfo networkRec in report.ColNetworkDeviceInfo)
                        {
                            Torritix_OOBHwNetworkReports networkDbRec = new Torritix_OOBHwNetworkReports();
                            
                            networkDbRec.Last_updated = System.DateTime.Now;
                            networkDbRec.Device_id = networkRec.DeviceID;                            
                            // Link technology is narrowed to a byte here. The reader assigns
                            // Link_technology directly back to LinkTechnology.
                            networkDbRec.Link_technology = (byte)(networkRec.LinkTechnology);
                            networkDbRec.Max_speed = networkRec.MaxSpeed;
                            networkDbRec.Mac_address = networkRec.MacAddress;
                            networkDbRec.Ip_address = networkRec.IpAddress;

                            dc.Torritix_OOBHwNetworkReports.InsertOnSubmit(networkDbRec);
                            dbSystemRec.Torritix_OOBHwNetworkReports.Add(networkDbRec);
                        }
                    }

                    if (report.ColProcessorInfo != null)
                    {
                        foreach (ProcessorInfo procRec in report.ColProcessorInfo)
                        {
                            Torritix_OOBHwProcessorReports procDbRec = new Torritix_OOBHwProcessorReports();
                            
                            procDbRec.Last_updated = System.DateTime.Now;
                            // The processor type is narrowed to short. The reader copies
                            // Processor_type straight back to ProcessorType.
                            procDbRec.Processor_type = (short)procRec.ProcessorType;
                            procDbRec.Processor_speed = procRec.ProcessorSpeed;

                            dc.Torritix_OOBHwProcessorReports.InsertOnSubmit(procDbRec);
                            dbSystemRec.Torritix_OOBHwProcessorReports.Add(procDbRec);
                        }
                    }

                    // One submit commits all queued deletes and inserts for the inventory
                    // together. Its result is the return value.
                    success = this.submitChanges(dc);
                }
            }

            return success;
        }
        #region Battery Report
        // Adds battery report records to the database. Does not error check the systemRec or colBatteryInfo
        private void addBatteryReportRecords(TorritixAMTPlugin dc, Torritix_OOBSystems systemRec, ICollection<BatteryInfo> colBatteryInfo)
        {
            // Each BatteryInfo becomes one new row. An empty collection adds nothing, and the rows
            // are only queued until the caller submits.
            foreach (BatteryInfo batteryInfo in colBatteryInfo)
            {
                Torritix_OOBBatteryReports batteryRec = new Torritix_OOBBatteryReports();

                // The row is stamped with the local write time. BatteryInfo.LastUpdated is not
                // stored.
                batteryRec.Last_updated = System.DateTime.Now;
                batteryRec.Device_ID = batteryInfo.DeviceID;
                batteryRec.Element_name = batteryInfo.ElementName;
                // Each enum is stored as its byte value. getBatteryInfoFromRecords reverses this
                // with Enum.ToObject.
                batteryRec.Chemistry = (byte)batteryInfo.chemistry;
                batteryRec.Design_capacity = batteryInfo.DesignCapacity;
                batteryRec.Full_charge_capacity = batteryInfo.FullChargeCapacity;
                batteryRec.Op_status = (byte)batteryInfo.OpStatus;
                batteryRec.Health_state = (byte)batteryInfo.healthState;
                batteryRec.Enabled_state = (byte)batteryInfo.enabledState;
                batteryRec.Requested_state = (byte)batteryInfo.requestedState;
                batteryRec.Battery_status = (byte)batteryInfo.batteryStatus;
                batteryRec.Charging_status = (byte)batteryInfo.chargingStatus;
                batteryRec.Charge_remaining = (byte)batteryInfo.ChargeRemaining;

                dc.Torritix_OOBBatteryReports.InsertOnSubmit(batteryRec);
                // Adding the row to the system's battery collection ties it to that system, so its
                // foreign key is filled in on submit.
                systemRec.Torritix_OOBBatteryReports.Add(batteryRec);                    
            }
        }

        /// <summary>
        /// Builds one BatteryInfo per stored row, turning each byte column back into its Battery
        /// enum. This is the inverse of addBatteryReportRecords.
        /// </summary>
        private ICollection<BatteryInfo> getBatteryInfoFromRecords(IEnumerable<Torritix_OOBBatteryReports> reportRecs)
        {
            // An empty input sequence gives an empty, non-null collection.
            ICollection<BatteryInfo> colBatteryInfo = new List<BatteryInfo>();
            BatteryInfo tmpBatteryInfo;
            foreach (Torritix_OOBBatteryReports batteryReport in reportRecs)
            {
                tmpBatteryInfo = new BatteryInfo();
                tmpBatteryInfo.LastUpdated = batteryReport.Last_updated;
                tmpBatteryInfo.DeviceID = batteryReport.Device_ID;
                tmpBatteryInfo.ElementName = batteryReport.Element_name;
                // Enum.ToObject performs no range check, so a stored byte that matches no member
                // still converts to that underlying value.
                tmpBatteryInfo.chemistry = (Battery.Chemistry)System.Enum.ToObject(typeof(Battery.Chemistry), batteryReport.Chemistry);
                tmpBatteryInfo.DesignCapacity = batteryReport.Design_capacity;
                tmpBatteryInfo.FullChargeCapacity = batteryReport.Full_charge_capacity;
                tmpBatteryInfo.OpStatus = (Battery.OperationalStatus)System.Enum.ToObject(typeof(Battery.OperationalStatus), batteryReport.Op_status);
                tmpBatteryInfo.healthState = (Battery.HealthState)System.Enum.ToObject(typeof(Battery.HealthState), batteryReport.Health_state);
                tmpBatteryInfo.enabledState = (Battery.EnabledState)System.Enum.ToObject(typeof(Battery.EnabledState), batteryReport.Enabled_state);
                tmpBatteryInfo.requestedState = (Battery.RequestedState)System.Enum.ToObject(typeof(Battery.RequestedState), batteryReport.Requested_state);
                tmpBatteryInfo.batteryStatus = (Battery.BatteryStatus)System.Enum.ToObject(typeof(Battery.BatteryStatus), batteryReport.Battery_status);
                tmpBatteryInfo.chargingStatus = (Battery.ChargingStatus)System.Enum.ToObject(typeof(Battery.ChargingStatus), batteryReport.Charging_status);
                // Charge remaining is copied without any enum conversion.
                tmpBatteryInfo.ChargeRemaining = batteryReport.Charge_remaining;

                colBatteryInfo.Add(tmpBatteryInfo);
            }
            return colBatteryInfo;
        }
        #endregion

        #region IntelManageability Report
        /// <summary>
        /// Returns the system's one manageability row, or null if there is none. SingleOrDefault
        /// throws when more than one row shares the foreign key.
        /// </summary>
        private Torritix_OOBIntelManageabilityReports getIntelManageabilityReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            return dc.Torritix_OOBIntelManageabilityReports.SingleOrDefault(r => r.Fk_system_id == systemID);
        }                
        #endregion

        #region Provisioning Report
        /// <summary>
        /// Used by the provisioning reader, writer and remover. A system with two rows would make
        /// each of them throw here.
        /// </summary>
        private Torritix_OOBProvisioningReports getProvisioningReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            return dc.Torritix_OOBProvisioningReports.SingleOrDefault(r => r.Fk_system_id == systemID);
        }
        #endregion

        #region BatteryHealth Report
        /// <summary>
        /// Returns a query that has not run yet. Counting and then enumerating it sends two
        /// queries, and the remover passes it straight to DeleteAllOnSubmit.
        /// </summary>
        private IEnumerable<Torritix_OOBBatteryReports> getBatteryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBBatteryReports> reportRecs = dc.Torritix_OOBBatteryReports.Where(report => report.Fk_system_id == systemID);
            return reportRecs;
        }
        #endregion

        #region HardwareInventory Report
        /// <summary>
        /// Each hardware table has its own helper with the same Fk_system_id filter. They feed both
        /// the hardware inventory reader and removeHardwareInventoryReportRecords.
        /// </summary>
        private IEnumerable<Torritix_OOBHwCdDvdReports> getHwCdDvdReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwCdDvdReports> reportRecs = dc.Torritix_OOBHwCdDvdReports.Where(report => report.Fk_system_id == systemID);
            return reportRecs;
        }

        private IEnumerable<Torritix_OOBHwHddReports> getHwHddReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwHddReports> reportRecs = dc.Torritix_OOBHwHddReports.Where(report => report.Fk_system_id == systemID);
            return reportRecs;
        }

        private IEnumerable<Torritix_OOBHwMemoryReports> getHwMemoryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwMemoryReports> reportRecs = dc.Torritix_OOBHwMemoryReports.Where(report => report.Fk_system_id == systemID);
            return reportRecs;
        }

        private IEnumerable<Torritix_OOBHwNetworkReports> getHwNetworkReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwNetworkReports> reportRecs = dc.Torritix_OOBHwNetworkReports.Where(report => report.Fk_system_id == systemID);
            return reportRecs;
        }

        private IEnumerable<Torritix_OOBHwProcessorReports> getHwProcessorReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwProcessorReports> reportRecs = dc.Torritix_OOBHwProcessorReports.Where(report => report.Fk_system_id == systemID);
            return reportRecs;
        }
        #endregion

        #region Remove Reports
        #region BatteryHealth Report
        /// <summary>
        /// Queues deletion of every battery row for the system. Nothing is removed until changes
        /// are submitted, which setContentBatteryHealth does after queuing the replacement rows.
        /// </summary>
        private void removeBatteryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBBatteryReports> reportRecs = this.getBatteryReportRecords(dc, systemID);

            if (reportRecs != null)
            {
                // DeleteAllOnSubmit enumerates the query to find the rows it marks for deletion.
                dc.Torritix_OOBBatteryReports.DeleteAllOnSubmit<Torritix_OOBBatteryReports>(reportRecs);
            }
            // This debug entry is written whether or not any rows matched, and before anything is
            // submitted.
            Log.Write(LogLevelEnum.Debug, "STORG-RBR2: Removed battery reports");
        }
        #endregion

        #region IntelManageability Report
        /// <summary>
        /// Queues deletion of the system's manageability row if one exists. A missing row is not
        /// treated as an error.
        /// </summary>
        private void removeIntelManageabilityReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            Torritix_OOBIntelManageabilityReports rec = this.getIntelManageabilityReportRecord(dc, systemID);

            if (rec != null)
            {
                dc.Torritix_OOBIntelManageabilityReports.DeleteOnSubmit(rec);
            }
            Log.Write(LogLevelEnum.Debug, "STORG-RIR2: Removed manageability report");
        }
        #endregion

        #region Provisioning Report
        /// <summary>
        /// Queues deletion of the system's provisioning row if present. Like the other removers, it
        /// leaves submission to the caller.
        /// </summary>
        private void removeProvisioningReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            Torritix_OOBProvisioningReports rec = this.getProvisioningReportRecord(dc, systemID);

            if (rec != null)
            {
                dc.Torritix_OOBProvisioningReports.DeleteOnSubmit(rec);
            }
            Log.Write(LogLevelEnum.Debug, "STORG-RPR2: Removed provisioning report");
        }
        #endregion

        #region HardwareInventory Report
        /// <summary>
        /// Builds all five hardware queries first, then queues deletion for each table.
        /// setContentHardwareInventory calls this before adding the new rows.
        /// </summary>
        private void removeHardwareInventoryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwCdDvdReports> cdDvdReportRecs = this.getHwCdDvdReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwHddReports> hddReportRecs = this.getHwHddReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwMemoryReports> memoryReportRecs = this.getHwMemoryReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwNetworkReports> networkReportRecs = this.getHwNetworkReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwProcessorReports> processorReportRecs = this.getHwProcessorReportRecords(dc, systemID);

            if (cdDvdReportRecs != null)
            {
                dc.Torritix_OOBHwCdDvdReports.DeleteAllOnSubmit<Torritix_OOBHwCdDvdReports>(cdDvdReportRecs);
            }

            if (hddReportRecs != null)
            {
                dc.Torritix_OOBHwHddReports.DeleteAllOnSubmit<Torritix_OOBHwHddReports>(hddReportRecs);
            }

            if (memoryReportRecs != null)
            {
                dc.Torritix_OOBHwMemoryReports.DeleteAllOnSubmit<Torritix_OOBHwMemoryReports>(memoryReportRecs);
            }

            if (networkReportRecs != null)
            {
                dc.Torritix_OOBHwNetworkReports.DeleteAllOnSubmit<Torritix_OOBHwNetworkReports>(networkReportRecs);
            }

            if (processorReportRecs != null)
            {
                dc.Torritix_OOBHwProcessorReports.DeleteAllOnSubmit<Torritix_OOBHwProcessorReports>(processorReportRecs);
            }

            // Logged after the deletes are queued but before they are committed.
            Log.Write(LogLevelEnum.Debug, "STORG-RHR2: removing hardware inventory report");            
        }
        #endregion 

        /// <summary>
        /// Add a client record for Task<-->System table
        /// </summary>
        /// <param name="dc">DAL connection</param>
        /// <param name="taskRec">Task record</param>
        /// <param name="systemRec">System record</param>
        private void addClientRecord(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec, Torritix_OOBSystems systemRec)
        {
            // Creates the link row between a task and a system. It starts in the TASK_INIT result
            // state with no description or unavailable-attribute list.
            Torritix_OOBClients clientRec = new Torritix_OOBClients();

            clientRec.Result_code = (int)TaskResultCode.TASK_INIT;
            clientRec.Result_description = null;
            clientRec.Result_unavailable_attributes = null;

            // The row is only queued here, and the caller must submit. Adding it to both the
            // system's and the task's collections gives it both foreign keys.
            dc.Torritix_OOBClients.InsertOnSubmit(clientRec);
            systemRec.Torritix_OOBClients.Add(clientRec);
            taskRec.Torritix_OOBClients.Add(clientRec);            
        }

        #endregion    
    }
}

// The LINQ to SQL mapping of the plugin's database, as the designer would generate it from the
// tables of Storage.cs (InitDatabaseScript) and TorritixAMTPlugin.sql.
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class TorritixAMTPlugin : DataContext
    {
        private static readonly MappingSource mappingSource = new AttributeMappingSource();

        partial void OnCreated();

        public TorritixAMTPlugin(string connection) : base(connection, mappingSource)
        {
            OnCreated();
        }

        public TorritixAMTPlugin(IDbConnection connection) : base(ForLinqToSql(connection), mappingSource)
        {
            OnCreated();
        }

        public Table<Torritix_OOBConnections> Torritix_OOBConnections { get { return GetTable<Torritix_OOBConnections>(); } }

        public Table<Torritix_OOBTasks> Torritix_OOBTasks { get { return GetTable<Torritix_OOBTasks>(); } }

        public Table<Torritix_OOBSystems> Torritix_OOBSystems { get { return GetTable<Torritix_OOBSystems>(); } }

        public Table<Torritix_OOBClients> Torritix_OOBClients { get { return GetTable<Torritix_OOBClients>(); } }

        public Table<Torritix_OOBIntelManageabilityConfigs> Torritix_OOBIntelManageabilityConfigs { get { return GetTable<Torritix_OOBIntelManageabilityConfigs>(); } }

        public Table<Torritix_OOBBootConfigs> Torritix_OOBBootConfigs { get { return GetTable<Torritix_OOBBootConfigs>(); } }

        public Table<Torritix_OOBBootDevices> Torritix_OOBBootDevices { get { return GetTable<Torritix_OOBBootDevices>(); } }

        public Table<Torritix_OOBBIOSConfigs> Torritix_OOBBIOSConfigs { get { return GetTable<Torritix_OOBBIOSConfigs>(); } }

        public Table<Torritix_OOBBIOSAttributes> Torritix_OOBBIOSAttributes { get { return GetTable<Torritix_OOBBIOSAttributes>(); } }

        public Table<Torritix_OOBBIOSConfigPasswords> Torritix_OOBBIOSConfigPasswords { get { return GetTable<Torritix_OOBBIOSConfigPasswords>(); } }

        public Table<Torritix_OOBPowerCommands> Torritix_OOBPowerCommands { get { return GetTable<Torritix_OOBPowerCommands>(); } }

        public Table<Torritix_OOBKvmSettings> Torritix_OOBKvmSettings { get { return GetTable<Torritix_OOBKvmSettings>(); } }

        public Table<Torritix_OOBIntelManageabilityReports> Torritix_OOBIntelManageabilityReports { get { return GetTable<Torritix_OOBIntelManageabilityReports>(); } }

        public Table<Torritix_OOBProvisioningReports> Torritix_OOBProvisioningReports { get { return GetTable<Torritix_OOBProvisioningReports>(); } }

        public Table<Torritix_OOBBatteryReports> Torritix_OOBBatteryReports { get { return GetTable<Torritix_OOBBatteryReports>(); } }

        public Table<Torritix_OOBHwProcessorReports> Torritix_OOBHwProcessorReports { get { return GetTable<Torritix_OOBHwProcessorReports>(); } }

        public Table<Torritix_OOBHwMemoryReports> Torritix_OOBHwMemoryReports { get { return GetTable<Torritix_OOBHwMemoryReports>(); } }

        public Table<Torritix_OOBHwHddReports> Torritix_OOBHwHddReports { get { return GetTable<Torritix_OOBHwHddReports>(); } }

        public Table<Torritix_OOBHwCdDvdReports> Torritix_OOBHwCdDvdReports { get { return GetTable<Torritix_OOBHwCdDvdReports>(); } }

        public Table<Torritix_OOBHwNetworkReports> Torritix_OOBHwNetworkReports { get { return GetTable<Torritix_OOBHwNetworkReports>(); } }

        public Table<Torritix_OOBCertificateLocation> Torritix_OOBCertificateLocation { get { return GetTable<Torritix_OOBCertificateLocation>(); } }

        public Table<Torritix_OOBCountryCode> Torritix_OOBCountryCode { get { return GetTable<Torritix_OOBCountryCode>(); } }

        public Table<Torritix_OOBTaskList> Torritix_OOBTaskLists { get { return GetTable<Torritix_OOBTaskList>(); } }

        public Table<v_TORRITIX_AMT_GS_COMPUTER_SYSTEM> v_TORRITIX_AMT_GS_COMPUTER_SYSTEMs { get { return GetTable<v_TORRITIX_AMT_GS_COMPUTER_SYSTEM>(); } }
    }

    [Table(Name = "Torritix_OOBConnections")]
    public partial class Torritix_OOBConnections
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public string Username { get; set; }
        [Column]
        public string Password { get; set; }
        [Column]
        public string Win_username { get; set; }
        [Column]
        public string Win_password { get; set; }
    }

    [Table(Name = "Torritix_OOBTasks")]
    public partial class Torritix_OOBTasks
    {
        private EntitySet<Torritix_OOBClients> _Torritix_OOBClients;
        private EntitySet<Torritix_OOBIntelManageabilityConfigs> _Torritix_OOBIntelManageabilityConfigs;
        private EntitySet<Torritix_OOBBootConfigs> _Torritix_OOBBootConfigs;
        private EntitySet<Torritix_OOBBIOSConfigs> _Torritix_OOBBIOSConfigs;
        private EntitySet<Torritix_OOBBIOSConfigPasswords> _Torritix_OOBBIOSConfigPasswords;
        private EntitySet<Torritix_OOBPowerCommands> _Torritix_OOBPowerCommands;

        public Torritix_OOBTasks()
        {
            _Torritix_OOBClients = new EntitySet<Torritix_OOBClients>(child => child.Torritix_OOBTasks = this, child => child.Torritix_OOBTasks = null);
            _Torritix_OOBIntelManageabilityConfigs = new EntitySet<Torritix_OOBIntelManageabilityConfigs>(child => child.Torritix_OOBTasks = this, child => child.Torritix_OOBTasks = null);
            _Torritix_OOBBootConfigs = new EntitySet<Torritix_OOBBootConfigs>(child => child.Torritix_OOBTasks = this, child => child.Torritix_OOBTasks = null);
            _Torritix_OOBBIOSConfigs = new EntitySet<Torritix_OOBBIOSConfigs>(child => child.Torritix_OOBTasks = this, child => child.Torritix_OOBTasks = null);
            _Torritix_OOBBIOSConfigPasswords = new EntitySet<Torritix_OOBBIOSConfigPasswords>(child => child.Torritix_OOBTasks = this, child => child.Torritix_OOBTasks = null);
            _Torritix_OOBPowerCommands = new EntitySet<Torritix_OOBPowerCommands>(child => child.Torritix_OOBTasks = this, child => child.Torritix_OOBTasks = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public byte Type { get; set; }
        [Column(CanBeNull = false)]
        public string Description { get; set; }
        [Column]
        public string Client_name { get; set; }
        [Column]
        public DateTime Scheduled_time { get; set; }
        [Column]
        public byte? Run_now { get; set; }
        [Column]
        public int? Execution_time { get; set; }
        [Column]
        public byte Status { get; set; }

        [Association(Storage = "_Torritix_OOBClients", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBClients> Torritix_OOBClients { get { return _Torritix_OOBClients; } set { _Torritix_OOBClients.Assign(value); } }

        [Association(Storage = "_Torritix_OOBIntelManageabilityConfigs", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBIntelManageabilityConfigs> Torritix_OOBIntelManageabilityConfigs { get { return _Torritix_OOBIntelManageabilityConfigs; } set { _Torritix_OOBIntelManageabilityConfigs.Assign(value); } }

        [Association(Storage = "_Torritix_OOBBootConfigs", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBBootConfigs> Torritix_OOBBootConfigs { get { return _Torritix_OOBBootConfigs; } set { _Torritix_OOBBootConfigs.Assign(value); } }

        [Association(Storage = "_Torritix_OOBBIOSConfigs", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBBIOSConfigs> Torritix_OOBBIOSConfigs { get { return _Torritix_OOBBIOSConfigs; } set { _Torritix_OOBBIOSConfigs.Assign(value); } }

        [Association(Storage = "_Torritix_OOBBIOSConfigPasswords", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBBIOSConfigPasswords> Torritix_OOBBIOSConfigPasswords { get { return _Torritix_OOBBIOSConfigPasswords; } set { _Torritix_OOBBIOSConfigPasswords.Assign(value); } }

        [Association(Storage = "_Torritix_OOBPowerCommands", ThisKey = "Pk_id", OtherKey = "Fk_task_id")]
        public EntitySet<Torritix_OOBPowerCommands> Torritix_OOBPowerCommands { get { return _Torritix_OOBPowerCommands; } set { _Torritix_OOBPowerCommands.Assign(value); } }
    }

    [Table(Name = "Torritix_OOBSystems")]
    public partial class Torritix_OOBSystems
    {
        private EntitySet<Torritix_OOBClients> _Torritix_OOBClients;
        private EntitySet<Torritix_OOBIntelManageabilityReports> _Torritix_OOBIntelManageabilityReports;
        private EntitySet<Torritix_OOBProvisioningReports> _Torritix_OOBProvisioningReports;
        private EntitySet<Torritix_OOBBatteryReports> _Torritix_OOBBatteryReports;
        private EntitySet<Torritix_OOBHwCdDvdReports> _Torritix_OOBHwCdDvdReports;
        private EntitySet<Torritix_OOBHwHddReports> _Torritix_OOBHwHddReports;
        private EntitySet<Torritix_OOBHwMemoryReports> _Torritix_OOBHwMemoryReports;
        private EntitySet<Torritix_OOBHwNetworkReports> _Torritix_OOBHwNetworkReports;
        private EntitySet<Torritix_OOBHwProcessorReports> _Torritix_OOBHwProcessorReports;

        public Torritix_OOBSystems()
        {
            _Torritix_OOBClients = new EntitySet<Torritix_OOBClients>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBIntelManageabilityReports = new EntitySet<Torritix_OOBIntelManageabilityReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBProvisioningReports = new EntitySet<Torritix_OOBProvisioningReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBBatteryReports = new EntitySet<Torritix_OOBBatteryReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBHwCdDvdReports = new EntitySet<Torritix_OOBHwCdDvdReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBHwHddReports = new EntitySet<Torritix_OOBHwHddReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBHwMemoryReports = new EntitySet<Torritix_OOBHwMemoryReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBHwNetworkReports = new EntitySet<Torritix_OOBHwNetworkReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
            _Torritix_OOBHwProcessorReports = new EntitySet<Torritix_OOBHwProcessorReports>(child => child.Torritix_OOBSystems = this, child => child.Torritix_OOBSystems = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column(CanBeNull = false)]
        public string Network_address { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column]
        public byte? Initialized { get; set; }
        [Column]
        public string Service_tag { get; set; }
        [Column]
        public string Asset_tag { get; set; }
        [Column]
        public string Host { get; set; }
        [Column]
        public string Domain { get; set; }
        [Column]
        public string Fw_version { get; set; }
        [Column]
        public string Bios_version { get; set; }
        [Column]
        public string Machine_model { get; set; }
        [Column]
        public byte? Machine_type { get; set; }
        [Column]
        public string Os_name { get; set; }

        [Association(Storage = "_Torritix_OOBClients", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBClients> Torritix_OOBClients { get { return _Torritix_OOBClients; } set { _Torritix_OOBClients.Assign(value); } }

        [Association(Storage = "_Torritix_OOBIntelManageabilityReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBIntelManageabilityReports> Torritix_OOBIntelManageabilityReports { get { return _Torritix_OOBIntelManageabilityReports; } set { _Torritix_OOBIntelManageabilityReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBProvisioningReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBProvisioningReports> Torritix_OOBProvisioningReports { get { return _Torritix_OOBProvisioningReports; } set { _Torritix_OOBProvisioningReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBBatteryReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBBatteryReports> Torritix_OOBBatteryReports { get { return _Torritix_OOBBatteryReports; } set { _Torritix_OOBBatteryReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBHwCdDvdReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwCdDvdReports> Torritix_OOBHwCdDvdReports { get { return _Torritix_OOBHwCdDvdReports; } set { _Torritix_OOBHwCdDvdReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBHwHddReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwHddReports> Torritix_OOBHwHddReports { get { return _Torritix_OOBHwHddReports; } set { _Torritix_OOBHwHddReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBHwMemoryReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwMemoryReports> Torritix_OOBHwMemoryReports { get { return _Torritix_OOBHwMemoryReports; } set { _Torritix_OOBHwMemoryReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBHwNetworkReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwNetworkReports> Torritix_OOBHwNetworkReports { get { return _Torritix_OOBHwNetworkReports; } set { _Torritix_OOBHwNetworkReports.Assign(value); } }

        [Association(Storage = "_Torritix_OOBHwProcessorReports", ThisKey = "Pk_id", OtherKey = "Fk_system_id")]
        public EntitySet<Torritix_OOBHwProcessorReports> Torritix_OOBHwProcessorReports { get { return _Torritix_OOBHwProcessorReports; } set { _Torritix_OOBHwProcessorReports.Assign(value); } }
    }

    [Table(Name = "Torritix_OOBClients")]
    public partial class Torritix_OOBClients
    {
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_task_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public int Result_code { get; set; }
        [Column]
        public string Result_description { get; set; }
        [Column]
        public string Result_unavailable_attributes { get; set; }

        [Association(Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return _Torritix_OOBTasks.Entity; }
            set
            {
                _Torritix_OOBTasks.Entity = value;
                Fk_task_id = value == null ? default(int) : value.Pk_id;
            }
        }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBIntelManageabilityConfigs")]
    public partial class Torritix_OOBIntelManageabilityConfigs
    {
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_task_id { get; set; }
        [Column]
        public byte? Desktop_power_pkg { get; set; }
        [Column]
        public byte? Mobile_power_pkg { get; set; }

        [Association(Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return _Torritix_OOBTasks.Entity; }
            set
            {
                _Torritix_OOBTasks.Entity = value;
                Fk_task_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBBootConfigs")]
    public partial class Torritix_OOBBootConfigs
    {
        private EntitySet<Torritix_OOBBootDevices> _Torritix_OOBBootDevices;
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        public Torritix_OOBBootConfigs()
        {
            _Torritix_OOBBootDevices = new EntitySet<Torritix_OOBBootDevices>(child => child.Torritix_OOBBootConfigs = this, child => child.Torritix_OOBBootConfigs = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_task_id { get; set; }
        [Column]
        public byte Persistence { get; set; }
        [Column]
        public byte Continue_on_error { get; set; }
        [Column]
        public byte Reboot { get; set; }

        [Association(Storage = "_Torritix_OOBBootDevices", ThisKey = "Pk_id", OtherKey = "Fk_boot_config_id")]
        public EntitySet<Torritix_OOBBootDevices> Torritix_OOBBootDevices { get { return _Torritix_OOBBootDevices; } set { _Torritix_OOBBootDevices.Assign(value); } }

        [Association(Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return _Torritix_OOBTasks.Entity; }
            set
            {
                _Torritix_OOBTasks.Entity = value;
                Fk_task_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBBootDevices")]
    public partial class Torritix_OOBBootDevices
    {
        private EntityRef<Torritix_OOBBootConfigs> _Torritix_OOBBootConfigs;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_boot_config_id { get; set; }
        [Column]
        public byte Boot_device { get; set; }
        [Column]
        public byte Boot_order { get; set; }

        [Association(Storage = "_Torritix_OOBBootConfigs", ThisKey = "Fk_boot_config_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBBootConfigs Torritix_OOBBootConfigs
        {
            get { return _Torritix_OOBBootConfigs.Entity; }
            set
            {
                _Torritix_OOBBootConfigs.Entity = value;
                Fk_boot_config_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBBIOSConfigs")]
    public partial class Torritix_OOBBIOSConfigs
    {
        private EntitySet<Torritix_OOBBIOSAttributes> _Torritix_OOBBIOSAttributes;
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        public Torritix_OOBBIOSConfigs()
        {
            _Torritix_OOBBIOSAttributes = new EntitySet<Torritix_OOBBIOSAttributes>(child => child.Torritix_OOBBIOSConfigs = this, child => child.Torritix_OOBBIOSConfigs = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_task_id { get; set; }
        [Column]
        public byte Continue_on_error { get; set; }
        [Column]
        public byte Continue_on_unavailable_bios_attribute { get; set; }
        [Column]
        public byte Reboot { get; set; }

        [Association(Storage = "_Torritix_OOBBIOSAttributes", ThisKey = "Pk_id", OtherKey = "Fk_bios_config_id")]
        public EntitySet<Torritix_OOBBIOSAttributes> Torritix_OOBBIOSAttributes { get { return _Torritix_OOBBIOSAttributes; } set { _Torritix_OOBBIOSAttributes.Assign(value); } }

        [Association(Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return _Torritix_OOBTasks.Entity; }
            set
            {
                _Torritix_OOBTasks.Entity = value;
                Fk_task_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBBIOSAttributes")]
    public partial class Torritix_OOBBIOSAttributes
    {
        private EntityRef<Torritix_OOBBIOSConfigs> _Torritix_OOBBIOSConfigs;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_bios_config_id { get; set; }
        [Column(CanBeNull = false)]
        public string Attribute_name { get; set; }
        [Column(CanBeNull = false)]
        public string Attribute_value { get; set; }

        [Association(Storage = "_Torritix_OOBBIOSConfigs", ThisKey = "Fk_bios_config_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBBIOSConfigs Torritix_OOBBIOSConfigs
        {
            get { return _Torritix_OOBBIOSConfigs.Entity; }
            set
            {
                _Torritix_OOBBIOSConfigs.Entity = value;
                Fk_bios_config_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBBIOSConfigPasswords")]
    public partial class Torritix_OOBBIOSConfigPasswords
    {
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_task_id { get; set; }
        [Column]
        public byte Admin_password_set { get; set; }
        [Column]
        public string Admin_password { get; set; }
        [Column]
        public byte Admin_password_length_set { get; set; }
        [Column]
        public byte? Admin_password_min { get; set; }
        [Column]
        public byte? Admin_password_max { get; set; }
        [Column]
        public byte? Admin_password_clear { get; set; }
        [Column]
        public byte System_password_set { get; set; }
        [Column]
        public string System_password { get; set; }
        [Column]
        public byte System_password_length_set { get; set; }
        [Column]
        public byte? System_password_min { get; set; }
        [Column]
        public byte? System_password_max { get; set; }
        [Column]
        public byte? System_password_clear { get; set; }
        [Column]
        public byte Continue_on_error { get; set; }
        [Column]
        public byte Reboot { get; set; }

        [Association(Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return _Torritix_OOBTasks.Entity; }
            set
            {
                _Torritix_OOBTasks.Entity = value;
                Fk_task_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBPowerCommands")]
    public partial class Torritix_OOBPowerCommands
    {
        private EntityRef<Torritix_OOBTasks> _Torritix_OOBTasks;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_task_id { get; set; }
        [Column]
        public byte Power_command { get; set; }

        [Association(Storage = "_Torritix_OOBTasks", ThisKey = "Fk_task_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBTasks Torritix_OOBTasks
        {
            get { return _Torritix_OOBTasks.Entity; }
            set
            {
                _Torritix_OOBTasks.Entity = value;
                Fk_task_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBKvmSettings")]
    public partial class Torritix_OOBKvmSettings
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public byte Default_video_screen { get; set; }
        [Column]
        public byte User_consent { get; set; }
        [Column]
        public short User_consent_timeout { get; set; }
        [Column]
        public short Session_timeout { get; set; }
    }

    [Table(Name = "Torritix_OOBIntelManageabilityReports")]
    public partial class Torritix_OOBIntelManageabilityReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column]
        public byte Management_type { get; set; }
        [Column]
        public byte User_consent { get; set; }
        [Column]
        public short User_consent_timeout { get; set; }
        [Column]
        public byte Kvm_enabled { get; set; }
        [Column]
        public byte Sol_enabled { get; set; }
        [Column]
        public byte Ider_enabled { get; set; }
        [Column]
        public byte Power_package { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBProvisioningReports")]
    public partial class Torritix_OOBProvisioningReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column]
        public byte? Mode { get; set; }
        [Column]
        public string Ip_address { get; set; }
        [Column]
        public string Fqdn { get; set; }
        [Column]
        public DateTime? Prov_date { get; set; }
        [Column]
        public byte? Dns { get; set; }
        [Column]
        public byte? Host_initiated { get; set; }
        [Column]
        public string Hash_data { get; set; }
        [Column]
        public byte? Hash_algorithm { get; set; }
        [Column]
        public byte? Is_default { get; set; }
        [Column]
        public string Ca_serial_number { get; set; }
        [Column]
        public byte? Time_validity_pass { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBBatteryReports")]
    public partial class Torritix_OOBBatteryReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column(CanBeNull = false)]
        public string Device_ID { get; set; }
        [Column]
        public string Element_name { get; set; }
        [Column]
        public byte Chemistry { get; set; }
        [Column]
        public int Design_capacity { get; set; }
        [Column]
        public int Full_charge_capacity { get; set; }
        [Column]
        public byte Op_status { get; set; }
        [Column]
        public byte Health_state { get; set; }
        [Column]
        public byte Enabled_state { get; set; }
        [Column]
        public byte Requested_state { get; set; }
        [Column]
        public byte Battery_status { get; set; }
        [Column]
        public byte Charging_status { get; set; }
        [Column]
        public byte Charge_remaining { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBHwProcessorReports")]
    public partial class Torritix_OOBHwProcessorReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column]
        public short Processor_type { get; set; }
        [Column]
        public int Processor_speed { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBHwMemoryReports")]
    public partial class Torritix_OOBHwMemoryReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column]
        public int Memory_size { get; set; }
        [Column]
        public int Memory_speed { get; set; }
        [Column]
        public byte Memory_type { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBHwHddReports")]
    public partial class Torritix_OOBHwHddReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column(CanBeNull = false)]
        public string Hdd_model { get; set; }
        [Column]
        public int Hdd_size { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBHwCdDvdReports")]
    public partial class Torritix_OOBHwCdDvdReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column(CanBeNull = false)]
        public string Cddvd_model { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBHwNetworkReports")]
    public partial class Torritix_OOBHwNetworkReports
    {
        private EntityRef<Torritix_OOBSystems> _Torritix_OOBSystems;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Pk_id { get; set; }
        [Column]
        public int Fk_system_id { get; set; }
        [Column]
        public DateTime Last_updated { get; set; }
        [Column(CanBeNull = false)]
        public string Device_id { get; set; }
        [Column]
        public byte Link_technology { get; set; }
        [Column]
        public int Max_speed { get; set; }
        [Column(CanBeNull = false)]
        public string Mac_address { get; set; }
        [Column(CanBeNull = false)]
        public string Ip_address { get; set; }

        [Association(Storage = "_Torritix_OOBSystems", ThisKey = "Fk_system_id", OtherKey = "Pk_id", IsForeignKey = true)]
        public Torritix_OOBSystems Torritix_OOBSystems
        {
            get { return _Torritix_OOBSystems.Entity; }
            set
            {
                _Torritix_OOBSystems.Entity = value;
                Fk_system_id = value == null ? default(int) : value.Pk_id;
            }
        }
    }

    [Table(Name = "Torritix_OOBCertificateLocation")]
    public partial class Torritix_OOBCertificateLocation
    {
        [Column]
        public int? ID { get; set; }
        [Column]
        public string IntermediateCA { get; set; }
        [Column]
        public string SSLCertificatePath { get; set; }
    }

    [Table(Name = "Torritix_OOBCountryCode")]
    public partial class Torritix_OOBCountryCode
    {
        [Column]
        public int? ID { get; set; }
        [Column]
        public string CountryCode { get; set; }
        [Column]
        public string CountryName { get; set; }
    }

    [Table(Name = "Torritix_OOBTaskList")]
    public partial class Torritix_OOBTaskList
    {
        [Column]
        public int? CategoryID { get; set; }
        [Column]
        public string Task { get; set; }
        [Column(CanBeNull = false)]
        public string Description { get; set; }
        [Column]
        public string Status { get; set; }
        [Column]
        public string Client { get; set; }
        [Column]
        public string Selected { get; set; }
        [Column]
        public string ScheduledTime { get; set; }
    }

    [Table(Name = "v_TORRITIX_AMT_GS_COMPUTER_SYSTEM")]
    public partial class v_TORRITIX_AMT_GS_COMPUTER_SYSTEM
    {
        [Column]
        public string DomainName { get; set; }
        [Column]
        public string Model { get; set; }
        [Column]
        public string HostName { get; set; }
        [Column]
        public string ServiceTag { get; set; }
        [Column]
        public string OSName { get; set; }
    }
}

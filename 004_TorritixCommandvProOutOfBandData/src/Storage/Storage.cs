/*
 * Holds the SQL text that the Storage class runs against SQL Server to build and upgrade the
 * database for out-of-band management data: network connections, tasks, managed systems, per-task
 * configurations and per-system reports. InitDatabaseScript creates any tables that are missing.
 * The upgrade scripts change tables that already exist so that they match that script, and they
 * are written so they can run again without error. A one-row version table marks the schema level.
 * A separate view and index read systems from configuration-management inventory tables. The
 * version table and that view are kept apart from the main script, each with its own create and
 * check statements.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Data.SqlServerCe;
using Microsoft.Win32;
using Torritix.Command.vProOutOfBand.Data.Connections;
using Torritix.Command.vProOutOfBand.Data.Reports.Battery;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Systems;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Data.Tasks.BIOS;
namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        /// <summary>
        /// Returns a single row with three columns, VERSION, LEVEL and EDITION, taken from the SQL
        /// Server built-in SERVERPROPERTY. Each value comes back as sql_variant, so a reader gets
        /// it as an object and must convert it before treating it as a string. The query reads only
        /// server metadata and touches no table, so it gives the same answer whether or not the
        /// tables below exist.
        /// </summary>
        private const string GetDatabaseVersion = "SELECT SERVERPROPERTY('PRODUCTVERSION') AS VERSION, SERVERPROPERTY('PRODUCTLEVEL') AS LEVEL, SERVERPROPERTY('EDITION') as EDITION";
        /// <summary>
        /// Returns 0 when the version table is absent. INFORMATION_SCHEMA.TABLES is filtered only
        /// by name, so a table with this name in any schema of the current database is counted, and
        /// the result can be greater than 1. Any nonzero value therefore means the table exists.
        /// Whether the name match is case-sensitive depends on the database collation.
        /// </summary>
        private const string CheckDatabaseVersionSql = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'TORRITIX_OOB_VERSION'";
        /// <summary>
        /// Has no existence guard, so it fails if TORRITIX_OOB_VERSION is already there.
        /// CheckDatabaseVersionSql is the query that tells whether it is needed. The single column
        /// is NOT NULL and has no primary key or unique constraint, so the database itself does not
        /// limit the table to one row.
        /// </summary>
        private const string CreateVersionTableSql = "CREATE TABLE TORRITIX_OOB_VERSION ( version int NOT NULL )";
        /// <summary>
        /// Supplies no column list, so it relies on the table having exactly the one int column
        /// that CreateVersionTableSql declares. It inserts the literal 1. Because nothing in the
        /// table prevents duplicates, each run adds another row with the value 1. It can only
        /// succeed after the version table has been created.
        /// </summary>
        private const string SetVersionRow = "INSERT INTO TORRITIX_OOB_VERSION values (1)";
        /// <summary>
        /// The IF EXISTS guard turns the drop into a no-op when the view is absent, so it works on
        /// a fresh database and on repeated runs. This text is kept separate from
        /// CreateSCCMSystemsViewSql because SQL Server requires CREATE VIEW to be the first
        /// statement in its batch, so the drop and the create cannot be sent as one command.
        /// </summary>
        private const string DropSCCMSystemsViewSql =
            @"
        IF EXISTS (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME = 'v_TORRITIX_AMT_GS_COMPUTER_SYSTEM')
        DROP VIEW v_TORRITIX_AMT_GS_COMPUTER_SYSTEM
        ";

        /// <summary>
        /// The view reads configuration-management inventory tables (Computer_System_DATA,
        /// System_Enclosure_DATA, system_DISC) and must be created in a database that contains
        /// them. It keeps only active discovery records with amtstatus0 of 3 or 4, a manufacturer
        /// starting with 'Torritix', and the enclosure instance tagged 'System Enclosure 0'. The
        /// enclosure join uses both MachineID and InstanceKey, so a machine with several enclosure
        /// rows yields one row per matching instance. CREATE VIEW fails if the view exists, so
        /// DropSCCMSystemsViewSql must run first.
        /// </summary>
        private const string CreateSCCMSystemsViewSql = "CREATE VIEW [dbo].[v_TORRITIX_AMT_GS_COMPUTER_SYSTEM] AS SELECT cs.Domain00 as DomainName, cs.Model00 as Model, cs.Name00 as HostName, ed.SerialNumber00 as ServiceTag, sd.Operating_System_Name_and0 as OSName FROM [Computer_System_DATA] cs INNER JOIN [System_Enclosure_DATA] ed on cs.MachineID = ed.MachineID and cs.InstanceKey = ed.InstanceKey INNER JOIN [system_DISC] sd on cs.MachineId = sd.ItemKey WHERE ( sd.amtstatus0 = 3  OR sd.amtstatus0 = 4)  AND sd.Active0 = 1 AND cs.Manufacturer00 LIKE 'Torritix%' AND ed.Tag00 = 'System Enclosure 0'";

        /// <summary>
        /// Indexes Computer_System_DATA on Manufacturer00 and includes MachineID, InstanceKey,
        /// Domain00, Model00 and Name00, which are exactly the columns the view reads from that
        /// table. The view's LIKE 'Torritix%' filter is a fixed-prefix match, so it can seek on
        /// this key. The join and output columns are then served from the index without looking up
        /// the base rows. The statement has no existence check, so running it when the index
        /// already exists fails with a duplicate-name error.
        /// </summary>
        private const string CreateSCCMSystemTableIndexes = "CREATE NONCLUSTERED INDEX TORRITIX_OOB_COMPUTER_SYSTEM_DATA ON dbo.Computer_System_DATA ([Manufacturer00]) INCLUDE ([MachineID],[InstanceKey],[Domain00],[Model00],[Name00])";

        /// <summary>
        /// Drops whatever CHECK constraint currently sits on Torritix_OOBPowerCommands and then
        /// adds the named CK_Torritix_OOBPowerCommands_Power_Command constraint allowing
        /// power_command 1 through 5. The lookup uses sys.sysobjects with xtype 'C' and keeps the
        /// name from the last row the SELECT assigns, so with more than one check constraint on the
        /// table only one of them is dropped. If the table does not exist, OBJECT_ID returns NULL,
        /// no constraint name is found, and the final ALTER TABLE fails. The statements are built
        /// as strings and run through EXEC because ALTER TABLE cannot take the constraint name as a
        /// variable. Dropping first lets the script run again without a duplicate-name error on the
        /// fixed constraint name.
        /// </summary>
        private const string ModifyPowerCommandConstraintOfPowerCommandsTableScript =
            @"
        DECLARE @constraintname nvarchar(128), @sqlcommand nvarchar(512), @tablename nvarchar(128)
        SET @tablename = 'Torritix_OOBPowerCommands'
        SELECT @constraintname = name FROM sys.sysobjects WHERE xtype='C' AND parent_obj = OBJECT_ID(@tablename)
        IF NOT @constraintname IS NULL
        BEGIN
            SELECT @sqlcommand = 'ALTER TABLE ' + @tablename + ' DROP CONSTRAINT ' + @constraintname
            EXEC(@sqlcommand)
        END
        SELECT @sqlcommand = 'ALTER TABLE ' + @tablename + ' ADD CONSTRAINT CK_Torritix_OOBPowerCommands_Power_Command CHECK (power_command >= 1 and power_command <= 5)'
        EXEC(@sqlcommand)
        ";

        /// <summary>
        /// Adds os_name to Torritix_OOBSystems only when the table exists and the column is
        /// missing, so it is a no-op on a fresh database built by InitDatabaseScript, which already
        /// declares os_name VARCHAR(256). Both the column name and the size must stay in step with
        /// that CREATE TABLE, or upgraded and fresh databases will differ. The column is nullable
        /// because existing rows have no value for it.
        /// </summary>
        private const string AddOSNameToTorritixOOBSystemsTable =
            @"
        DECLARE @tableName NVARCHAR(64), @columnName NVARCHAR(64), @sqlCommand NVARCHAR(256)
        SET @tableName = 'Torritix_OOBSystems'
        SET @columnName='os_name'
        IF (OBJECT_ID(@tableName, 'Table') IS NOT NULL) AND (NOT EXISTS(SELECT * FROM sys.columns WHERE name = @columnName AND object_id = OBJECT_ID(@tableName)))
        BEGIN
	        SELECT @sqlCommand = 'ALTER TABLE ' + @tableName + ' ADD ' + @columnName + ' VARCHAR(256) NULL'
	        EXEC(@sqlCommand)
        END
        ";

        /// <summary>
        /// Removes a CHECK constraint from Torritix_OOBHwMemoryReports so memory_type is no longer
        /// range-limited. As in the power-command script, only the name picked last by the SELECT
        /// assignment is dropped. When no check constraint exists, the script does nothing, so it
        /// can be run repeatedly. No replacement constraint is added, so any tinyint value from 0
        /// to 255 is accepted afterwards.
        /// </summary>
        private const string DropMemoryTypeConstraintFromHwMemoryReportsTableScript =
            @"
        DECLARE @constraintname nvarchar(128), @sqlcommand nvarchar(512), @tablename nvarchar(128)
        SET @tablename = 'Torritix_OOBHwMemoryReports'
        SELECT @constraintname = name FROM sys.sysobjects WHERE xtype='C' AND parent_obj = OBJECT_ID(@tablename)
        IF NOT @constraintname IS NULL
        BEGIN
            SELECT @sqlcommand = 'ALTER TABLE ' + @tablename + ' DROP CONSTRAINT ' + @constraintname
            EXEC(@sqlcommand)
        END
        ";

        /// <summary>
        /// Each CREATE TABLE sits inside an IF OBJECT_ID(..., 'Table') IS NULL block, so a rerun
        /// creates only the missing tables and never changes existing ones. Column and constraint
        /// changes to existing tables therefore need the separate upgrade scripts. Tables are
        /// created in dependency order: for example, Clients comes after both Tasks and Systems,
        /// which it references. The unique indexes sit inside the same blocks, so they are built
        /// only together with a new table. Clients allows one row per task and system pair, and the
        /// MEBx and provisioning reports allow one row per system, while the battery and hardware
        /// reports allow many. Every CHECK constraint is unnamed except the power-command one,
        /// which is why the upgrade scripts look constraint names up.
        /// </summary>
        private const string InitDatabaseScript =
@"
        IF OBJECT_ID('Torritix_OOBConnections', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBConnections
        --- Description:	Network connection parameters.
        ---
        CREATE TABLE Torritix_OOBConnections (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        username			varchar(64),
	        password			varchar(512),
	        win_username        varchar(64),
	        win_password		varchar(512)
        );
        END

        IF OBJECT_ID('Torritix_OOBTasks', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBTasks
        --- Description:	Out-of-band management tasks.
        ---
        CREATE TABLE Torritix_OOBTasks (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        type				tinyint			NOT NULL,
	        description			varchar(64)		NOT NULL,
	        client_name         varchar(64),
	        scheduled_time		datetime		NOT NULL,
            run_now             tinyint,
	        execution_time		int,
	        status				tinyint			NOT NULL,
        	
	        CHECK (type >= 1 and type <= 12),
            CHECK (run_now >= 0 and run_now <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBSystems', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBSystems
        --- Description:	Intel AMT enabled systems (Torritix client machines).
        ---
        CREATE TABLE Torritix_OOBSystems (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        network_address		varchar(256)	NOT NULL,
	        last_updated		datetime        NOT NULL,
            initialized         tinyint,
	        service_tag			varchar(32),
	        asset_tag			varchar(64),
	        host				varchar(32),
	        domain				varchar(64),
	        fw_version			varchar(32),
	        bios_version		varchar(32),
	        machine_model		varchar(64),
	        machine_type		tinyint,
	        os_name         	varchar(256),
        	
	        CHECK (initialized >= 0 and initialized <= 1),
	        CHECK (machine_type >= 0 and machine_type <= 4)
        );

        CREATE UNIQUE NONCLUSTERED INDEX Torritix_OOBSystems_network_address ON Torritix_OOBSystems( network_address )

        END

        IF OBJECT_ID('Torritix_OOBClients', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBClients
        --- Description:	Clients targeted by a specific task.
        ---
        CREATE TABLE Torritix_OOBClients (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        result_code			int				NOT NULL,
	        result_description	varchar(256)    NULL,
            result_unavailable_attributes varchar(256) NULL,
        	
	        CHECK (result_code >= 0 and result_code <= 11)
        );

        CREATE UNIQUE NONCLUSTERED INDEX Torritix_OOBClients_task_id_system_id ON Torritix_OOBClients( fk_task_id, fk_system_id )

        END

        IF OBJECT_ID('Torritix_OOBIntelManageabilityConfigs', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBIntelManageabilityConfigs
        --- Description:	Management Engine BIOS Extension (MEBx) configurations.
        ---
        CREATE TABLE Torritix_OOBIntelManageabilityConfigs (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        desktop_power_pkg	tinyint,
	        mobile_power_pkg	tinyint,

	        CHECK (desktop_power_pkg >= 0 and desktop_power_pkg <= 7),
	        CHECK (mobile_power_pkg >= 0 and mobile_power_pkg <= 5)
        );
        END

        IF OBJECT_ID('Torritix_OOBBootConfigs', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBootConfigs
        --- Description:	Boot order configurations.
        ---
        CREATE TABLE Torritix_OOBBootConfigs (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        persistence			tinyint			NOT NULL,
	        continue_on_error	tinyint			NOT NULL,
	        reboot				tinyint			NOT NULL,
        	
	        CHECK (persistence >= 1 and persistence <= 2),	
	        CHECK (continue_on_error >= 0 and continue_on_error <= 1),
	        CHECK (reboot >= 0 and reboot <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBBootDevices', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBootDevices
        --- Description:	Available boot devices (boot sources).
        ---
        CREATE TABLE Torritix_OOBBootDevices (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_boot_config_id	int				NOT NULL  REFERENCES Torritix_OOBBootConfigs(pk_id),
	        boot_device			tinyint			NOT NULL,
	        boot_order			tinyint			NOT NULL,
        	
	        CHECK (boot_device >= 1 and boot_device <= 5),
	        CHECK (boot_order >= 0)
        );
        END

        IF OBJECT_ID('Torritix_OOBBIOSConfigs', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBIOSConfigs
        --- Description:	BIOS configurations.
        ---
        CREATE TABLE Torritix_OOBBIOSConfigs (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        continue_on_error	tinyint			NOT NULL,
            continue_on_unavailable_bios_attribute tinyint NOT NULL,
	        reboot				tinyint			NOT NULL,
        	
	        CHECK (continue_on_error >= 0 and continue_on_error <= 1),
            CHECK (continue_on_unavailable_bios_attribute BETWEEN 0 and 1),
	        CHECK (reboot >= 0 and reboot <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBBIOSAttributes', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBIOSAttributes
        --- Description:	BIOS attributes to be changed via Torritix_OOBBIOSConfigs.
        ---
        CREATE TABLE Torritix_OOBBIOSAttributes (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_bios_config_id	int				NOT NULL  REFERENCES Torritix_OOBBIOSConfigs(pk_id),
	        attribute_name		varchar(64)		NOT NULL,
	        attribute_value		varchar(64)		NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBBIOSConfigPasswords', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBIOSConfigPasswords
        --- Description:	BIOS password configurations.
        ---
        CREATE TABLE Torritix_OOBBIOSConfigPasswords (
	        pk_id				        int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			        int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
            admin_password_set          tinyint         NOT NULL,
	        admin_password		        varchar(512),
            admin_password_length_set   tinyint         NOT NULL,
	        admin_password_min          tinyint,
	        admin_password_max      	tinyint,
            admin_password_clear        tinyint,
            system_password_set         tinyint         NOT NULL,
	        system_password		        varchar(512),
            system_password_length_set  tinyint         NOT NULL,
	        system_password_min         tinyint,
	        system_password_max	        tinyint,
            system_password_clear       tinyint,
	        continue_on_error	        tinyint			NOT NULL,
	        reboot				        tinyint			NOT NULL,
        	
	        CHECK (admin_password_set >= 0 and admin_password_set <= 1),
	        CHECK (admin_password_length_set >= 0 and admin_password_length_set <= 1),
	        CHECK (admin_password_min >= 0 and admin_password_min <= 32),
	        CHECK (admin_password_max >= 0 and admin_password_max <= 32),
	        CHECK (admin_password_max >= admin_password_min),
            CHECK (admin_password_clear BETWEEN 0 and 1),
	        CHECK (system_password_set >= 0 and system_password_set <= 1),
	        CHECK (system_password_length_set >= 0 and system_password_length_set <= 1),
	        CHECK (system_password_min >= 0 and system_password_min <= 32),
	        CHECK (system_password_max >= 0 and system_password_max <= 32),
	        CHECK (system_password_max >= system_password_min),
            CHECK (system_password_clear BETWEEN 0 and 1),
	        CHECK (continue_on_error >= 0 and continue_on_error <= 1),
	        CHECK (reboot >= 0 and reboot <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBPowerCommands', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBPowerCommands
        --- Description:	Power management commands.
        ---
        CREATE TABLE Torritix_OOBPowerCommands (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        power_command		tinyint			NOT NULL,
        	
            CONSTRAINT CK_Torritix_OOBPowerCommands_Power_Command CHECK (power_command >= 1 and power_command <= 5)
        );
        END

        IF OBJECT_ID('Torritix_OOBKvmSettings', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBKvmSettings
        --- Description:	Remote KVM session settings.
        ---
        CREATE TABLE Torritix_OOBKvmSettings (
	        pk_id					int				NOT NULL  IDENTITY  PRIMARY KEY,
	        default_video_screen	tinyint			NOT NULL,
	        user_consent        	tinyint 		NOT NULL,
	        user_consent_timeout	smallint		NOT NULL,
	        session_timeout			smallint		NOT NULL,
        	
	        CHECK (default_video_screen >= 0 and default_video_screen <= 1),
	        CHECK (user_consent >= 0 and user_consent <= 1),
	        CHECK (user_consent_timeout >= 0 and user_consent_timeout <= 4095),
	        CHECK (session_timeout >= 0 and session_timeout <= 255)
        );
        END

        IF OBJECT_ID('Torritix_OOBIntelManageabilityReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBIntelManageabilityReports
        --- Description:	Management Engine BIOS Extension (MEBx) reports.
        ---
        CREATE TABLE Torritix_OOBIntelManageabilityReports (
	        pk_id					int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id			int				NOT NULL  UNIQUE  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated			datetime		NOT NULL,
            management_type         tinyint         NOT NULL,
	        user_consent			tinyint			NOT NULL,
	        user_consent_timeout	smallint		NOT NULL,
	        kvm_enabled				tinyint			NOT NULL,
	        sol_enabled				tinyint			NOT NULL,
	        ider_enabled			tinyint			NOT NULL,
	        power_package			tinyint			NOT NULL,
        	
	        CHECK (management_type >= 0 and management_type <= 2),
	        CHECK (user_consent >= 0 and user_consent <= 2),
	        CHECK (user_consent_timeout >= 0 and user_consent_timeout <= 4095),
	        CHECK (kvm_enabled >= 0 and kvm_enabled <= 1),
	        CHECK (sol_enabled >= 0 and sol_enabled <= 1),
	        CHECK (ider_enabled >= 0 and ider_enabled <= 1),
	        CHECK (power_package >= 0 and power_package <= 7)
        );
        END

        IF OBJECT_ID('Torritix_OOBProvisioningReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBProvisioningReports
        --- Description:	Provisioning report.
        ---
        CREATE TABLE Torritix_OOBProvisioningReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  UNIQUE  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        mode				tinyint,
	        ip_address			varchar(64),
	        fqdn				varchar(256),
	        prov_date			datetime,
	        dns					tinyint,
	        host_initiated		tinyint,
	        hash_data			varchar(256),
	        hash_algorithm		tinyint,
	        is_default			tinyint,
	        ca_serial_number	varchar(256),
	        time_validity_pass	tinyint,
        	
	        CHECK (mode >=0 and mode <= 5),
	        CHECK (dns >= 0 and dns <= 1),
	        CHECK (host_initiated >= 0 and host_initiated <= 1),
	        CHECK (hash_algorithm >= 0 and hash_algorithm <= 3),
	        CHECK (is_default >= 0 and is_default <= 1),
	        CHECK (time_validity_pass >= 0 and time_validity_pass <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBBatteryReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBatteryReports
        --- Description:	Battery health reports.
        ---
        CREATE TABLE Torritix_OOBBatteryReports (
	        pk_id					int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id			int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated			datetime		NOT NULL,
	        device_ID				varchar(32)		NOT NULL,
	        element_name			varchar(32),
	        chemistry				tinyint			NOT NULL,
	        design_capacity			int				NOT NULL,
	        full_charge_capacity	int				NOT NULL,
	        op_status				tinyint			NOT NULL,
	        health_state			tinyint			NOT NULL,
	        enabled_state			tinyint			NOT NULL,
	        requested_state			tinyint			NOT NULL,
	        battery_status			tinyint			NOT NULL,
	        charging_status			tinyint			NOT NULL,
	        charge_remaining		tinyint			NOT NULL,
        	
	        CHECK (chemistry >= 1 and chemistry <= 8),
	        CHECK (op_status >= 0 and op_status <= 18),
	        CHECK (health_state >= 0 and health_state <= 30),
	        CHECK (enabled_state >= 0 and enabled_state <= 10),
	        CHECK (requested_state >= 0 and requested_state <= 12),
	        CHECK (battery_status >= 1 and battery_status <= 11),
	        CHECK (charging_status >= 0 and charging_status <= 4),
	        CHECK (charge_remaining >= 0 and charge_remaining <= 100)
        );
        END

        IF OBJECT_ID('Torritix_OOBHwProcessorReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwProcessorReports
        --- Description:	Processor information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwProcessorReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        processor_type		smallint		NOT NULL,
	        processor_speed		int				NOT NULL	
        );
        END

        IF OBJECT_ID('Torritix_OOBHwMemoryReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwMemoryReports
        --- Description:	Memory information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwMemoryReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        memory_size			int				NOT NULL,
	        memory_speed		int				NOT NULL,
	        memory_type			tinyint			NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBHwHddReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwHddReports
        --- Description:	Hard disk drive information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwHddReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        hdd_model			varchar(64)		NOT NULL,
	        hdd_size			int				NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBHwCdDvdReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwCdDvdReports
        --- Description:	CD/DVD information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwCdDvdReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        cddvd_model			varchar(64)		NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBHwNetworkReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwNetworkReports
        --- Description:	Network adapter information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwNetworkReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        device_id			varchar(64)     NOT NULL,
	        link_technology		tinyint         NOT NULL,
	        max_speed			int             NOT NULL,
	        mac_address			varchar(32)     NOT NULL,
	        ip_address			varchar(64)     NOT NULL,
        	
	        CHECK (link_technology >= 0 and link_technology <= 11)
        );
        END
        ";

        /// <summary>
        /// Because the constant is private, it is visible to every part of the partial Storage
        /// class and to nothing outside it. As a const, its value is compiled directly into each
        /// place that uses it.
        /// </summary>
        private const int FORMAT_UNDEFINED = -1;
    }
}

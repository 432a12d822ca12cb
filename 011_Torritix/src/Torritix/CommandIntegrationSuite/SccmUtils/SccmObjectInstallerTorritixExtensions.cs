/*
 * Extends the Configuration Manager object installer with setup, version checks and WIM image
 * handling. The constructor finds the Admin UI directory, creates the Torritix setup folder under
 * it as LogDir, stores the connection and runs SetupInstall. It throws if the directory is missing
 * or setup fails, so any instance that exists has already run setup once. ImportSetup runs setup
 * again with another log directory. The WIM helpers turn installer return values and exceptions
 * into booleans: a caller mounts an image, extracts a zip into the mount path, then unmounts with
 * or without commit.
 */
using System;
using System.IO;
using WindowsInstaller;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using static Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.SccmObjectInstaller;
using Torritix.CommandIntegrationSuite.OsdTaskSequence;
using Ionic.Zip;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    public class SccmObjectInstallerTorritixExtensions : SccmObjectInstaller
    {
        public const string TorritixSetupFolderPath = @"XmlStorage\Extensions\bin\Deployment\Torritix\Client\setup";

        /// <summary>
        /// Throws a plain Exception when the Admin UI directory is null or empty, or when
        /// SetupInstall returns anything other than Success.
        /// </summary>
        public SccmObjectInstallerTorritixExtensions(WqlConnectionManager Connection)
        {
            Log.Debug("SUTILS-SDE01: Entering");
            string AdminUIpath = IntegrationKitUtilities.GetAdminUIDir();
            if (string.IsNullOrEmpty(AdminUIpath))
            {
                Log.Debug("SUTILS-SDE02: Unable to determine Admin UI path");
                throw new Exception("Unable to determine Admin UI path");
            }
            LogUtils.LogAdminUIPath(AdminUIpath);

            LogDir = AdminUIpath + TorritixSetupFolderPath;
            // CreateDirectory does nothing when the folder already exists, so building this
            // installer more than once is not blocked here.
            Directory.CreateDirectory(LogDir);

            // Connection is set before SetupInstall runs, and the ConfigMgr version checks below
            // pass this same connection to IntegrationKitUtilities.
            this.Connection = Connection;      
            if (SetupInstall() != InstallerReturnValue.Success)
            {
                Log.Debug("SUTILS-SDE03: SetupInstall method failed");
                throw new Exception("SetupInstall method failed");
            }
        }

        /// <summary>
        /// Runs the setup install using the given log directory
        /// </summary>
        /// <param name="logDir">Log directory for the installer</param>
        /// <returns>SCCM object installer's return value</returns>
        public InstallerReturnValue ImportSetup(string logDir)
        {
            Log.Debug("SUTILS-IPS01: Entering");
            // Replaces LogDir on this instance, so every later call sees the new directory, not
            // the one chosen by the constructor.
            LogDir = logDir;
            if (SetupInstall() != InstallerReturnValue.Success)
            {
                // Any non-Success result, whatever its value, is reported to the caller as Failed.
                return InstallerReturnValue.Failed;
            }
            return InstallerReturnValue.Success;
        }

        public bool IsConfigMgr2012R2AndAbove()
        {
            Log.Debug("SUTILS-ICB01: Entering");
            return IntegrationKitUtilities.IsConfigMgr2012R2AndAbove(Connection);
        }

        public bool IsConfigMgr2012SP1AndAbove()
        {
            Log.Debug("SUTILS-ICB01: Entering");
            return IntegrationKitUtilities.IsConfigMgr2012SP1AndAbove(Connection);
        }

        public bool IsConfigMgr2012AndAbove()
        {
            Log.Debug("SUTILS-ICA01: Entering");
            // Unlike the two checks above, this reads a property and does not use the connection.
            return IntegrationKitUtilities.IsConfigMgr2012AndAbove;
        }

        public bool MountWim(string mountPath, string tempPath)
        {
            Log.Debug("SUTILS-MWM01: Initiate mount WIM file process");
            // Only a Success result counts as mounted; every other installer return value gives
            // false.
            if (MountWimFile(mountPath, tempPath) == InstallerReturnValue.Success)
            {
                Log.Debug("SUTILS-MWM02: Mount WIM file successful");
                return true;
            }
            else
            {
                Log.Debug("SUTILS-MWM03: Mount WIM file unsuccessful");
                return false;
            }

        }

        /// <summary>
        /// Extracts every entry of winPEZip into mountPath. Any exception is logged with its
        /// message and turned into false, so callers get no exception from this step.
        /// </summary>
        public bool CopyFilesToMountedWim(string mountPath, ZipFile winPEZip)
        {
            try
            {
                Log.Debug("SUTILS-CFM01: Extract and copy files to mounted WIM");
                //Extract and copy files to WIM
                winPEZip.ExtractAll(mountPath);
                Log.Debug("SUTILS-CFM02: - Sucessfully extracted files and copied files to mounted WIM");
                return true;
            }
            catch (Exception exc)
            {
                Log.Debug("SUTILS-CFM03: - Error in extract and copy of files to mounted WIM" + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// The commit argument is passed on to the unmount call.
        /// </summary>
        public bool UnMountWim(string mountPath, bool commit)
        {
            Log.Debug("SUTILS-UMW01: Unmount WIM file");
            // Only a Success result from the inherited unmount gives true.
            if (UnMountWimFile(mountPath, commit) == InstallerReturnValue.Success)
            {
                Log.Debug("SUTILS-UMW02: USccmObjectInstallerTorritixExtensions - Sucessfully unmounted WIM");
                return true;
            }
            Log.Debug("SUTILS-UMW03: USccmObjectInstallerTorritixExtensions - Unable to unmount WIM");
            return false;
        }

    }

}

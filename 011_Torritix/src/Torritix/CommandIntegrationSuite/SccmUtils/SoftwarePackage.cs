/*
 * Describes one deployable software package: its source path, version, names and an executable
 * path. Clone gives a shallow copy.
 */
using System;
using Torritix.CommonFramework.Logging;
using System.IO;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    public class SoftwarePackage : System.ICloneable
    {
        public const string Manufacturer = "Torritix";

        #region Properties
        protected string OSDPackageFolderPath = @"OSD\lib\Packages\Deployment\Torritix\Client";
        protected string _PkgSourcePath = string.Empty;
        public string CommandLineToLaunch="";


        /// <summary>
        /// PkgSourcepath
        /// </summary>
        public string PkgSourcePath
        {
            get
            {
                return _PkgSourcePath;
            }
            set
            {
                _PkgSourcePath = value;
            }
        }

        public String pathToExe;
        public const int PackageType = 0;


        protected System.Version _VersionInfo;
        /// <summary>
        /// Version Information
        /// </summary>
        public System.Version VersionInfo
        {
            get
            {
                return _VersionInfo;
            }
            set
            {
                _VersionInfo = value;
            }
        }// End of VersionInfo

        /// <summary>
        /// Unique name of the software package
        /// </summary>
        public virtual string UniquePackageName
        {
            get;
            set;
        }

        public virtual string PackageName
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null when PackageName was never set.
        /// </summary>
        public override string ToString()
        {
            return PackageName;
        }

        #endregion

        /// <summary>
        /// PVersion must parse as a System.Version with at least major and minor parts: "1.2"
        /// works, while null or "1" throws.
        /// </summary>
        public SoftwarePackage(string PVersion, string PackageSourcePath)
        {
            PkgSourcePath = PackageSourcePath;
            _VersionInfo = new System.Version(PVersion);
        }

        /// <summary>
        /// Leaves VersionInfo null, so callers must check it before comparing versions.
        /// </summary>
        public SoftwarePackage()
        {
            PkgSourcePath = "";
            _VersionInfo = null;
        }

        public SoftwarePackage(string Path)
        {
            PkgSourcePath = "";
            _VersionInfo = null;
            pathToExe = Path;
        }

        /// <summary>
        /// MemberwiseClone copies field values, so the copy shares the same Version and string
        /// instances. Both types are immutable, so assigning new values on one package later does
        /// not affect the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
	    }   
    }

}

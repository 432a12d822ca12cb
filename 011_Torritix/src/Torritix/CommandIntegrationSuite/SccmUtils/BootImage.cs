using System;
using Torritix.CommonFramework.Logging;
using System.Collections.Generic;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// One boot image read from a WIM source. ToString returns SourceName, so list controls show
    /// that name.
    /// </summary>
    public class BootImage
    {
        string _SourceName = string.Empty;
        string _Name = string.Empty;
        /// <summary>
        /// PackageID, OSVersion, SourceOSVersion and the driver list start out null, unlike the
        /// string fields, which start empty.
        /// </summary>
        string _PackageID;
        string _OSType = string.Empty;
        string _Architecture = string.Empty;
        System.Version _OSVersion;
        string _SourceOSVersion;
        List<String> _TorritixDriverVersionList;


        string _Description = string.Empty;
        string _PkgSourcePath = string.Empty;
        string _SourcePkgSourcePath = string.Empty;
        string _PkgPath = string.Empty;

        /// <summary>
        /// Architecture has no setter, so it is fixed here from the code unless
        /// SetArchitectureUsingCode is called again.
        /// </summary>
        public BootImage(string sourceName, string architecureCode)
        {
            this.SourceName = sourceName;
            SetArchitectureUsingCode(architecureCode);
        }

        /// <summary>
        /// Sets the Architecture property of this object using the given code
        /// </summary>
        /// <param name="architecureCode"></param>
        public void SetArchitectureUsingCode(string architecureCode)
        {
            // Only the exact string "9" maps to x64. Null, empty and every other code become x86.
            if (String.Compare("9", architecureCode, true) == 0)
            {
                _Architecture = "x64";
            }
            else //treat all other values as 32 bit architecture
            {
                _Architecture = "x86";
            }
        }
        /// <summary>
        /// Source Name of the boot image extracted from WIM
        /// </summary>
        public string SourceName
        {
            get { return _SourceName; }
            set { _SourceName = value; }
        }
        /// <summary>
        /// Name of the boot image
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Package ID of the boot image
        /// </summary>
        public string PackageID
        {
            get { return _PackageID; }
            set { _PackageID = value; }
        }
        /// <summary>
        /// OS Type of the boot image (Win PE)
        /// </summary>
        public string OSType
        {
            get { return _OSType; }
            set { _OSType = value; }
        }
        /// <summary>
        /// Architecture of the boot image
        /// </summary>
        public string Architecture
        {
            get { return _Architecture; }
        }
        /// <summary>
        /// OSVersion of the boot image
        /// </summary>
        public Version OSVersion
        {
            get { return _OSVersion; }
            set { _OSVersion = value; }
        }
        /// <summary>
        /// Source OSVersion of the boot image
        /// </summary>
        public string SourceOSVersion
        {
            get { return _SourceOSVersion; }
            set { _SourceOSVersion = value; }
        }
        /// <summary>
        /// Torritix driver version List (e.g. A01,A01 ..)
        /// </summary>
        public List<string> TorritixDriverVersionList
        {
            get { return _TorritixDriverVersionList; }
            set { _TorritixDriverVersionList = value; }
        }
        /// <summary>
        /// Description of the boot image
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        /// <summary>
        /// Package Source Path of the boot image
        /// </summary>
        public string PkgSourcePath
        {
            get { return _PkgSourcePath; }
            set { _PkgSourcePath = value; }
        }
        /// <summary>
        /// Unmodified source package source path
        /// </summary>
        public string SourcePkgSourcePath
        {
            get { return _SourcePkgSourcePath; }
            set { _SourcePkgSourcePath = value; }
        }
        /// <summary>
        /// Unmodified source Package Path 
        /// </summary>
        public string PkgPath
        {
            get { return _PkgPath; }
            set { _PkgPath = value; }
        }

        public override string ToString()
        {
            return SourceName;
        }
    }
}

using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.AccessControl;

namespace InstallUtilDLL
{
    /// <summary>
    /// Holds the document being patched across all patch files, so each instance should be used for
    /// only one PatchUp call.
    /// </summary>
    public class ApplyPatchXML
    {
        private XmlDocument _OutputXMLDoc = new XmlDocument();

        /// <summary>
        /// This method will datermine the XML patch to be applied to the XML input file based on the condtions and values provided in the method arguments
        /// </summary>
        /// <param name="fileName">Name of the input xml</param>
        /// <param name="targetDir">The data location where the plugin is intalled</param>
        /// <param name="sourceDir">The Patch files location</param>
        /// <param name="majorUpgradeState">The upgrade state that has to be considered while patching the file</param>
        /// <param name="currentVersion">Version of the xml file</param>
        /// <returns></returns>
        public bool PatchUp(string fileName, string targetDir, string sourceDir, string majorUpgradeState, string currentVersion)
        {
            // Only the exact string "Yes" counts as an upgrade; "yes", "YES" or null are all
            // treated as a fresh install.
            bool isUpgrade = majorUpgradeState == "Yes" ? true : false;
            bool retVal = false;

            try
            {
                if (!ValidatePatchUpInput(fileName,targetDir,sourceDir,isUpgrade,currentVersion))
                {
                    return retVal;
                }

                string xmlFileTobeChanged = string.Empty;
               
                // The result is always written into targetDir, whichever file was read as the
                // starting point.
                string outputFilepath = targetDir + Path.DirectorySeparatorChar + fileName;

                // On upgrade the installed file is patched so user edits survive; on a fresh
                // install the shipped copy from sourceDir is the base.
                if (isUpgrade)
                {
                    xmlFileTobeChanged = targetDir + Path.DirectorySeparatorChar + fileName;
                }
                else
                {
                    xmlFileTobeChanged = sourceDir + Path.DirectorySeparatorChar + fileName;
                }


                string originalFileContents = System.IO.File.ReadAllText(xmlFileTobeChanged);

                if (string.IsNullOrEmpty(originalFileContents))
                {
                    return retVal;
                }

                // With no resolver, DTDs and external entities in the file are not fetched while
                // loading.
                _OutputXMLDoc.XmlResolver = null;
                _OutputXMLDoc.LoadXml(originalFileContents);

                string[] patchFileList = GetSortedListOfUpgradeFiles(fileName, sourceDir);

                // No matching patch files means nothing is written and false is returned, even
                // though the input was valid.
                if (patchFileList.Length <= 0)
                {
                    return retVal;
                }

                foreach (string patchFilePath in patchFileList)
                {
                    // Only patches newer than the file's version apply, e.g. currentVersion "1.2"
                    // applies "Settings_Upgrade_1.3_Add.xml" and skips "..._1.2_Add.xml". A name
                    // whose version does not parse gives 0.0 and is always skipped.
                    if (GetVersionFromName(patchFilePath) > new Version(currentVersion))
                    {
                        XmlDocument patchFileForMerging = new XmlDocument();
                        patchFileForMerging.XmlResolver = null;

                        string patchFileContents = System.IO.File.ReadAllText(patchFilePath);

                        if (string.IsNullOrEmpty(patchFileContents))
                        {
                            // An empty patch aborts the whole run, so patches merged so far are
                            // not saved.
                            return retVal;
                        }

                        patchFileForMerging.LoadXml(patchFileContents);

                        XMLPatcher xmlPatcher = new XMLPatcher();
                        // Each patch is merged into the output of the previous one, so patch order
                        // decides the result.
                        _OutputXMLDoc = xmlPatcher.UpdateOriginalXMLWithPatch(_OutputXMLDoc, patchFileForMerging, GetPatchAction(patchFilePath));
                    }
                }

                //Write Patched file to target location
                XmlTextWriter xtw = new XmlTextWriter(outputFilepath, System.Text.Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;
                _OutputXMLDoc.Save(xtw);
                xtw.Close();

                // True is returned only after the patched file has been saved.
                retVal = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retVal;
        }

        /// <summary>
        /// This method will validate the method argument and returns a boolean
        /// </summary>
        /// <param name="fileName">Name of the input xml</param>
        /// <param name="targetDir">The data location where the plugin is intalled</param>
        /// <param name="sourceDir">The Patch files location</param>
        /// <param name="isUpgrade">The upgrade state that has to be considered while patching the file</param>
        /// <param name="currentVersion">Version of the xml file</param>
        /// <returns></returns>
        private bool ValidatePatchUpInput(string fileName, string targetDir, string sourceDir, bool isUpgrade, string currentVersion)
        {
            try
            {
                bool retVal = false;

                if (!string.IsNullOrEmpty(fileName) &&
                    !string.IsNullOrEmpty(targetDir) &&
                    !string.IsNullOrEmpty(sourceDir) &&
                    !string.IsNullOrEmpty(currentVersion)
                    )
                {
                    // Only one of the two folders has to exist, but the base file must be present
                    // in sourceDir even on upgrade.
                    if (Directory.Exists(targetDir) || Directory.Exists(sourceDir))
                    {
                        if (File.Exists(sourceDir + Path.DirectorySeparatorChar + fileName))
                        {
                            retVal = true;
                        }
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method will Validate if a version can be read from the name of the patch file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool ValidatePatchFileVersion(string fileName)
        {
            if (GetVersionFromName(fileName) == new Version(0,0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method will get File list in the specified folder that matches the combination of Filename, Majorupgrade state  
        /// </summary>
        /// <param name="fileName">Name of the input xml</param>
        /// <param name="sourceDir">The Patch files location</param>
        /// <returns></returns>
        private string[] GetSortedListOfUpgradeFiles(string fileName, string sourceDir)
        {
            try
            {
                // For "Settings.xml" this gives "Settings_Upgrade_*.xml", so patch names must keep
                // that prefix and extension.
                string searchPattern = Path.GetFileNameWithoutExtension(fileName) + "_Upgrade" + "_*" + Path.GetExtension(fileName);

                string[] filelist = Directory.GetFiles(sourceDir, searchPattern, SearchOption.AllDirectories);
                // Sorted by the version in the name; patches of one version keep the name order
                // (Add, Change, Remove).
                filelist = filelist.OrderBy(GetVersionFromName).ThenBy(f => f).ToArray();

                return filelist;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// This method will extract Patch operation to be performed from the name of the File
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <returns>Returns value that indicates the operation that needs to be performed="Add|Remove|Change" </returns>
        private string GetPatchAction(string filePath)
        {
            try
            {
                string fileName = Path.GetFileName(filePath);

                // The first match wins, so a name containing both "Add" and "Remove" is treated as
                // Add. Without any keyword the action is empty, which the patcher handles like
                // Add.
                if (fileName.Contains("Add"))
                {
                    return "Add";
                }
                else if (fileName.Contains("Remove"))
                {
                    return "Remove";
                }
                else if (fileName.Contains("Change"))
                {
                    return "Change";
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// This method will extract Patch file version number from the name of the file
        /// </summary>
        /// <param name="fileName">File name with build no</param>
        /// <returns>Will return Version</returns>
        private Version GetVersionFromName(string fileName)
        {
            try
            {
                string nameWithoutExtn = Path.GetFileNameWithoutExtension(fileName);
                string[] arrItems = nameWithoutExtn.Split('_');
                // The version is the second to last underscore part, e.g.
                // "Settings_Upgrade_1.3_Add" gives "1.3". A name with no underscore throws here.
                string retrievePatchBuildNo = arrItems[arrItems.Length - 2];

                Version version = new Version();
                // On a failed parse TryParse sets version to null, not 0.0.
                Version.TryParse(retrievePatchBuildNo, out version);


                return version;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

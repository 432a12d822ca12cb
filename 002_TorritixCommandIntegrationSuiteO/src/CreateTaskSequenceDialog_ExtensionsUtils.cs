using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Security.Principal;
using System.IO;

using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.Wizard;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Torritix.CommandIntegrationSuite.SccmUtils;
using Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties;

namespace Torritix.CommandIntegrationSuite.OsdTaskSequence
{
   /// <summary>
   /// Refreshes the result codes and the configuration package reference in the task sequence and
   /// configuration XML, using the newest configuration package on the site.
   /// </summary>
   internal class CreateTaskSequenceDialog_ExtensionsUtils
   {
      #region Private Methods

      /// <summary>
      /// Searches driver packages whose Name contains PackageName as an ordinal, case-sensitive
      /// substring and keeps the one with the highest Version. Returns null when none match.
      /// </summary>
      private IResultObject GetLatestPackage(WqlConnectionManager Connection, String PackageName)
      {
         Log.Debug("GetLatestPackage.buttonDefault_Click: Entering with " + PackageName);

         List<IResultObject> allCCTKPackages = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.Driver);
         IResultObject latestCCTKPackage = null;
         foreach (IResultObject Package in allCCTKPackages)
         {
            string curpackageName = IntegrationKitUtilities.GetROStringProperty(Package, "Name");
            if (curpackageName != null && curpackageName.Contains(PackageName))
            {
               latestCCTKPackage = GetRecent(Package, latestCCTKPackage);
            }
         }

         if (latestCCTKPackage != null)
         {
            Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils GetLatestPackage returning " + latestCCTKPackage.ToString());
         }
         return latestCCTKPackage;
      }

      /// <summary>
      /// Returns whichever object has the higher Version, and null loses to anything. On equal
      /// versions obj2 is kept, so the earlier package found wins. Versions compare by number, so
      /// "1.10" beats "1.2". A Version string that System.Version cannot parse throws.
      /// </summary>
      private IResultObject GetRecent(IResultObject obj1, IResultObject obj2)
      {
         Log.Debug("GetLatestPackage.IResultObject: Entering");

         if (obj2 == null)
         {
            return obj1;
         }
         if (obj1 == null)
         {
            return obj2;
         }

         Version version1 = new Version(IntegrationKitUtilities.GetROStringProperty(obj1, "Version"));
         Version version2 = new Version(IntegrationKitUtilities.GetROStringProperty(obj2, "Version"));
         if (version1 > version2)
         {
            return obj1;
         }
         else
         {
            return obj2;
         }
      }

      /// <summary>
      /// The error code file sits at the root of the package source path. A null package gives an
      /// empty string.
      /// </summary>
      private string GetErrorCodesXMLPath(IResultObject package)
      {
         Log.Debug("GetLatestPackage.GetErrorCodesXMLPath: Entering");
         if (package == null)
         {
            return string.Empty;
         }
         string packageLocation = IntegrationKitUtilities.GetROStringProperty(package, "PkgSourcePath");

         string ErrorCodesXMLPath = Path.Combine(packageLocation, Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.TorritixCCTKErrorCodesFileName);
         Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils GetErrorCodesXMLPath returning " + ErrorCodesXMLPath);
         return ErrorCodesXMLPath;
      }

      /// <summary>
      /// Each destination variable holds its XML as text. That text, or InnerXml when the text is
      /// empty, is wrapped in an &lt;A&gt; root so LoadXml accepts several top-level elements; text
      /// is written back without the root.
      /// </summary>
      private XmlNodeList Replace(XmlNodeList xmlSource, XmlNodeList xmlDestination)
      {
         Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils.Replace: Entering");
         foreach (XmlNode destination in xmlDestination) //We need to get the dellClientClientActions node
         {
            XmlElement xmlEl = destination.OwnerDocument.CreateElement("Temp");
            string content = "";
            bool textWrapped = false;
            if (string.IsNullOrEmpty(destination.InnerText))
            {
               xmlEl.InnerText = destination.InnerXml;
               content = xmlEl.InnerText;
               content = "<A>" + content + "</A>";
            }
            else
            {
               xmlEl.InnerText = destination.InnerText; //Because the innerText has the format of an xml without a root element we need to replace the innerText in a xml and then save it
               content = "<A>" + xmlEl.InnerText + "</A>";
               textWrapped = true;
            }


            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(content);
            XmlNode root = doc.SelectSingleNode("//ResultCodes"); //Inside the dellClientClientActions Node there is the resultCodes section we need to replace
            // The count is taken first because ChildNodes is live. Removing index 0 that many
            // times empties the node.
            int ResultCodesChildNodesLength = root.ChildNodes.Count;
            for (int i = 0; i < ResultCodesChildNodesLength; i++)  //We remove every node inside the DellClientClientActions to regenerate it.
            {
               root.RemoveChild(root.ChildNodes[0]);
            }

            for (int i = 0; i < xmlSource.Count; i++) // Regenerate the DellClientClientActions path with the nodes from the DellCCTKErrorCodes.xml
            {
               // Source nodes belong to the error code document, so they must be deep-imported
               // before AppendChild, which rejects nodes from another document.
               XmlNode xmlNodeToInsert = root.OwnerDocument.ImportNode(xmlSource[i], true);
               root.AppendChild(xmlNodeToInsert);
            }

            StringWriter sw = new StringWriter(); //Because the innerText in the Task Sequence XML has the format of an xml without a root element we need to recreate the innerText to insert all the DellClientClientActions items
            XmlTextWriter xw = new XmlTextWriter(sw);
            if (textWrapped)
            {
               doc.DocumentElement.WriteContentTo(xw);
            }
            else
            {
               doc.WriteTo(xw);
            }
            xw.Flush();
            content = sw.ToString();

            // Assigning InnerText stores the serialized XML as escaped text, not as child
            // elements.
            destination.InnerText = content; //We set the new InnerText with the DellClientClientActions items
         }
         return xmlDestination;
      }

      /// <summary>
      /// Same refresh as Replace, but here the destination nodes are real elements in the
      /// configuration XML, so they are edited in place without parsing.
      /// </summary>
      private XmlNodeList ReplaceConfig(XmlNodeList xmlSource, XmlNodeList xmlDestination)
      {
         Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils.ReplaceConfig: Entering");
         foreach (XmlNode resultCodes in xmlDestination) //We need to get the dellClientClientActions node
         {
            XmlNode root = resultCodes; //Inside the dellClientClientActions Node there is the resultCodes section we need to replace
            int ResultCodesChildNodesLength = root.ChildNodes.Count;
            for (int i = 0; i < ResultCodesChildNodesLength; i++)  //We remove every node inside the DellClientClientActions to regenerate it.
            {
               root.RemoveChild(root.ChildNodes[0]);
            }

            for (int i = 0; i < xmlSource.Count; i++) // Regenerate the DellClientClientActions path with the nodes from the DellCCTKErrorCodes.xml
            {
               XmlNode xmlNodeToInsert = root.OwnerDocument.ImportNode(xmlSource[i], true);
               root.AppendChild(xmlNodeToInsert);
            }
         }
         return xmlDestination;
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Looks for the client toolkit package first and falls back to DCCP. Both documents are
      /// changed in place, and the returned document is the same instance passed in. If no package
      /// exists or the error code file cannot be loaded, nothing changes.
      /// </summary>
      public XmlDocument AddResultCodesFromCCTK(WqlConnectionManager Connection, XmlDocument taskSequenceXml, XmlDocument ConfigXml) // This method reads the resultCodes from the latest CCTK package and updates the task sequence and the configuration on-the-fly.
      {
         Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils.AddResultCodesFromCCTK: Entering");
         IResultObject latestCCTKPackage = GetLatestPackage(Connection, Resources.ClientToolKit);
         if (latestCCTKPackage == null)
         {
            latestCCTKPackage = GetLatestPackage(Connection, Resources.DCCPPackageName);
         }
         Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils AddResultCodesFromCCTK starting");
         if (latestCCTKPackage != null)
         {
            string ErrorCodesXMLPath = GetErrorCodesXMLPath(latestCCTKPackage);
            if (ErrorCodesXMLPath == null)
            {
               return taskSequenceXml;
            }
            XmlDocument errorCodesXML = new XmlDocument();
            errorCodesXML.XmlResolver = null;
            try
            {
               errorCodesXML.Load(ErrorCodesXMLPath);
            }
            catch (Exception)
            {
               return taskSequenceXml;
            }
            XmlNodeList errorCodesNodeList = errorCodesXML.SelectNodes("//ResultCode");
            XmlNodeList destinationNodeList = taskSequenceXml.SelectNodes("//step[contains(@name,'Configure BIOS')]/defaultVarList/variable[@name='DellClientClientActions']");
            XmlNodeList destinationNodeListConfig = ConfigXml.SelectNodes("//ResultCodes");
            // Replace and ReplaceConfig change the nodes in place, so the reassigned lists are not
            // needed for the result.
            destinationNodeList = Replace(errorCodesNodeList, destinationNodeList);
            destinationNodeListConfig = ReplaceConfig(errorCodesNodeList, destinationNodeListConfig);
            return taskSequenceXml;
         }
         return taskSequenceXml;
      }
      /// <summary>
      /// Only the first PackageIdReplacement entry titled with the toolkit or DCCP name
      /// (case-insensitive) is acted on when a package is found, because the method returns right
      /// after it.
      /// </summary>
      public XmlDocument FixCCTKPackageReference(WqlConnectionManager Connection, XmlDocument taskSequenceXml, XmlDocument configXml) // Fix the latest CCTK/DCCP Package Id.
      {
         Log.Debug("CreateTaskSequenceDialog_ExtensionsUtils.FixCCTKPackageReference: Entering");
         XmlNodeList list = IntegrationKitUtilities.GetXmlNodeList(configXml, "//CustomRebootOptions/PackageIdReplacement/Package");
         foreach (XmlNode package in list)
         {
            string oldId = IntegrationKitUtilities.GetXmlAttribute(package, "ID");
            string title = IntegrationKitUtilities.GetXmlAttribute(package, "Title");
            if (string.Compare(Resources.ClientToolKit, title, true) == 0 || string.Compare(Resources.DCCPPackageName, title, true) == 0)
            {
               string taskSequenceXmlString = taskSequenceXml.OuterXml;
               IResultObject latestCCTKPackage = GetLatestPackage(Connection, Resources.ClientToolKit);
               if (latestCCTKPackage == null)
               {
                  latestCCTKPackage = GetLatestPackage(Connection, Resources.DCCPPackageName);
                  if (latestCCTKPackage == null)
                  {
                     MessageBox.Show("No configuration package has been detected. Please import the configuration SCE to be able to change BIOS configuration.");
                     // With no package, the second step under the nested group gets the static
                     // wrapper file name so the step still has a command.
                     if (taskSequenceXml.SelectNodes("/SmsTaskSequencePackage/SequenceData/sequence/group/group/step").Item(1).ChildNodes[1].FirstChild != null)
                     {
                        taskSequenceXml.SelectNodes("/SmsTaskSequencePackage/SequenceData/sequence/group/group/step").Item(1).ChildNodes[1].FirstChild.InnerText = SccmUtils.CCTKPackageUtils.CONFIGURATION_WRAPPER_FILE_NAME; //If there is no existing package payload we need to manually set some files that are static based on packageID
                     }
                  }
               }
               if (latestCCTKPackage != null)
               {
                  string id = IntegrationKitUtilities.GetROStringProperty(latestCCTKPackage, "PackageID");
                  // A plain text replace swaps every occurrence of the old ID anywhere in the
                  // document. The result is then reloaded into the same XmlDocument so callers'
                  // references stay valid.
                  taskSequenceXmlString = taskSequenceXmlString.Replace(oldId, id);

                  taskSequenceXml.RemoveAll();
                  taskSequenceXml.LoadXml(taskSequenceXmlString);

                  // Escapes backslash and single quote for the WQL string literal. A null ID
                  // queries for an empty one.
                  string escapedId = (id ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                  IResultObject queryResult = Connection.QueryProcessor.ExecuteQuery("Select CommandLine From SMS_Program Where PackageID='" + escapedId + "'");

                  if (queryResult != null)
                  {
                     // If the package has several programs, the last CommandLine returned is the
                     // one kept.
                     foreach (IResultObject resultObject in queryResult)
                     {
                        {
                           if (taskSequenceXml.SelectNodes("/SmsTaskSequencePackage/SequenceData/sequence/group/group/step").Item(1).ChildNodes[1].FirstChild != null)
                           {
                              taskSequenceXml.SelectNodes("/SmsTaskSequencePackage/SequenceData/sequence/group/group/step").Item(1).ChildNodes[1].FirstChild.InnerText = resultObject["CommandLine"].StringValue; //Modify the program name, key is CommandLine //Getting the executable name from the applet.
                           }
                        }

                     }

                  }

                  return taskSequenceXml;
               }

            }
         }
         return taskSequenceXml;
      }
      #endregion




   }
}

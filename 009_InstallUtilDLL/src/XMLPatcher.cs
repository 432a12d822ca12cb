using System;
using System.Collections.Generic;
using System.Xml;

namespace InstallUtilDLL
{
    /// <summary>
    /// Builds a new document from the original and one patch, matching child elements by the text
    /// of their first child.
    /// </summary>
    class XMLPatcher
    {
        /// <summary>
        /// Every call adds a new root, so each instance should be used for only one merge.
        /// </summary>
        private XmlDocument _OutputXMLDoc = new XmlDocument();
        private XmlNode _ParentNode;

        /// <summary>
        /// This Method will add, update and delete the child nodes in Original Xml file after comparing with the contents of Patch File based on the value of action parameter 
        /// </summary>
        /// <param name="originalXML"></param>
        /// <param name="patchXML"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public XmlDocument UpdateOriginalXMLWithPatch(XmlDocument originalXML, XmlDocument patchXML, string action)
        {
            try
            {
                XmlNode origXmlRootNode = originalXML.DocumentElement.CloneNode(true);
                XmlNode patchXmlRootNode = patchXML.DocumentElement.CloneNode(true);

                // Only the root and its attributes are copied; its children are added one by one
                // during the merge.
                AddParentNode(origXmlRootNode.CloneNode(false));
                try
                {
                    XMLEnumerator(origXmlRootNode, patchXmlRootNode, action);
                    return _OutputXMLDoc;
                }
                catch (Exception ex)
                {

                    throw ex;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method will enumerate the XML docs Both Original and Patch file and Update the nodes in Original File.
        /// </summary>
        /// <param name="oParentNode">Parent Node of Original XML</param>
        /// <param name="pParentNode">Parent Node of Patch XML</param>
        /// <param name="action">action to be performed in original xml file</param>
        private void XMLEnumerator(XmlNode oParentNode, XmlNode pParentNode, string action)
        {
            try
            {
                // Only direct children of the root are compared; deeper levels are copied as whole
                // subtrees.
                foreach (XmlNode oNode in oParentNode.ChildNodes)
                {
                    bool alreadyVisited = false;
                    foreach (XmlNode pNode in pParentNode.ChildNodes)
                    {
                       AddNodeBasedOnCondition(oNode,pNode,action,ref alreadyVisited);
                    }

                    // Original nodes with no match in the patch are kept, even for Remove.
                    if (!alreadyVisited)
                    {
                        //Required for Block 17
                        AddNode(oNode);
                    }
                }

                //Process Patch Nodes which are not available in original XML
                foreach (XmlNode pNode in pParentNode.ChildNodes)
                {
                    bool alreadyVisited=false;
                    foreach (XmlNode outputNode in  _ParentNode.ChildNodes)
                    {
                        // This assumes every child has a first child; empty elements make
                        // FirstChild null and throw. Matching against nodes already written stops
                        // patch entries from being added twice.
                        if (outputNode.FirstChild.InnerText == pNode.FirstChild.InnerText)
	                    {
		                    alreadyVisited =true;
	                    }
                    }
                    if (!alreadyVisited && 
                        !action.Equals("Remove",StringComparison.InvariantCultureIgnoreCase)
                        )
                    {
                        AddNode(pNode);
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method will add the patch node or the original value to the output when the original node matches the patch node
        /// </summary>
        /// <param name="oNode"></param>
        /// <param name="pNode"></param>
        /// <param name="action"></param>
        /// <param name="found"></param>
        private void AddNodeBasedOnCondition(XmlNode oNode, XmlNode pNode, string action, ref bool found)
        {
            try
            {
                // An exact match is kept as is, or dropped on Remove.
                if (oNode.OuterXml == pNode.OuterXml) 
                {
                    if (!action.Equals("Remove",StringComparison.InvariantCultureIgnoreCase))
                    {
                        // node found - copying
                        AddNode(pNode);   //Block 1,2
                    }
                    found = true;
                }
                else if (oNode.FirstChild.InnerText == pNode.FirstChild.InnerText)
                {
                    if (!action.Equals("Remove",StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!action.Equals("Change",StringComparison.InvariantCultureIgnoreCase))
                        {
                            //Patch with Values from original XML will Ignore Action Block 3,6,7,8,11,12,15,16
                            UpdateNode(oNode.InnerXml,pNode);
                        }
                        else
                        {
                            // Change replaces the whole node with the patch version.
                            AddNode(pNode); //Node Exists but with different Value Block 
                        }
                    }
                    found = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This method will add Parent Node
        /// </summary>
        /// <param name="parentnode">Root node of the original XML</param>
        private void AddParentNode(XmlNode parentnode)
        {
            try
            {
                _ParentNode = _OutputXMLDoc.CreateElement(parentnode.Name);
                AddAttributes(ref _ParentNode, parentnode);
                _OutputXMLDoc.AppendChild(_ParentNode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method will add the attributes of the input node to the output node
        /// </summary>
        /// <param name="outputNode">Node in the output document</param>
        /// <param name="inputNode">Node whose attributes are copied</param>
        private void AddAttributes(ref XmlNode outputNode, XmlNode inputNode)
        {
            try
            {
                XmlAttribute[] atts = new XmlAttribute[inputNode.Attributes.Count];
                inputNode.Attributes.CopyTo(atts, 0);

                foreach (XmlAttribute att in atts)
                {
                    // Attributes are created by name only, so any namespace is lost.
                    XmlAttribute _att = outputNode.OwnerDocument.CreateAttribute(att.Name);
                    _att.Value = att.Value;
                    outputNode.Attributes.Append(_att);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method will add Childnode in the Parent Node
        /// </summary>
        /// <param name="inputNode"></param>
        private void AddNode(XmlNode inputNode)
        {
            try
            {
                XmlNode new_node = _OutputXMLDoc.CreateElement(inputNode.Name);
                AddAttributes(ref new_node, inputNode);
                if (!string.IsNullOrEmpty(inputNode.InnerXml))
                {
                    // Setting InnerXml parses the text again in the output document, which also
                    // moves child content across documents.
                    new_node.InnerXml = inputNode.InnerXml;
                }
               _ParentNode.AppendChild(new_node);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void UpdateNode(string innerValue, XmlNode inputNode)
        {
            try
            {
                XmlNode new_node = _OutputXMLDoc.CreateElement(inputNode.Name);
                AddAttributes(ref new_node, inputNode);
                new_node.InnerXml = innerValue;
                _ParentNode.AppendChild(new_node);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

    }
}

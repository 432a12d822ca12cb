// Stand-in for Windows' DpapiProtectedConfigurationProvider ("DataProtectionConfigurationProvider" in
// machine.config), which Mono does not implement. An exe's .config registers it under that name; it keeps a
// section as <EncryptedData><CipherData><CipherValue>, the section's XML protected with ProtectedData (machine
// scope), which Mono does implement.
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace DataProtectionConfigurationProvider
{
    public class DpapiProtectedConfigurationProvider : ProtectedConfigurationProvider
    {
        private const DataProtectionScope scope = DataProtectionScope.LocalMachine;

        public override XmlNode Encrypt(XmlNode node)
        {
            byte[] cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(node.OuterXml), null, scope);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<EncryptedData><CipherData><CipherValue>" + Convert.ToBase64String(cipher) +
                        "</CipherValue></CipherData></EncryptedData>");
            return doc.DocumentElement;
        }

        public override XmlNode Decrypt(XmlNode encryptedNode)
        {
            XmlNode value = encryptedNode.SelectSingleNode("descendant::*[local-name()='CipherValue']");
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(value.InnerText), null, scope);
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml(Encoding.UTF8.GetString(plain));
            return doc.DocumentElement;
        }
    }
}

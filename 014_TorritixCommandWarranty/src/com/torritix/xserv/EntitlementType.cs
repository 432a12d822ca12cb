namespace Torritix.Command.Warranty.com.torritix.xserv {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18060")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://support.torritix.com/WebServices/")]
    public enum EntitlementType {
        
        Expired,
        
        Active,
        
        Future,
        
        Credited,
    }
}

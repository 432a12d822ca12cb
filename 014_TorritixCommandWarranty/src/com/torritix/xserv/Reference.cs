namespace Torritix.Command.Warranty.com.torritix.xserv {
    
    
    /// <summary>
    /// SOAP 1.1 client of the warranty web service. The address comes from the part's settings
    /// (Properties.Settings), so a host's .config can point it elsewhere.
    /// </summary>
    [System.Web.Services.WebServiceBindingAttribute(Name="AssetServiceSoap", Namespace="http://support.torritix.com/WebServices/")]
    public partial class AssetService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public AssetService() {
            this.Url = global::Torritix.Command.Warranty.Properties.Settings.Default.Torritix_Command_Warranty_com_torritix_xserv_AssetService;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://support.torritix.com/WebServices/GetAssetInformation", RequestNamespace="http://support.torritix.com/WebServices/", ResponseNamespace="http://support.torritix.com/WebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Asset[] GetAssetInformation(System.Guid guid, string applicationName, string serviceTags) {
            object[] results = this.Invoke("GetAssetInformation", new object[] {
                        guid,
                        applicationName,
                        serviceTags});
            return ((Asset[])(results[0]));
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://support.torritix.com/WebServices/")]
    public partial class Asset {
        
        public AssetHeaderData AssetHeaderData { get; set; }
        
        public EntitlementData[] Entitlements { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://support.torritix.com/WebServices/")]
    public partial class AssetHeaderData {
        
        public string ServiceTag { get; set; }
        
        public string SystemID { get; set; }
        
        public string Buid { get; set; }
        
        public string Region { get; set; }
        
        public string SystemType { get; set; }
        
        public string SystemModel { get; set; }
        
        public System.DateTime SystemShipDate { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://support.torritix.com/WebServices/")]
    public partial class EntitlementData {
        
        public string ServiceLevelCode { get; set; }
        
        public string ServiceLevelDescription { get; set; }
        
        public string Provider { get; set; }
        
        public System.DateTime StartDate { get; set; }
        
        public System.DateTime EndDate { get; set; }
        
        public int DaysLeft { get; set; }
        
        public EntitlementType EntitlementType { get; set; }
    }
    
    public partial class GetAssetInformationCompletedEventArgs : System.EventArgs {
    }
}

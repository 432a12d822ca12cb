namespace Torritix.Command.Warranty.com.torritix.xserv {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetAssetInformationCompletedEventHandler(object sender, GetAssetInformationCompletedEventArgs e);
}

// Stand-in for the vendor's warranty web service (SOAP 1.1, GetAssetInformation), which can't be had
// here. It listens on 127.0.0.1 and answers the comma-separated service tags it is sent with the
// <Asset> records of the data file given at its start (none for an unknown tag). It can be told to
// fail its first N calls with a SOAP fault, so that retries are seen.
// Start: mono WarrantyService.exe <assets.xml> [port, 0 = any free one] [calls to fail]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public class WarrantyServiceStub
{
    private static readonly XNamespace Ns = "http://support.torritix.com/WebServices/";
    private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    private readonly XElement[] _assets;
    private readonly HttpListener _listener = new HttpListener();
    private int _callsToFail;

    public string Url { get; private set; }

    public WarrantyServiceStub(string dataFile, int port, int callsToFail)
    {
        _assets = XDocument.Load(dataFile).Root.Elements(Ns + "Asset").ToArray();
        _callsToFail = callsToFail;
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = string.Format("http://127.0.0.1:{0}/services/assetservice.asmx", port);
        _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        _listener.Start();
        new Thread(Listen) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Close();
    }

    private void Listen()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = _listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Answer(context));
        }
    }

    private void Answer(HttpListenerContext context)
    {
        XElement body;
        int status = 200;
        string[] tags = ((string)XDocument.Load(context.Request.InputStream).Descendants(Ns + "serviceTags").Single()).Split(',');
        if (Interlocked.Decrement(ref _callsToFail) >= 0)
        {
            status = 500;
            body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", "Service unavailable"));
        }
        else
        {
            body = new XElement(Ns + "GetAssetInformationResponse", new XElement(Ns + "GetAssetInformationResult",
                _assets.Where(a => tags.Contains((string)a.Element(Ns + "AssetHeaderData").Element(Ns + "ServiceTag")))));
        }
        byte[] answer = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
            new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    public static void Main(string[] args)
    {
        WarrantyServiceStub stub = new WarrantyServiceStub(args[0], args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? int.Parse(args[2]) : 0);
        Console.WriteLine(stub.Url);
        Thread.Sleep(Timeout.Infinite);
    }
}

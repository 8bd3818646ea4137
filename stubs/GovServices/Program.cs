// Stand-in for the four Czech government services that Sender calls, on http://localhost:18085/:
// the ČSSZ e-Podání gateway (/cssz, /cssz-test), the tax portal EPO (/epo, /epo-test), the insolvency
// register ISIR (/isir) and the MFČR register of VAT payers CRPDPH (/crpdph). Each part does the real work:
// it checks signatures, decrypts, keeps what was submitted (in memory) and answers from that or from data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GovServices
{
  public static class Program
  {
    public const string PREFIX = "http://localhost:18085/";

    public static void Main()
    {
      Start();
      Console.WriteLine("GovServices naslouchá na " + PREFIX);
      Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Starts the services on a background thread; data and keys are read from the program's folder.
    /// </summary>
    public static HttpListener Start()
    {
      string folder = AppDomain.CurrentDomain.BaseDirectory;
      string csszKey = Path.Combine(folder, "keys", "cssz.pfx");
      Dictionary<string, Func<HttpListenerRequest, byte[], byte[]>> services = new Dictionary<string, Func<HttpListenerRequest, byte[], byte[]>>
      {
        { "isir", Soap(new Isir(Path.Combine(folder, "data", "isir.xml")).Find) },
        { "crpdph", Soap(new Crpdph(Path.Combine(folder, "data", "crpdph.xml")).Answer) },
        { "cssz", new CsszGateway(csszKey).Handle },
        { "cssz-test", new CsszGateway(csszKey).Handle },
        { "epo", new Epo().Handle },
        { "epo-test", new Epo().Handle }
      };

      HttpListener listener = new HttpListener();
      listener.Prefixes.Add(PREFIX);
      listener.Start();
      new Thread(() => Serve(listener, services)) { IsBackground = true }.Start();

      return listener;
    }

    private static void Serve(HttpListener listener, Dictionary<string, Func<HttpListenerRequest, byte[], byte[]>> services)
    {
      while (listener.IsListening)
      {
        HttpListenerContext context;
        try
        {
          context = listener.GetContext();
        }
        catch (Exception)
        {
          return;
        }

        byte[] answer;
        MemoryStream body = new MemoryStream();
        context.Request.InputStream.CopyTo(body);
        try
        {
          string service = context.Request.Url.AbsolutePath.Trim('/').Split('/')[0];
          answer = services.TryGetValue(service, out var handler) ? handler(context.Request, body.ToArray()) : null;
          context.Response.StatusCode = answer == null ? 404 : 200;
        }
        catch (Exception ex)
        {
          answer = Encoding.UTF8.GetBytes(ex.ToString());
          context.Response.StatusCode = 500;
        }

        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(answer ?? new byte[0], 0, answer?.Length ?? 0);
        context.Response.Close();
      }
    }

    /// <summary>
    /// SOAP 1.1: the first element of the request's Body in, the answer's Body out.
    /// </summary>
    private static Func<HttpListenerRequest, byte[], byte[]> Soap(Func<XElement, XElement> operation)
    {
      XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
      return (request, body) =>
      {
        XElement call = XDocument.Load(new MemoryStream(body)).Root.Element(soap + "Body").Elements().First();
        return Encoding.UTF8.GetBytes(new XElement(soap + "Envelope", new XElement(soap + "Body", operation(call))).ToString());
      };
    }

    public static string Text(XElement element, string name)
    {
      string value = (string)element.Element(name);
      return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    }

    /// <summary>
    /// Checks a PKCS#7 signature and that the signed content is an XML document; returns the signer's name.
    /// </summary>
    public static string CheckSignedXml(byte[] pkcs7, out XDocument document)
    {
      SignedCms signedCms = new SignedCms();
      signedCms.Decode(pkcs7);
      signedCms.CheckSignature(true);
      document = XDocument.Load(new MemoryStream(signedCms.ContentInfo.Content));
      return signedCms.SignerInfos[0].Certificate.GetNameInfo(X509NameType.SimpleName, false);
    }

    public static string Now()
    {
      return DateTime.Now.ToString("s");
    }
  }
}

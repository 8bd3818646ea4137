// Stand-in for the ČSSZ e-Podání gateway (GovTalk): decrypts a submission with the gateway's key
// (keys/cssz.pfx), checks its signature and content, keeps it, and answers polls with a receipt or an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace GovServices
{
  public class CsszGateway
  {
    private static readonly XNamespace s_ns = "http://www.govtalk.gov.uk/CM/envelope";
    private static readonly XNamespace s_csszNs = "http://schemas.cssz.cz/POFO/2009/message";

    private class Submission
    {
      public string ClassName, VariableSymbol, Received, Signer, Form, Fault;
    }

    private readonly Dictionary<string, Submission> m_submissions = new Dictionary<string, Submission>();
    private readonly X509Certificate2 m_key;

    public CsszGateway(string keyFileName)
    {
      m_key = new X509Certificate2(keyFileName, "test", X509KeyStorageFlags.Exportable);
    }

    public byte[] Handle(System.Net.HttpListenerRequest request, byte[] body)
    {
      XElement message = XDocument.Load(new MemoryStream(body)).Root;
      XElement details = message.Element(s_ns + "Header").Element(s_ns + "MessageDetails");
      string qualifier = (string)details.Element(s_ns + "Qualifier");
      string correlationId = (string)details.Element(s_ns + "CorrelationID");
      string variableSymbol = (string)message.Descendants(s_ns + "Key").FirstOrDefault(key => (string)key.Attribute("Type") == "vars");

      if (qualifier == "request")
      {
        correlationId = Guid.NewGuid().ToString("N").ToUpperInvariant();
        m_submissions[correlationId] = Receive(message, (string)details.Element(s_ns + "Class"), variableSymbol);
        return Answer("acknowledgement", correlationId, null);
      }

      if (qualifier != "poll")
        return Answer("error", correlationId, Error(1000, "Neznámý typ zprávy: " + qualifier));
      if (correlationId == null || !m_submissions.TryGetValue(correlationId, out Submission submission))
        return Answer("error", correlationId, Error(1001, "Podání s tímto CorrelationID brána nezná."));
      if (submission.VariableSymbol != variableSymbol)
        return Answer("error", correlationId, Error(1002, "Variabilní symbol neodpovídá podání."));
      if (submission.Fault != null)
        return Answer("error", correlationId, Error(2001, "Podání nebylo přijato: " + submission.Fault));

      return Answer("response", correlationId, null, new XElement("Potvrzeni",
        new XElement("Trida", submission.ClassName),
        new XElement("VariabilniSymbol", submission.VariableSymbol),
        new XElement("CorrelationID", correlationId),
        new XElement("Prijato", submission.Received),
        new XElement("Podepsal", submission.Signer),
        new XElement("Formular", submission.Form)));
    }

    private Submission Receive(XElement message, string className, string variableSymbol)
    {
      Submission submission = new Submission { ClassName = className, VariableSymbol = variableSymbol, Received = Program.Now() };
      try
      {
        EnvelopedCms envelope = new EnvelopedCms();
        envelope.Decode(Convert.FromBase64String(message.Descendants(s_csszNs + "Body").Single().Value.Trim()));
        envelope.Decrypt(new X509Certificate2Collection(m_key));
        submission.Signer = Program.CheckSignedXml(envelope.ContentInfo.Content, out XDocument form);
        submission.Form = form.Root.Name.LocalName;
      }
      catch (Exception ex)
      {
        submission.Fault = ex.Message;
      }

      return submission;
    }

    private static XElement Error(int number, string text)
    {
      return new XElement(s_ns + "Error", new XElement(s_ns + "RaisedBy", "Gateway"), new XElement(s_ns + "Number", number),
        new XElement(s_ns + "Type", "fatal"), new XElement(s_ns + "Text", text));
    }

    private static byte[] Answer(string qualifier, string correlationId, XElement error, XElement document = null)
    {
      XElement answer = new XElement(s_ns + "GovTalkMessage",
        new XElement(s_ns + "EnvelopeVersion", "2.0"),
        new XElement(s_ns + "Header", new XElement(s_ns + "MessageDetails",
          new XElement(s_ns + "Qualifier", qualifier),
          new XElement(s_ns + "Function", "submit"),
          new XElement(s_ns + "CorrelationID", correlationId),
          new XElement(s_ns + "ResponseEndPoint", new XAttribute("PollInterval", 10), "poll"),
          new XElement(s_ns + "GatewayTimestamp", Program.Now()))),
        new XElement(s_ns + "GovTalkDetails", error == null ? null : new XElement(s_ns + "GovTalkErrors", error)),
        new XElement(s_ns + "Body", document));

      return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + answer);
    }
  }
}

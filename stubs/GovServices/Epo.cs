// Stand-in for the tax portal EPO: checks the signature and content of a submission, files it under a new
// number (signed) or id (awaiting a signature), only checks it with test=1, and answers state queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace GovServices
{
  public class Epo
  {
    private class Filing
    {
      public string Key, Password, Date;
    }

    private readonly Dictionary<string, Filing> m_filed = new Dictionary<string, Filing>();
    private readonly Dictionary<string, Filing> m_awaitingSignature = new Dictionary<string, Filing>();
    private readonly Random m_random = new Random();

    public byte[] Handle(HttpListenerRequest request, byte[] body)
    {
      switch (request.Url.AbsolutePath.Trim('/').Split('/')[1])
      {
        case "podani":
          return Submit(request, body);
        case "stav":
          return State(m_filed, request.QueryString["cislo"], request.QueryString["heslo"], "PRIJATO");
        case "stav-offline":
          return State(m_awaitingSignature, request.QueryString["id"], request.QueryString["heslo"], "CEKA_NA_PODPIS");
      }

      return null;
    }

    private byte[] Submit(HttpListenerRequest request, byte[] body)
    {
      bool isSigned = request.ContentType.StartsWith("application/pkcs7");
      try
      {
        if (isSigned)
          Program.CheckSignedXml(body, out XDocument _);
        else
          XDocument.Load(new MemoryStream(body));
      }
      catch (Exception ex)
      {
        return Answer("CHYBA", new XElement("Chyba", new XAttribute("kod", isSigned ? "PODPIS" : "XML"),
          new XAttribute("text", "Podání nelze přijmout, podpis nebo obsah není platný: " + ex.Message)));
      }

      if (request.QueryString["test"] == "1")
        return Answer("ZKONTROLOVANO", null);

      Dictionary<string, Filing> filings = isSigned ? m_filed : m_awaitingSignature;
      Filing filing = new Filing
      {
        Key = isSigned ? DateTime.Now.Year + (m_filed.Count + 1).ToString("D6") : Guid.NewGuid().ToString("N"),
        Password = m_random.Next(100000, 999999).ToString(),
        Date = Program.Now()
      };
      filings[filing.Key] = filing;

      return Answer(isSigned ? "PRIJATO" : "CEKA_NA_PODPIS", Acknowledge(filing, isSigned));
    }

    private byte[] State(Dictionary<string, Filing> filings, string key, string password, string state)
    {
      if (key == null || !filings.TryGetValue(key, out Filing filing) || filing.Password != password)
        return Answer("CHYBA", new XElement("Chyba", new XAttribute("kod", "NEZNAME"), new XAttribute("text", "Podání s tímto číslem a heslem neexistuje.")));

      return Answer(state, Acknowledge(filing, filings == m_filed));
    }

    private static XElement Acknowledge(Filing filing, bool isSigned)
    {
      return isSigned
        ? new XElement("Potvrzeni", new XAttribute("cislo", filing.Key), new XAttribute("heslo", filing.Password), new XAttribute("datum", filing.Date))
        : new XElement("OfflinePotvrzeni", new XAttribute("id", filing.Key), new XAttribute("heslo", filing.Password));
    }

    private static byte[] Answer(string state, XElement content)
    {
      XElement answer = new XElement("Odpoved", new XAttribute("stav", state), new XAttribute("dalsiDotaz", DateTime.Now.AddMinutes(10).ToString("s")), content);
      return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + answer);
    }
  }
}

// Stand-in for the MFČR CRPDPH web service (unreliable VAT payers): answers from data/crpdph.xml.
using System;
using System.Linq;
using System.Xml.Linq;

namespace GovServices
{
  public class Crpdph
  {
    private static readonly XNamespace s_ns = "http://adis.mfcr.cz/rozhraniCRPDPH/";

    private readonly XElement m_data;

    public Crpdph(string dataFileName)
    {
      m_data = XElement.Load(dataFileName);
    }

    public XElement Answer(XElement request)
    {
      if (request.Name == s_ns + "StatusNespolehlivyPlatceRequest")
      {
        return Response("StatusNespolehlivyPlatceResponse", request.Elements(s_ns + "dic").Select(dic =>
          m_data.Elements(s_ns + "statusPlatceDPH").FirstOrDefault(payer => (string)payer.Attribute("dic") == dic.Value.Trim())
          ?? new XElement(s_ns + "statusPlatceDPH", new XAttribute("dic", dic.Value.Trim()), new XAttribute("nespolehlivyPlatce", "NENALEZEN"))));
      }

      if (request.Name == s_ns + "SeznamNespolehlivyPlatcuRequest")
      {
        return Response("SeznamNespolehlivyPlatcuResponse",
          m_data.Elements(s_ns + "statusPlatceDPH").Where(payer => (string)payer.Attribute("nespolehlivyPlatce") == "ANO"));
      }

      throw new ArgumentException("Neznámý požadavek " + request.Name);
    }

    private static XElement Response(string name, object payers)
    {
      return new XElement(s_ns + name,
        new XElement(s_ns + "status", new XAttribute("odpovedGenerovana", DateTime.Today.ToString("yyyy-MM-dd")),
          new XAttribute("statusCode", 0), new XAttribute("statusText", "OK")),
        payers);
    }
  }
}

// Stand-in for the ISIR web service (getIsirWsCuzkData): searches the records of data/isir.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GovServices
{
  public class Isir
  {
    private static readonly XNamespace s_ns = "http://isirws.cca.cz/types/";

    // druhStavKonkursu of proceedings that have ended
    private static readonly string[] s_ended = { "VYRIZENA", "PRAVOMOCNA", "ODSKRTNUTA" };

    private readonly XElement m_data;

    public Isir(string dataFileName)
    {
      m_data = XElement.Load(dataFileName);
    }

    public XElement Find(XElement request)
    {
      string ic = Program.Text(request, "ic"), rc = Program.Text(request, "rc"), name = Program.Text(request, "nazevOsoby");
      string firstName = Program.Text(request, "jmeno"), dateOfBirth = Program.Text(request, "datumNarozeni");
      XElement state = new XElement("stav");
      XElement answer = new XElement(s_ns + "getIsirWsCuzkDataResponse");

      IEnumerable<XElement> found;
      int relevance;
      if (ic != null)
      {
        found = Where("ic", ic);
        state.Add(new XElement("relevanceVstupu", "ic"));
        relevance = 1;
      }
      else if (rc != null)
      {
        found = Where("rc", rc);
        state.Add(new XElement("relevanceVstupu", "rc"));
        relevance = 1;
      }
      else if (name != null)
      {
        found = Where("nazevOsoby", name);
        if (firstName != null)
          found = found.Where(record => Same(Program.Text(record, "jmeno"), firstName));
        if (dateOfBirth != null)
          found = found.Where(record => Program.Text(record, "datumNarozeni") == dateOfBirth);
        state.Add(new XElement("relevanceVstupu", "nazevOsoby"));
        relevance = dateOfBirth != null ? 2 : 3;
      }
      else
      {
        state.Add(new XElement("kodChyby", "WS2"),
          new XElement("textChyby", "Nebylo zadáno žádné kritérium hledání."),
          new XElement("popisChyby", "Zadejte IČ, rodné číslo nebo název osoby (příjmení)."));
        answer.Add(state);
        return answer;
      }

      foreach (string criterion in new[] { "mesto", "ulice", "cisloPopisne" })
      {
        string value = Program.Text(request, criterion);
        if (value != null)
          found = found.Where(record => Same(Program.Text(record, criterion), value));
      }

      if (Program.Text(request, "filtrAktualniRizeni") == "T")
        found = found.Where(record => !s_ended.Contains(Program.Text(record, "druhStavKonkursu")));

      List<XElement> records = found.ToList();
      state.Add(new XElement("pocetVysledku", records.Count), records.Count != 0 ? new XElement("relevanceVysledku", relevance) : null,
        new XElement("casSynchronizace", (string)m_data.Attribute("casSynchronizace")));
      answer.Add(records.Select(record => new XElement(record)), state);

      return answer;
    }

    private IEnumerable<XElement> Where(string name, string value)
    {
      return m_data.Elements("data").Where(record => Same(Program.Text(record, name), value));
    }

    private static bool Same(string value, string criterion)
    {
      return string.Equals(value, criterion, StringComparison.CurrentCultureIgnoreCase);
    }
  }
}

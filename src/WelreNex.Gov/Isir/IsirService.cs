/*
 * Queries the insolvency register. Find runs one search and MultipleFind runs several in sequence,
 * both through Call. Call builds the request element, sends it with ServiceHelper.CallSoap to the
 * address GetUrl gives for IsirUrl, and maps the stav block and data records of the answer into an
 * IsirFindResponse. Exceptions are caught in the public methods and turned into error text
 * prefixed with CONNECTION_ERROR. Errors reported by the service itself come back as an ordinary
 * response with IsSuccess false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WelreNex.Gov.Isir
{
  /// <summary>
  /// Klient webové služby insolvenčního rejstříku (ISIR), SOAP na adresu z nastavení IsirUrl.
  /// Chyby služby i spojení vrací v ErrorMessage (krátce) a ErrorDescription (celé).
  /// </summary>
  public class IsirService
  {
    #region Public methods

    public IsirFindResponse Find(IsirFindRequest request)
    {
      try
      {
        return Call(request);
      }
      catch (Exception ex)
      {
        // Any exception from Call becomes a response with IsSuccess left false, the message in
        // ErrorMessage and the full exception text in ErrorDescription.
        return new IsirFindResponse { ErrorMessage = CONNECTION_ERROR + ex.Message, ErrorDescription = ex.ToString() };
      }
    }

    public IsirMultipleFindResponse MultipleFind(IEnumerable<IsirFindRequest> requests)
    {
      IsirMultipleFindResponse response = new IsirMultipleFindResponse();
      try
      {
        // The searches run one after another. If any call throws, the whole batch fails: earlier
        // results are dropped, IsSuccess stays false, and RequestCount and ResultData keep their
        // defaults of 0 and an empty list.
        List<IsirFindResponse> results = requests.Select(Call).ToList();

        response.IsSuccess = true;
        // A search rejected by the service (kodChyby present) still counts in RequestCount but
        // makes this false. With no requests at all, All gives true.
        response.IsAllRequestSuccess = results.All(result => result.IsSuccess);
        response.RequestCount = results.Count;
        response.ResultData = results;
      }
      catch (Exception ex)
      {
        response.ErrorMessage = CONNECTION_ERROR + ex.Message;
        response.ErrorDescription = ex.ToString();
      }

      return response;
    }

    #endregion

    #region Private methods

    private static IsirFindResponse Call(IsirFindRequest request)
    {
      // Optional returns null for empty criteria, and XElement skips null content, so only filled
      // criteria are sent while filtrAktualniRizeni is always present. Only the root element is in
      // s_ns; the children carry no namespace.
      XElement answer = ServiceHelper.CallSoap(ServiceHelper.GetUrl("IsirUrl"), new XElement(s_ns + "getIsirWsCuzkDataRequest",
        Optional("ic", request.Ico),
        Optional("rc", request.Rc),
        Optional("nazevOsoby", request.Name),
        Optional("jmeno", request.FirstName),
        Optional("datumNarozeni", request.DateOfBirth?.ToString("yyyy-MM-dd")),
        Optional("mesto", request.City),
        Optional("ulice", request.Street),
        Optional("cisloPopisne", request.StreetNumber),
        new XElement("filtrAktualniRizeni", request.FindOnlyActual ? "T" : "F")));

      // An answer without stav is read as an empty one, which gives IsSuccess true, zero records
      // and every Specified flag false.
      XElement state = answer.Element("stav") ?? new XElement("stav");
      // Casting a missing element to int? or DateTime? gives null, which is why each value is
      // paired with a Specified flag. A present but unparsable value throws and ends in the
      // CONNECTION_ERROR path.
      int? recordsCount = (int?)state.Element("pocetVysledku");
      int? outputRelevation = (int?)state.Element("relevanceVysledku");
      DateTime? synchronizationDate = (DateTime?)state.Element("casSynchronizace");

      return new IsirFindResponse
      {
        IsSuccess = state.Element("kodChyby") == null,
        ErrorCode = (string)state.Element("kodChyby"),
        IsErrorCodeSpecified = state.Element("kodChyby") != null,
        ErrorMessage = (string)state.Element("textChyby"),
        ErrorDescription = (string)state.Element("popisChyby"),
        RecordsCount = recordsCount ?? 0,
        IsRecordsCountSpecified = recordsCount.HasValue,
        InputRelevationResult = (string)state.Element("relevanceVstupu"),
        OutputRelevationResult = outputRelevation ?? 0,
        IsOutputRelevationResultSpecified = outputRelevation.HasValue,
        SynchronizationDate = synchronizationDate ?? default(DateTime),
        IsSynchronizationDateSpecified = synchronizationDate.HasValue,
        Data = answer.Elements("data").Select(ReadItem).ToList()
      };
    }

    private static IsirFindResponseItem ReadItem(XElement data)
    {
      DateTime? dateOfBirth = (DateTime?)data.Element("datumNarozeni");
      // Only the exact value T counts as true. Any other present value gives false with the
      // Specified flag true, and a missing element gives false with the flag false.
      string otherDebtor = (string)data.Element("dalsiDluznikVRizeni");

      return new IsirFindResponseItem
      {
        Ico = (string)data.Element("ic"),
        Rc = (string)data.Element("rc"),
        CisloSenatu = (int?)data.Element("cisloSenatu") ?? 0,
        DruhVec = (string)data.Element("druhVec"),
        BcVec = (int?)data.Element("bcVec") ?? 0,
        Rocnik = (int?)data.Element("rocnik") ?? 0,
        OrganizationName = (string)data.Element("nazevOrganizace"),
        DateOfBirth = dateOfBirth ?? default(DateTime),
        IsDateOfBirthSpecified = dateOfBirth.HasValue,
        TitleBefore = (string)data.Element("titulPred"),
        TitleAfter = (string)data.Element("titulZa"),
        FirstName = (string)data.Element("jmeno"),
        SureName = (string)data.Element("nazevOsoby"),
        AddressType = (string)data.Element("druhAdresy"),
        City = (string)data.Element("mesto"),
        Street = (string)data.Element("ulice"),
        StreetNumber = (string)data.Element("cisloPopisne"),
        Region = (string)data.Element("okres"),
        Country = (string)data.Element("zeme"),
        ZipCode = (string)data.Element("psc"),
        DruhStavuKonkursu = (string)data.Element("druhStavKonkursu"),
        Url = (string)data.Element("urlDetailRizeni"),
        IsDalsiUcastnikRizeni = otherDebtor == "T",
        IsDalsiUcastnikRizeniSpecified = otherDebtor != null
      };
    }

    private static XElement Optional(string name, string value)
    {
      return string.IsNullOrEmpty(value) ? null : new XElement(name, value);
    }

    #endregion

    #region Private fields

    private const string CONNECTION_ERROR = "Nepodařilo se spojit se službou ISIR: ";

    private static readonly XNamespace s_ns = "http://isirws.cca.cz/types/";

    #endregion
  }
}

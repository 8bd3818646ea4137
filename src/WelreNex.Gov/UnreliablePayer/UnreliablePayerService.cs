/*
 * Queries the VAT payer registry over SOAP. Status asks about given VAT numbers, and
 * UnreliablePayers asks for the whole list. Both send a request element through Call, which reads
 * the address setting on each call, reads the status attributes and converts each payer element
 * with ReadPayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WelreNex.Gov.UnreliablePayer
{
  /// <summary>
  /// Klient služby MFČR pro registr plátců DPH (CRPDPH), SOAP na adresu z nastavení UnreliablePayerUrl.
  /// </summary>
  public class UnreliablePayerService
  {
    #region Public methods

    public UnreliablePayerServiceResponse Status(UnreliablePayerServiceRequest request)
    {
      // Each number becomes its own dic element, without the country prefix.
      return Call(new XElement(s_ns + "StatusNespolehlivyPlatceRequest",
        request.VatNumbers.Select(vatNumber => new XElement(s_ns + "dic", StripCountryCode(vatNumber)))));
    }

    public UnreliablePayerServiceResponse UnreliablePayers()
    {
      // The list request has no child elements.
      return Call(new XElement(s_ns + "SeznamNespolehlivyPlatcuRequest"));
    }

    #endregion

    #region Private methods

    private static UnreliablePayerServiceResponse Call(XElement request)
    {
      XElement answer = ServiceHelper.CallSoap(ServiceHelper.GetUrl("UnreliablePayerUrl"), request);
      XElement status = answer.Element(s_ns + "status");

      return new UnreliablePayerServiceResponse
      {
        AnswerGeneratedAt = (DateTime)status.Attribute("odpovedGenerovana"),
        StatusCode = (int)status.Attribute("statusCode"),
        StatusText = (string)status.Attribute("statusText"),
        VatPayersInfo = answer.Elements(s_ns + "statusPlatceDPH").Select(ReadPayer).ToList()
      };
    }

    private static VatPayerInfo ReadPayer(XElement payer)
    {
      DateTime? dateOfPublic = (DateTime?)payer.Attribute("datumZverejneniNespolehlivosti");
      // Collects the ucet elements from every zverejneneUcty child of the payer.
      List<XElement> accounts = payer.Elements(s_ns + "zverejneneUcty").Elements(s_ns + "ucet").ToList();

      return new VatPayerInfo
      {
        VatNumber = (string)payer.Attribute("dic"),
        UnreliablePayer = (string)payer.Attribute("nespolehlivyPlatce"),
        DateOfPublic = dateOfPublic ?? default(DateTime),
        IsDateOfPublicSpecified = dateOfPublic.HasValue,
        StandardBankAccounts = accounts.Where(account => account.Element(s_ns + "standardniUcet") != null).Select(account =>
        {
          XElement number = account.Element(s_ns + "standardniUcet");
          DateTime? dateOfEnd = (DateTime?)account.Attribute("datumZverejneniUkonceni");
          return new StandardBankAccount
          {
            DateOfPublic = (DateTime)account.Attribute("datumZverejneni"),
            DateOfEnd = dateOfEnd ?? default(DateTime),
            IsDateOfEndSpecified = dateOfEnd.HasValue,
            Prefix = (string)number.Attribute("predcisli"),
            Number = (string)number.Attribute("cislo"),
            BankCode = (string)number.Attribute("kodBanky")
          };
        }).ToList(),
        NonStandardBankAccounts = accounts.Where(account => account.Element(s_ns + "nestandardniUcet") != null).Select(account =>
        {
          DateTime? dateOfEnd = (DateTime?)account.Attribute("datumZverejneniUkonceni");
          return new NonStandardBankAccount
          {
            DateOfPublic = (DateTime)account.Attribute("datumZverejneni"),
            DateOfEnd = dateOfEnd ?? default(DateTime),
            IsDateOfEndSpecified = dateOfEnd.HasValue,
            Number = (string)account.Element(s_ns + "nestandardniUcet").Attribute("cislo")
          };
        }).ToList()
      };
    }

    /// <summary>
    /// Trims the value and drops a leading CZ in any letter case, so " cz12345678 " becomes
    /// "12345678" and null becomes an empty string.
    /// </summary>
    private static string StripCountryCode(string vatNumber)
    {
      vatNumber = (vatNumber ?? string.Empty).Trim();
      return vatNumber.StartsWith("CZ", StringComparison.OrdinalIgnoreCase) ? vatNumber.Substring(2) : vatNumber;
    }

    #endregion

    #region Private fields

    private static readonly XNamespace s_ns = "http://adis.mfcr.cz/rozhraniCRPDPH/";

    #endregion
  }
}

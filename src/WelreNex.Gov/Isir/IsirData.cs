/*
 * Data carriers for insolvency register searches: the criteria of one search, its result with
 * status fields and found records, and the result of several searches at once. IsirService fills
 * the responses. Each Is...Specified flag says whether the matching value was present in the
 * service answer, because a missing number or date is left at 0 or default(DateTime) and not null.
 * Data and ResultData start as empty lists, so a response built without results still enumerates
 * as empty.
 */
using System;
using System.Collections.Generic;

namespace WelreNex.Gov.Isir
{
  /// <summary>
  /// Kritéria hledání subjektu v insolvenčním rejstříku.
  /// </summary>
  public class IsirFindRequest
  {
    public string Ico { get; set; }
    public string Rc { get; set; }
    public string Name { get; set; }
    public string FirstName { get; set; }
    /// <summary>
    /// Sent only when set, formatted as yyyy-MM-dd, so any time part is dropped.
    /// </summary>
    public DateTime? DateOfBirth { get; set; }
    /// <summary>
    /// Always sent, as T or F in filtrAktualniRizeni, so false is sent too.
    /// </summary>
    public bool FindOnlyActual { get; set; }
    public string Street { get; set; }
    public string StreetNumber { get; set; }
    public string City { get; set; }
  }

  public class IsirFindResponse
  {
    public bool IsSuccess { get; set; }
    public int RecordsCount { get; set; }
    public bool IsRecordsCountSpecified { get; set; }
    public string ErrorCode { get; set; }
    public bool IsErrorCodeSpecified { get; set; }
    public string ErrorMessage { get; set; }
    public string ErrorDescription { get; set; }
    public string InputRelevationResult { get; set; }
    public int OutputRelevationResult { get; set; }
    public bool IsOutputRelevationResultSpecified { get; set; }
    public DateTime SynchronizationDate { get; set; }
    public bool IsSynchronizationDateSpecified { get; set; }
    public IEnumerable<IsirFindResponseItem> Data { get; set; } = new List<IsirFindResponseItem>();
  }

  /// <summary>
  /// Jeden záznam o insolvenčním řízení.
  /// </summary>
  public class IsirFindResponseItem
  {
    public string Ico { get; set; }
    public string Rc { get; set; }
    public int CisloSenatu { get; set; }
    public string DruhVec { get; set; }
    public int BcVec { get; set; }
    public int Rocnik { get; set; }
    public string OrganizationName { get; set; }
    public DateTime DateOfBirth { get; set; }
    public bool IsDateOfBirthSpecified { get; set; }
    public string TitleBefore { get; set; }
    public string TitleAfter { get; set; }
    public string FirstName { get; set; }
    public string SureName { get; set; }
    public string AddressType { get; set; }
    public string City { get; set; }
    public string Street { get; set; }
    public string StreetNumber { get; set; }
    public string Region { get; set; }
    public string Country { get; set; }
    public string ZipCode { get; set; }
    public string DruhStavuKonkursu { get; set; }
    public string Url { get; set; }
    public bool IsDalsiUcastnikRizeni { get; set; }
    public bool IsDalsiUcastnikRizeniSpecified { get; set; }
  }

  public class IsirMultipleFindResponse
  {
    public bool IsSuccess { get; set; }
    /// <summary>
    /// True only when every single search came back without an error code. IsSuccess alone means
    /// only that no call threw.
    /// </summary>
    public bool IsAllRequestSuccess { get; set; }
    public int RequestCount { get; set; }
    public string ErrorMessage { get; set; }
    public string ErrorDescription { get; set; }
    public IEnumerable<IsirFindResponse> ResultData { get; set; } = new List<IsirFindResponse>();
  }
}

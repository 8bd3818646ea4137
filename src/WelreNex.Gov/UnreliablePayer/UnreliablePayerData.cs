/*
 * Request and result shapes for the VAT payer registry query, filled by UnreliablePayerService
 * from the SOAP answer.
 */
using System;
using System.Collections.Generic;

namespace WelreNex.Gov.UnreliablePayer
{
  public class UnreliablePayerServiceRequest
  {
    /// <summary>
    /// DIČ plátců, s předponou CZ nebo bez ní.
    /// </summary>
    public IEnumerable<string> VatNumbers { get; set; }
  }

  public class UnreliablePayerServiceResponse
  {
    public DateTime AnswerGeneratedAt { get; set; }
    public int StatusCode { get; set; }
    public string StatusText { get; set; }
    /// <summary>
    /// Holds one entry per statusPlatceDPH element in the answer.
    /// </summary>
    public IEnumerable<VatPayerInfo> VatPayersInfo { get; set; }
  }

  /// <summary>
  /// Stav plátce DPH a jeho zveřejněné účty.
  /// </summary>
  public class VatPayerInfo
  {
    public string VatNumber { get; set; }
    /// <summary>
    /// ANO, NE nebo NENALEZEN.
    /// </summary>
    public string UnreliablePayer { get; set; }
    public DateTime DateOfPublic { get; set; }
    /// <summary>
    /// False when the answer had no unreliability date; DateOfPublic then holds default(DateTime).
    /// </summary>
    public bool IsDateOfPublicSpecified { get; set; }
    /// <summary>
    /// Holds accounts that have a standardniUcet element; those with nestandardniUcet go to
    /// NonStandardBankAccounts.
    /// </summary>
    public IEnumerable<StandardBankAccount> StandardBankAccounts { get; set; }
    public IEnumerable<NonStandardBankAccount> NonStandardBankAccounts { get; set; }
  }

  public class StandardBankAccount
  {
    public DateTime DateOfPublic { get; set; }
    public DateTime DateOfEnd { get; set; }
    /// <summary>
    /// False when no end-of-publication date was given; DateOfEnd then holds default(DateTime).
    /// </summary>
    public bool IsDateOfEndSpecified { get; set; }
    /// <summary>
    /// Null when the account has no predcisli attribute.
    /// </summary>
    public string Prefix { get; set; }
    public string Number { get; set; }
    public string BankCode { get; set; }
  }

  public class NonStandardBankAccount
  {
    public DateTime DateOfPublic { get; set; }
    public DateTime DateOfEnd { get; set; }
    public bool IsDateOfEndSpecified { get; set; }
    public string Number { get; set; }
  }
}

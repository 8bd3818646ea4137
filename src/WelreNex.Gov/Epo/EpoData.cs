using System;

namespace WelreNex.Gov.Epo
{
  public class EpoServiceSubmitRequest
  {
    public string Document { get; set; }
    public string DocumentName { get; set; }
    /// <summary>
    /// Bez certifikátu se podání odešle nepodepsané a čeká na pozdější podpis.
    /// </summary>
    public string SignCertificateThumbprint { get; set; }
    public string Email { get; set; }
    public bool IsOnlyTestDocument { get; set; }
  }

  public class EpoServiceStateRequest
  {
    public string Number { get; set; }
    public string Password { get; set; }
  }

  public class EpoServiceOfflineStateRequest
  {
    public string DocumentId { get; set; }
    public string Password { get; set; }
  }

  public class EpoServiceResponse
  {
    /// <summary>
    /// Stav podle odpovědi EPO: PRIJATO, ZKONTROLOVANO, CEKA_NA_PODPIS nebo CHYBA.
    /// </summary>
    public string State { get; set; }
    public DateTime NextQuestionDate { get; set; }
    /// <summary>
    /// Celá odpověď EPO (XML).
    /// </summary>
    public string Data { get; set; }
    public EpoState InternalState { get; set; }
    public EpoAcknowledge Acknowledge { get; set; }
    public EpoOfflineAcknowledge OfflineAcknowledge { get; set; }
    public string CertThumbprint { get; set; }
    public string CertName { get; set; }
    public string StateDetailShort { get; set; }
    public string StateDetailFull { get; set; }
    public byte[] Pkcs7Data { get; set; }
  }

  public class EpoAcknowledge
  {
    public string Number { get; set; }
    public string Password { get; set; }
    public DateTime Date { get; set; }
  }

  public class EpoOfflineAcknowledge
  {
    public string DocumentId { get; set; }
    public string Password { get; set; }
  }

  public enum EpoState
  {
    /// <summary>
    /// Podání je přijato (PRIJATO).
    /// </summary>
    OK,
    /// <summary>
    /// Podání čeká na podpis (CEKA_NA_PODPIS).
    /// </summary>
    NEED_OFFLINE_SIGNATURE,
    /// <summary>
    /// Podání bylo jen zkontrolováno (ZKONTROLOVANO).
    /// </summary>
    CHECKED,
    ERROR
  }
}

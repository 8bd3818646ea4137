using System;

namespace WelreNex.Gov.Cssz
{
  public class CsszServiceSubmitRequest
  {
    public string XmlDocument { get; set; }
    public string VariableSymbol { get; set; }
    public string ClassName { get; set; }
    public string EType { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// Soubor s certifikátem ČSSZ, pro který se podání šifruje.
    /// </summary>
    public string CsszCertificateFileName { get; set; }
    public string SignCertificateThumbprint { get; set; }
    public FileSystemTemplateProvider TemplateProvider { get; set; }
  }

  public class CsszServicePollRequest
  {
    public string VariableSymbol { get; set; }
    public string CorrelationId { get; set; }
  }

  public class CsszServiceResponse
  {
    public string CorrelationId { get; set; }
    public DateTime GatewayTimestamp { get; set; }
    /// <summary>
    /// Qualifier odpovědi brány: acknowledgement, response nebo error.
    /// </summary>
    public string State { get; set; }
    public DateTime NextQuestionDate { get; set; }
    public bool IsCanceled { get; set; }
    public string CertThumbprint { get; set; }
    public string CertName { get; set; }
    public string StateDetailShort { get; set; }
    public string StateDetailFull { get; set; }
    public string XmlDocument { get; set; }
    public CsszState InternalState { get; set; }
  }

  public enum CsszState
  {
    /// <summary>
    /// Podání je zpracováno, odpověď nese výsledný dokument.
    /// </summary>
    OK,
    /// <summary>
    /// Podání čeká na zpracování, je třeba se zeptat znovu.
    /// </summary>
    WAITING,
    ERROR
  }
}

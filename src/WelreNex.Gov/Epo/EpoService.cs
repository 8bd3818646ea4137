/*
 * Talks to the EPO portal over plain HTTP calls. Submit posts the document; State and OfflineState
 * query by number and password, or by id and password, which match the fields an acknowledgement
 * carries. Every answer goes through ReadAnswer, which maps the stav attribute to EpoState and
 * copies acknowledgements and errors into the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace WelreNex.Gov.Epo
{
  /// <summary>
  /// Klient daňového portálu EPO na adresu z nastavení EpoUrl, pro testovací prostředí EpoTestUrl.
  /// </summary>
  public class EpoService
  {
    #region Construction

    public EpoService(bool isTestEnvironment)
    {
      m_url = ServiceHelper.GetUrl(isTestEnvironment ? "EpoTestUrl" : "EpoUrl");
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Odešle podání podepsané certifikátem SignCertificateThumbprint (PKCS#7), bez něj nepodepsané k pozdějšímu podpisu.
    /// </summary>
    public EpoServiceResponse Submit(EpoServiceSubmitRequest request)
    {
      EpoServiceResponse response = new EpoServiceResponse();
      // The bytes use the encoding the document declares: windows-1250 when declared, UTF-8
      // otherwise.
      byte[] content = ServiceHelper.GetXmlEncoding(request.Document).GetBytes(request.Document);
      string contentType = "text/xml";

      if (!string.IsNullOrEmpty(request.SignCertificateThumbprint))
      {
        X509Certificate2 signer = ServiceHelper.FindCertificate(request.SignCertificateThumbprint);
        // When a certificate is given, the PKCS#7 bytes replace the XML as the body and are also
        // kept in the response, and the content type changes to match.
        content = response.Pkcs7Data = ServiceHelper.Sign(content, signer);
        contentType = "application/pkcs7-mime";
        response.CertThumbprint = signer.Thumbprint;
        response.CertName = ServiceHelper.GetName(signer);
      }

      // Query values are percent-encoded, a null becomes empty, and IsOnlyTestDocument is sent as
      // 1 or 0.
      string url = $"{m_url}/podani?nazev={Escape(request.DocumentName)}&email={Escape(request.Email)}&test={(request.IsOnlyTestDocument ? 1 : 0)}";
      return ReadAnswer(ServiceHelper.Post(url, content, contentType), response);
    }

    public EpoServiceResponse State(EpoServiceStateRequest request)
    {
      byte[] answer = ServiceHelper.Get($"{m_url}/stav?cislo={Escape(request.Number)}&heslo={Escape(request.Password)}");
      return ReadAnswer(answer, new EpoServiceResponse());
    }

    public EpoServiceResponse OfflineState(EpoServiceOfflineStateRequest request)
    {
      byte[] answer = ServiceHelper.Get($"{m_url}/stav-offline?id={Escape(request.DocumentId)}&heslo={Escape(request.Password)}");
      return ReadAnswer(answer, new EpoServiceResponse());
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Fills the response passed in, so certificate data set by Submit is kept. The answer is
    /// decoded as UTF-8 and parsed as XML. A missing or unknown stav maps to ERROR, and a missing
    /// dalsiDotaz becomes the current time.
    /// </summary>
    private static EpoServiceResponse ReadAnswer(byte[] answer, EpoServiceResponse response)
    {
      response.Data = Encoding.UTF8.GetString(answer);
      XElement root = XDocument.Parse(response.Data).Root;
      XElement acknowledge = root.Element("Potvrzeni");
      XElement offlineAcknowledge = root.Element("OfflinePotvrzeni");
      List<XElement> errors = root.Elements("Chyba").ToList();

      response.State = (string)root.Attribute("stav");
      response.NextQuestionDate = (DateTime?)root.Attribute("dalsiDotaz") ?? DateTime.Now;
      response.InternalState = s_states.TryGetValue(response.State ?? string.Empty, out EpoState state) ? state : EpoState.ERROR;

      if (acknowledge != null)
      {
        response.Acknowledge = new EpoAcknowledge
        {
          Number = (string)acknowledge.Attribute("cislo"),
          Password = (string)acknowledge.Attribute("heslo"),
          Date = (DateTime)acknowledge.Attribute("datum")
        };
      }

      if (offlineAcknowledge != null)
      {
        response.OfflineAcknowledge = new EpoOfflineAcknowledge
        {
          DocumentId = (string)offlineAcknowledge.Attribute("id"),
          Password = (string)offlineAcknowledge.Attribute("heslo")
        };
      }

      // Errors take precedence: the short detail is the first error's text, and the full one lists
      // each error as kod: text. Without errors, both use the fixed text for the state.
      response.StateDetailShort = errors.Count != 0 ? (string)errors[0].Attribute("text") : s_stateDetails[response.InternalState];
      response.StateDetailFull = errors.Count != 0
        ? string.Join(Environment.NewLine, errors.Select(error => (string)error.Attribute("kod") + ": " + (string)error.Attribute("text")))
        : response.StateDetailShort;

      return response;
    }

    /// <summary>
    /// For example "a b&amp;c" becomes "a%20b%26c".
    /// </summary>
    private static string Escape(string value)
    {
      return Uri.EscapeDataString(value ?? string.Empty);
    }

    #endregion

    #region Private fields

    private static readonly Dictionary<string, EpoState> s_states = new Dictionary<string, EpoState>
    {
      { "PRIJATO", EpoState.OK },
      { "CEKA_NA_PODPIS", EpoState.NEED_OFFLINE_SIGNATURE },
      { "ZKONTROLOVANO", EpoState.CHECKED },
      { "CHYBA", EpoState.ERROR }
    };

    /// <summary>
    /// Has an entry for each EpoState value, so the lookup in ReadAnswer always finds one.
    /// </summary>
    private static readonly Dictionary<EpoState, string> s_stateDetails = new Dictionary<EpoState, string>
    {
      { EpoState.OK, "Podání bylo přijato." },
      { EpoState.NEED_OFFLINE_SIGNATURE, "Podání čeká na podpis." },
      { EpoState.CHECKED, "Podání bylo zkontrolováno bez chyb, nebylo podáno." },
      { EpoState.ERROR, "Podání nebylo přijato." }
    };

    private readonly string m_url;

    #endregion
  }
}

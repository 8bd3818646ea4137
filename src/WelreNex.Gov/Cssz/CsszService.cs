/*
 * Sends filings to the CSSZ GovTalk gateway and polls it for their outcome. SendSubmit signs the
 * XML, encrypts the signed bytes for the CSSZ certificate and nests the Base64 result in two text
 * templates. SendPoll builds a poll envelope from a CorrelationId and VariableSymbol. Both go
 * through Send, which posts to the URL chosen at construction and maps the qualifier and body of
 * the answer onto CsszState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace WelreNex.Gov.Cssz
{
  /// <summary>
  /// Klient podatelny ČSSZ (e-Podání, GovTalk) na adresu z nastavení CsszUrl, pro testovací prostředí CsszTestUrl.
  /// </summary>
  public class CsszService
  {
    #region Construction

    /// <summary>
    /// Reads the gateway address once, from the CsszTestUrl or CsszUrl app setting; every later
    /// call uses it.
    /// </summary>
    public CsszService(bool isTestEnvironment)
    {
      m_url = ServiceHelper.GetUrl(isTestEnvironment ? "CsszTestUrl" : "CsszUrl");
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Podepíše podání, zašifruje ho pro certifikát ČSSZ, vloží do obálek ze šablon a odešle.
    /// </summary>
    public CsszServiceResponse SendSubmit(CsszServiceSubmitRequest request)
    {
      FileSystemTemplateProvider templates = request.TemplateProvider;
      X509Certificate2 signer = ServiceHelper.FindCertificate(request.SignCertificateThumbprint);

      // The document bytes use the templates' encoding, the same one used for the final message.
      // They are signed before encryption, so the signed content travels inside the encrypted
      // envelope.
      EnvelopedCms envelope = new EnvelopedCms(new ContentInfo(ServiceHelper.Sign(templates.Encoding.GetBytes(request.XmlDocument), signer)));
      envelope.Encrypt(new CmsRecipient(new X509Certificate2(request.CsszCertificateFileName)));

      // The inner message is filled first because it becomes the {Message} value of the outer
      // envelope. It is inserted unescaped as markup, while the plain values are XML-escaped, and
      // a null Email becomes an empty string.
      string csszMessage = templates.GetCsszMessageTemplate()
        .Replace("{EType}", SecurityElement.Escape(request.EType))
        .Replace("{Content}", Convert.ToBase64String(envelope.Encode()));
      string message = templates.GetGovTalkMessageTemplate()
        .Replace("{Class}", SecurityElement.Escape(request.ClassName))
        .Replace("{VariableSymbol}", SecurityElement.Escape(request.VariableSymbol))
        .Replace("{Email}", SecurityElement.Escape(request.Email ?? string.Empty))
        .Replace("{Message}", csszMessage);

      CsszServiceResponse response = Send(templates.Encoding.GetBytes(message));
      response.CertThumbprint = signer.Thumbprint;
      response.CertName = ServiceHelper.GetName(signer);

      return response;
    }

    /// <summary>
    /// Zeptá se brány na výsledek zpracování podání.
    /// </summary>
    public CsszServiceResponse SendPoll(CsszServicePollRequest request)
    {
      // Qualifier poll with Function submit asks about an earlier submission, which the
      // CorrelationID identifies.
      XElement message = new XElement(s_ns + "GovTalkMessage",
        new XElement(s_ns + "EnvelopeVersion", "2.0"),
        new XElement(s_ns + "Header",
          new XElement(s_ns + "MessageDetails",
            new XElement(s_ns + "Qualifier", "poll"),
            new XElement(s_ns + "Function", "submit"),
            new XElement(s_ns + "CorrelationID", request.CorrelationId))),
        new XElement(s_ns + "GovTalkDetails",
          new XElement(s_ns + "Keys", new XElement(s_ns + "Key", new XAttribute("Type", "vars"), request.VariableSymbol))),
        new XElement(s_ns + "Body"));

      return Send(Encoding.UTF8.GetBytes(message.ToString()));
    }

    #endregion

    #region Private methods

    private CsszServiceResponse Send(byte[] message)
    {
      byte[] answerContent = ServiceHelper.Post(m_url, message, "text/xml");
      // Header and MessageDetails must be present. Body and Error elements are optional, and Error
      // elements are collected from anywhere in the answer.
      XDocument answer = XDocument.Load(new MemoryStream(answerContent));

      XElement details = answer.Root.Element(s_ns + "Header").Element(s_ns + "MessageDetails");
      XElement document = answer.Root.Element(s_ns + "Body")?.Elements().FirstOrDefault();
      List<XElement> errors = answer.Root.Descendants(s_ns + "Error").ToList();

      CsszServiceResponse response = new CsszServiceResponse
      {
        State = (string)details.Element(s_ns + "Qualifier"),
        CorrelationId = (string)details.Element(s_ns + "CorrelationID"),
        GatewayTimestamp = (DateTime)details.Element(s_ns + "GatewayTimestamp")
      };
      // A missing PollInterval counts as zero, so the next question time equals the gateway time.
      // With PollInterval="30" and a timestamp of 10:00:00 it becomes 10:00:30.
      response.NextQuestionDate = response.GatewayTimestamp.AddSeconds((int?)details.Element(s_ns + "ResponseEndPoint")?.Attribute("PollInterval") ?? 0);

      // An error qualifier wins over any body content. The raw answer is kept, the first error
      // text (or a fixed message) becomes the short detail, and each error becomes one line
      // Number: Text.
      if (response.State == "error")
      {
        response.InternalState = CsszState.ERROR;
        response.IsCanceled = true;
        response.XmlDocument = Encoding.UTF8.GetString(answerContent);
        response.StateDetailShort = errors.Select(error => (string)error.Element(s_ns + "Text")).FirstOrDefault() ?? "Brána podání odmítla.";
        response.StateDetailFull = string.Join(Environment.NewLine,
          errors.Select(error => (string)error.Element(s_ns + "Number") + ": " + (string)error.Element(s_ns + "Text")));
      }
      else if (document != null)
      {
        response.InternalState = CsszState.OK;
        // Removes empty namespace declarations from the document element only, so its serialized
        // form does not carry xmlns="". The windows-1250 declaration is then prepended as plain
        // text.
        document.Attributes().Where(attribute => attribute.IsNamespaceDeclaration && attribute.Value.Length == 0).Remove();
        response.XmlDocument = "<?xml version=\"1.0\" encoding=\"windows-1250\"?>" + Environment.NewLine + document;
        response.StateDetailShort = response.StateDetailFull = "Podání bylo zpracováno, potvrzení je v souboru XML.";
      }
      else
      {
        // Any other qualifier without a Body child lands here; the full detail tells the user when
        // to ask again.
        response.InternalState = CsszState.WAITING;
        response.StateDetailShort = "Podání bylo přijato bránou a čeká na zpracování.";
        response.StateDetailFull = response.StateDetailShort + $" Na výsledek se zeptejte po {response.NextQuestionDate:dd.MM.yyyy HH:mm:ss}.";
      }

      return response;
    }

    #endregion

    #region Private fields

    private static readonly XNamespace s_ns = "http://www.govtalk.gov.uk/CM/envelope";

    private readonly string m_url;

    #endregion
  }
}

/*
 * Shared plumbing for the service clients. It reads endpoint addresses from app settings, posts
 * and fetches bytes with WebClient, wraps SOAP 1.1 calls, finds signing certificates, signs with
 * CMS and fills validation dictionaries.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace WelreNex.Gov
{
  /// <summary>
  /// Společné části klientů státních služeb: adresy z konfigurace, přenos, podpis a kontrola požadavků.
  /// </summary>
  internal static class ServiceHelper
  {
    #region Transport

    public static string GetUrl(string settingName)
    {
      // Returns null when the setting is absent.
      return ConfigurationManager.AppSettings[settingName];
    }

    public static byte[] Post(string url, byte[] content, string contentType)
    {
      using (WebClient client = new WebClient())
      {
        client.Headers[HttpRequestHeader.ContentType] = contentType;
        // Every POST carries an empty quoted SOAPAction header, including the CSSZ and EPO posts
        // that are not SOAP calls.
        client.Headers["SOAPAction"] = "\"\"";
        return client.UploadData(url, content);
      }
    }

    public static byte[] Get(string url)
    {
      using (WebClient client = new WebClient())
      {
        return client.DownloadData(url);
      }
    }

    /// <summary>
    /// Pošle SOAP 1.1 požadavek a vrátí první element těla odpovědi.
    /// </summary>
    public static XElement CallSoap(string url, XElement request)
    {
      XElement envelope = new XElement(s_soap + "Envelope", new XElement(s_soap + "Body", request));
      byte[] answer = Post(url, Encoding.UTF8.GetBytes(envelope.ToString()), "text/xml; charset=utf-8");

      // Returns the first child of the response Body; an empty Body throws.
      return XDocument.Load(new MemoryStream(answer)).Root.Element(s_soap + "Body").Elements().First();
    }

    #endregion

    #region Signing

    /// <summary>
    /// Certifikát s privátním klíčem z úložiště CurrentUser\My, nebo null.
    /// </summary>
    public static X509Certificate2 FindCertificate(string thumbprint)
    {
      X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
      store.Open(OpenFlags.ReadOnly);
      try
      {
        // validOnly is false, so expired or untrusted certificates are found too. Only the first
        // match is considered, and it is returned only if it has a private key.
        X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
        return found.Count != 0 && found[0].HasPrivateKey ? found[0] : null;
      }
      finally
      {
        // The store is closed even when the search throws.
        store.Close();
      }
    }

    public static byte[] Sign(byte[] content, X509Certificate2 certificate)
    {
      // detached is false, so the signed output embeds the content itself.
      SignedCms signedCms = new SignedCms(new ContentInfo(content), false);
      signedCms.ComputeSignature(new CmsSigner(certificate));
      return signedCms.Encode();
    }

    public static string GetName(X509Certificate2 certificate)
    {
      // Takes the name from the subject, not the issuer.
      return certificate.GetNameInfo(X509NameType.SimpleName, false);
    }

    /// <summary>
    /// Kódování, ve kterém XML dokument nese jeho deklarace (windows-1250, jinak utf-8).
    /// </summary>
    public static Encoding GetXmlEncoding(string xml)
    {
      // Any declaration other than windows-1250, or none at all, yields UTF-8.
      return EncodingHelper.IsXmlWin1250(xml) ? Encoding.GetEncoding("windows-1250") : new UTF8Encoding(false);
    }

    #endregion

    #region Validation

    public static void CheckRequired(IDictionary<string, string> errors, string name, string value)
    {
      // Whitespace-only counts as missing, and the message replaces any earlier one under the same
      // name.
      if (string.IsNullOrWhiteSpace(value))
      {
        errors[name] = "Hodnota musí být zadána.";
      }
    }

    public static void CheckSignCertificate(IDictionary<string, string> errors, string name, string thumbprint)
    {
      // A blank thumbprint passes here, so whether it is required is left to CheckRequired.
      if (!string.IsNullOrWhiteSpace(thumbprint) && FindCertificate(thumbprint) == null)
      {
        errors[name] = "Certifikát pro podpis s privátním klíčem nebyl nalezen v úložišti certifikátů.";
      }
    }

    #endregion

    #region Private fields

    private static readonly XNamespace s_soap = "http://schemas.xmlsoap.org/soap/envelope/";

    #endregion
  }
}

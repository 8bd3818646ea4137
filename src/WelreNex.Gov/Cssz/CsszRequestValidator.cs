/*
 * Checks a CSSZ submit request before it is sent. Each failing property gets one message in a
 * dictionary keyed by its name, so a later check on the same key replaces an earlier one. Presence
 * checks run first, then checks that the signing certificate, the CSSZ certificate file and both
 * template files exist.
 */
using System.Collections.Generic;
using System.IO;

namespace WelreNex.Gov.Cssz
{
  public class CsszRequestValidator
  {
    /// <summary>
    /// Vrací jméno vlastnosti požadavku a popis chyby; prázdný slovník, je-li požadavek v pořádku.
    /// </summary>
    public IDictionary<string, string> ValidateSubmitRequest(CsszServiceSubmitRequest request)
    {
      Dictionary<string, string> errors = new Dictionary<string, string>();

      ServiceHelper.CheckRequired(errors, nameof(request.XmlDocument), request.XmlDocument);
      ServiceHelper.CheckRequired(errors, nameof(request.VariableSymbol), request.VariableSymbol);
      ServiceHelper.CheckRequired(errors, nameof(request.ClassName), request.ClassName);
      ServiceHelper.CheckRequired(errors, nameof(request.EType), request.EType);
      ServiceHelper.CheckRequired(errors, nameof(request.CsszCertificateFileName), request.CsszCertificateFileName);
      ServiceHelper.CheckRequired(errors, nameof(request.SignCertificateThumbprint), request.SignCertificateThumbprint);
      ServiceHelper.CheckSignCertificate(errors, nameof(request.SignCertificateThumbprint), request.SignCertificateThumbprint);

      // Runs only for a non-blank name, so it never overwrites the missing-value message set
      // above.
      if (!string.IsNullOrWhiteSpace(request.CsszCertificateFileName) && !File.Exists(request.CsszCertificateFileName))
      {
        errors[nameof(request.CsszCertificateFileName)] = "Soubor s certifikátem ČSSZ neexistuje: " + request.CsszCertificateFileName;
      }

      // Both template paths share one key, so when both are missing only the second path appears
      // in the message.
      foreach (string templateFileName in new[] { request.TemplateProvider.CsszMessageTemplateFileName, request.TemplateProvider.GovTalkMessageTemplateFileName })
      {
        if (!File.Exists(templateFileName))
        {
          errors[nameof(request.TemplateProvider)] = "Šablona obálky podání neexistuje: " + templateFileName;
        }
      }

      return errors;
    }
  }
}

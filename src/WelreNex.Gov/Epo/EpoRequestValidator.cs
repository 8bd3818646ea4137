/*
 * Validates EPO requests into dictionaries keyed by property name; an empty dictionary means the
 * request can be sent.
 */
using System.Collections.Generic;

namespace WelreNex.Gov.Epo
{
  /// <summary>
  /// Kontroly požadavků na EPO; vrací jméno vlastnosti požadavku a popis chyby.
  /// </summary>
  public class EpoRequestValidator
  {
    /// <summary>
    /// The document is required. The thumbprint is optional, but when given it must match a
    /// certificate with a private key in the current user's store.
    /// </summary>
    public IDictionary<string, string> ValidateSubmitRequest(EpoServiceSubmitRequest request)
    {
      Dictionary<string, string> errors = new Dictionary<string, string>();

      ServiceHelper.CheckRequired(errors, nameof(request.Document), request.Document);
      ServiceHelper.CheckSignCertificate(errors, nameof(request.SignCertificateThumbprint), request.SignCertificateThumbprint);

      return errors;
    }

    public IDictionary<string, string> ValidateStateRequest(EpoServiceStateRequest request)
    {
      Dictionary<string, string> errors = new Dictionary<string, string>();
      // A null state request gets a single Request entry and skips the field checks, which would
      // otherwise dereference it.
      if (request == null)
      {
        errors["Request"] = NO_REQUEST;
        return errors;
      }

      ServiceHelper.CheckRequired(errors, nameof(request.Number), request.Number);
      ServiceHelper.CheckRequired(errors, nameof(request.Password), request.Password);

      return errors;
    }

    /// <summary>
    /// Same rules as the state request, with the document id in place of the number.
    /// </summary>
    public IDictionary<string, string> ValidateOfflineStateRequest(EpoServiceOfflineStateRequest request)
    {
      Dictionary<string, string> errors = new Dictionary<string, string>();
      if (request == null)
      {
        errors["Request"] = NO_REQUEST;
        return errors;
      }

      ServiceHelper.CheckRequired(errors, nameof(request.DocumentId), request.DocumentId);
      ServiceHelper.CheckRequired(errors, nameof(request.Password), request.Password);

      return errors;
    }

    private const string NO_REQUEST = "Požadavek na stav podání není zadán.";
  }
}

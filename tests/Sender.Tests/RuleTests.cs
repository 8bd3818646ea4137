/*
 * Checks the encoding test on XML text and which keys the Cssz and Epo validators report for bad
 * requests, without running Sender.exe. Each validator call returns a dictionary keyed by the
 * names of the failing properties, and the tests compare only those keys. The class joins the
 * Sender collection, so the shared fixture puts the SIGNER_THUMBPRINT signer into the store before
 * these tests run.
 */
using WelreNex.Gov;
using WelreNex.Gov.Cssz;
using WelreNex.Gov.Epo;
using Xunit;

namespace Sender.Tests
{
  /// <summary>
  /// The rules the jobs rest on: encoding detection and the validators' error paths.
  /// </summary>
  [Collection("Sender")]
  public class RuleTests
  {
    [Fact]
    public void EncodingIsTakenFromXmlDeclarationOnly()
    {
      Assert.True(EncodingHelper.IsXmlUtf8("<?xml version=\"1.0\" encoding=\"UTF-8\"?><a/>"));
      // A leading byte-order mark, single quotes and a standalone attribute must not hide the
      // declared encoding.
      Assert.True(EncodingHelper.IsXmlWin1250("\uFEFF<?xml version='1.0' encoding='windows-1250' standalone='yes'?>"));
      // Only the declaration counts, so an encoding attribute on a later element leaves the answer
      // false.
      Assert.False(EncodingHelper.IsXmlWin1250("<?xml version=\"1.0\" encoding=\"utf-8\"?><a encoding=\"windows-1250\"/>"));
      Assert.False(EncodingHelper.IsXmlUtf8("<a/>"));
      // Null input must give false rather than throw.
      Assert.False(EncodingHelper.IsXmlUtf8(null));
    }

    [Fact]
    public void CsszValidatorNamesMissingValuesFilesAndCertificate()
    {
      var request = new CsszServiceSubmitRequest
      {
        XmlDocument = "<?xml version=\"1.0\" encoding=\"utf-8\"?><a/>",
        VariableSymbol = "1234567890",
        ClassName = "PVPOJ",
        EType = "PVPOJ",
        CsszCertificateFileName = SenderFixture.CsszCertificate,
        SignCertificateThumbprint = SenderFixture.SIGNER_THUMBPRINT,
        TemplateProvider = new FileSystemTemplateProvider(false)
      };
      var validator = new CsszRequestValidator();
      Assert.Empty(validator.ValidateSubmitRequest(request));

      // Each of these four changes is meant to break exactly one check, so exactly four keys are
      // expected back.
      request.VariableSymbol = " ";
      request.CsszCertificateFileName = "chybi.cer";
      request.SignCertificateThumbprint = "0000000000000000000000000000000000000000";
      request.TemplateProvider.CsszMessageTemplateName = "chybi.xml";
      var errors = validator.ValidateSubmitRequest(request);

      // The keys go into a SortedSet before the comparison, so the order in which the validator
      // adds errors does not matter here.
      Assert.Equal(new[] { "CsszCertificateFileName", "SignCertificateThumbprint", "TemplateProvider", "VariableSymbol" }, new System.Collections.Generic.SortedSet<string>(errors.Keys));
    }

    [Fact]
    public void EpoValidatorChecksEachRequest()
    {
      var validator = new EpoRequestValidator();

      Assert.Empty(validator.ValidateSubmitRequest(new EpoServiceSubmitRequest { Document = "<a/>" }));
      // These assertions compare Keys without sorting, so they also depend on the order in which
      // the validator adds its errors.
      Assert.Equal(new[] { "SignCertificateThumbprint" },
        validator.ValidateSubmitRequest(new EpoServiceSubmitRequest { Document = "<a/>", SignCertificateThumbprint = "00" }).Keys);
      Assert.Equal(new[] { "Number", "Password" }, validator.ValidateStateRequest(new EpoServiceStateRequest()).Keys);
      Assert.Equal(new[] { "Password" }, validator.ValidateOfflineStateRequest(new EpoServiceOfflineStateRequest { DocumentId = "1" }).Keys);
      // A null request is reported under the key Request instead of throwing.
      Assert.Equal(new[] { "Request" }, validator.ValidateOfflineStateRequest(null).Keys);
    }
  }
}

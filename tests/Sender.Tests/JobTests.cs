/*
 * End-to-end tests that run each Sender job through the fixture's Run helper. INI text naming a
 * job section goes in, the key/value output comes back, and message files such as ST_SHORT.MSG,
 * ST_FULL.MSG and EXCEPT.MSG are checked with Read. Several tests chain jobs: the CorrelationId,
 * Number, Password or DocumentId from a submit is the input of a later poll or state query. The
 * GovServices instances must therefore still hold the submission when the second job runs. Being
 * in one xUnit collection keeps these tests from running in parallel, which matters because they
 * share Folder and its file names.
 */
using System.IO;
using System.Text;
using Xunit;
using static Sender.Tests.SenderFixture;

namespace Sender.Tests
{
  /// <summary>
  /// Each job as the accounting program runs it: an INI file in, Sender.exe, the output files read back.
  /// </summary>
  [Collection("Sender")]
  public class JobTests
  {
    /// <summary>
    /// Code page passed to Run and Read for jobs whose INI and message files are windows-1250.
    /// Tests that omit it rely on the fixture's default encoding.
    /// </summary>
    private const int WIN1250 = 1250;

    [Fact]
    public void IsirFindReadsSectionCaseInsensitivelyAndFindsCompanyByIco()
    {
      // The lower-case section name, the comment lines and the spaces around the value check that
      // the INI reader ignores case, comments and surrounding whitespace.
      var output = Run("isirfind", "; volá účetní program\r\n[isirfind]\r\n  Ico=25596641  \r\n; komentář\r\n", WIN1250);

      Assert.Equal("True", output["IsSuccess"]);
      Assert.Equal("1", output["RecordsCount"]);
      Assert.Equal("25596641", output["IsirData.0.Ico"]);
      Assert.Equal("Na Příkopě", output["IsirData.0.Street"]);
      Assert.Equal("False", output["IsirData.0.IsDateOfBirthSpecified"]);
    }

    [Fact]
    public void IsirFindWithoutCriterionWritesServiceMessage()
    {
      // City alone is no search criterion, so the GovServices ISIR service answers with error code
      // WS2. The job still writes its output, with IsSuccess False and the service text in
      // ST_SHORT.MSG.
      var output = Run("isirnone", "[IsirFind]\r\nCity=Brno\r\n", WIN1250);

      Assert.Equal("False", output["IsSuccess"]);
      Assert.Equal("WS2", output["ErrorCode"]);
      Assert.Contains("kritérium", Read("ST_SHORT.MSG", WIN1250));
    }

    [Fact]
    public void IsirMultipleFindAnswersEachRequestAndLeavesOutEndedProceeding()
    {
      // Request.1 combines a name with a date of birth, which the GovServices ISIR service reports
      // as relevance 2 (a name without a date gives 3). OnlyActual=true drops proceedings in an
      // ended state, leaving one record.
      var output = Run("isirmulti", "[IsirMultipleFind]\r\nRequestCount=2\r\nRequest.0.Rc=7552121234\r\n" +
        "Request.1.Name=Černý\r\nRequest.1.FirstName=Jiří\r\nRequest.1.DateOfBirth=1968-07-03\r\nRequest.1.OnlyActual=true\r\n", WIN1250);

      Assert.Equal("True", output["IsAllRequestSuccess"]);
      Assert.Equal("Dvořáková", output["Request.0.IsirData.0.SureName"]);
      Assert.Equal("1", output["Request.1.RecordsCount"]);
      Assert.Equal("2", output["Request.1.OutputRelevationResult"]);
      Assert.Equal("2026", output["Request.1.IsirData.0.Rocnik"]);
    }

    [Fact]
    public void UnreliablePayerStatusAnswersEachVatNumber()
    {
      // The three VAT numbers cover three outcomes: a reliable payer with bank accounts, an
      // unreliable one, and one missing from the data. The missing one is answered with NENALEZEN
      // and not left out, so the count stays 3.
      var output = Run("upstatus", "[UnreliablePayerStatus]\r\nVatNumbersCount=3\r\nVatNumber.0=CZ27082440\r\nVatNumber.1=12345678\r\nVatNumber.2=CZ99999999\r\n");

      Assert.Equal("3", output["VatPayerInfoCount"]);
      Assert.Equal("NE", output["VatPayerInfo.0.UnreliablePayer"]);
      Assert.Equal("2000145399", output["VatPayerInfo.0.StdBankAccount.0.Number"]);
      Assert.Equal("True", output["VatPayerInfo.0.StdBankAccount.0.IsDateOfEndSpecified"]);
      Assert.Equal("False", output["VatPayerInfo.0.NonStdBankAccount.0.IsDateOfEndSpecified"]);
      Assert.Equal("ANO", output["VatPayerInfo.1.UnreliablePayer"]);
      Assert.Equal("True", output["VatPayerInfo.1.IsDateOfPublicSpecified"]);
      Assert.Equal("NENALEZEN", output["VatPayerInfo.2.UnreliablePayer"]);
    }

    [Fact]
    public void UnreliablePayerListListsUnreliablePayers()
    {
      // Only records marked ANO are listed, in the order of the GovServices data file.
      var output = Run("uplist", "[UnreliablePayerList]\r\nShowErrors=false\r\n");

      Assert.Equal("2", output["VatPayerInfoCount"]);
      Assert.Equal("12345678", output["VatPayerInfo.0.VatNumber"]);
      Assert.Equal("87654321", output["VatPayerInfo.1.VatNumber"]);
    }

    [Fact]
    public void CsszSubmitOfUtf8FormIsAcknowledged()
    {
      var output = Run("csszsubmit", CsszSubmitIni("formutf8", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<NEMPRI><Jmeno>Žofie</Jmeno></NEMPRI>", Encoding.UTF8));

      Assert.Equal("acknowledgement", output["State"]);
      // 32 characters is the length of a Guid formatted with N, which is how the GovServices
      // gateway issues correlation ids.
      Assert.Equal(32, output["CorrelationId"].Length);
      Assert.Equal(SIGNER_THUMBPRINT, output["CertThumbprint"]);
      Assert.Equal("Jan Novák", output["CertName"]);
    }

    [Fact]
    public void CsszPollOfWin1250SubmissionWritesReceipt()
    {
      // The form file is written in windows-1250 and declares it. The receipt is read back with
      // the code page that XmlEncoding reports.
      var submit = Run("csszsubmit1250", CsszSubmitIni("form1250", "<?xml version=\"1.0\" encoding=\"windows-1250\"?>\r\n<PVPOJ><Jmeno>Jiří</Jmeno></PVPOJ>", Encoding.GetEncoding(WIN1250)));
      // The poll must send the same VarSymbol as the submit, because the GovServices gateway
      // answers a mismatch with error 1002.
      var output = Run("csszpoll", $"[CsszPoll]\r\nCorrelationId={submit["CorrelationId"]}\r\nVarSymbol=1234567890\r\n");

      Assert.Equal("response", output["State"]);
      Assert.Equal("windows-1250", output["XmlEncoding"]);
      string receipt = File.ReadAllText(output["XmlFile"], Encoding.GetEncoding(WIN1250));
      Assert.Contains("<Trida>PVPOJ</Trida>", receipt);
      Assert.Contains("<VariabilniSymbol>1234567890</VariabilniSymbol>", receipt);
      Assert.Contains("<Podepsal>Jan Novák</Podepsal>", receipt);
    }

    [Fact]
    public void CsszPollInOtherEnvironmentGetsGatewayError()
    {
      var submit = Run("csszsubmittest", CsszSubmitIni("formtest", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<NEMPRI/>", Encoding.UTF8));
      // TestEnvironment=false sends the poll to a different gateway instance from the one that
      // took the submit. That instance does not know the CorrelationID and answers with error
      // 1001.
      var output = Run("csszpollprod", $"[CsszPoll]\r\nTestEnvironment=false\r\nCorrelationId={submit["CorrelationId"]}\r\nVarSymbol=1234567890\r\n");

      Assert.Equal("error", output["State"]);
      Assert.Equal("True", output["IsCanceled"]);
      Assert.Equal("utf-8", output["XmlEncoding"]);
      // ST_SHORT.MSG gets the gateway's error text, and ST_FULL.MSG gets the same error prefixed
      // with its number.
      Assert.Contains("CorrelationID", Read("ST_SHORT.MSG"));
      Assert.StartsWith("1001: ", Read("ST_FULL.MSG"));
    }

    [Fact]
    public void EpoSubmitSignedThenStateAnswersFromFiling()
    {
      File.WriteAllText(Path.Combine(Folder, "dphdp3.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Pisemnost><DPHDP3/></Pisemnost>");
      var submit = Run("eposubmit", $"[EpoSubmit]\r\nXmlFileName=dphdp3.xml\r\nXmlDocumentName=DPHDP3\r\nSignCertificateThumbprint={SIGNER_THUMBPRINT}\r\n");

      Assert.Equal("PRIJATO", submit["State"]);
      Assert.Equal("Jan Novák", submit["CertName"]);
      Assert.True(File.Exists(submit["P7SFile"]));

      var state = Run("epostate", $"[EpoState]\r\nNumber={submit["Number"]}\r\nPassword={submit["Password"]}\r\n");
      Assert.Equal("PRIJATO", state["State"]);
      // The state query returns the date stored at filing, so both GatewayTimestamp values match.
      Assert.Equal(submit["GatewayTimestamp"], state["GatewayTimestamp"]);

      // The value ends in =0 after the real password, so the number stays valid but the password
      // no longer matches, and the answer is CHYBA with the neexistuje text.
      var wrongPassword = Run("epostatewrong", $"[EpoState]\r\nNumber={submit["Number"]}\r\nPassword={submit["Password"]}=0\r\n");
      Assert.Equal("CHYBA", wrongPassword["State"]);
      Assert.Contains("neexistuje", Read("ST_SHORT.MSG"));

      // Filings are held per environment instance, so the same number and password are unknown
      // outside the test environment.
      var otherEnvironment = Run("epostateprod", $"[EpoState]\r\nTestEnvironment=false\r\nNumber={submit["Number"]}\r\nPassword={submit["Password"]}\r\n");
      Assert.Equal("CHYBA", otherEnvironment["State"]);
    }

    [Fact]
    public void EpoSubmitUnsignedAwaitsSignatureAndOfflineStateSaysSo()
    {
      File.WriteAllText(Path.Combine(Folder, "dphdp3.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Pisemnost><DPHDP3/></Pisemnost>");
      // Without SignCertificateThumbprint the document is sent unsigned. It is filed under a new
      // DocumentId with CEKA_NA_PODPIS and gets no number.
      var submit = Run("eposubmitoffline", "[EpoSubmit]\r\nXmlFileName=dphdp3.xml\r\n");
      Assert.Equal("CEKA_NA_PODPIS", submit["State"]);

      var output = Run("epooffline", $"[EpoOfflineState]\r\nDocumentId={submit["DocumentId"]}\r\nPassword={submit["Password"]}\r\n");
      Assert.Equal("CEKA_NA_PODPIS", output["State"]);
      Assert.Equal(submit["DocumentId"], output["DocumentId"]);
    }

    [Fact]
    public void EpoSubmitOnlyTestDocumentIsCheckedNotFiled()
    {
      File.WriteAllText(Path.Combine(Folder, "dphdp3.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Pisemnost><DPHDP3/></Pisemnost>");
      // With OnlyTestDocument the document is only checked: ZKONTROLOVANO comes back, and no
      // Number is written because nothing is filed.
      var output = Run("epotest", $"[EpoSubmit]\r\nXmlFileName=dphdp3.xml\r\nOnlyTestDocument=true\r\nSignCertificateThumbprint={SIGNER_THUMBPRINT}\r\n");

      Assert.Equal("ZKONTROLOVANO", output["State"]);
      Assert.False(output.ContainsKey("Number"));
    }

    [Fact]
    public void InvalidRequestEndsInExceptionFile()
    {
      // With Password missing, the job writes no output values, and EXCEPT.MSG begins with the
      // name of the missing key.
      var output = Run("epostatenopassword", "[EpoState]\r\nNumber=2026000001\r\n");

      Assert.Empty(output);
      Assert.StartsWith("Password: ", Read("EXCEPT.MSG"));
    }

    /// <summary>
    /// Writes the form into Folder in the given encoding and returns the CsszSubmit INI that names
    /// it. The INI uses variable symbol 1234567890, class PVPOJ, and the gateway certificate and
    /// signer thumbprint from the fixture; the CSSZ poll tests poll with that same variable symbol.
    /// </summary>
    private static string CsszSubmitIni(string formName, string form, Encoding encoding)
    {
      File.WriteAllText(Path.Combine(Folder, formName + ".xml"), form, encoding);
      return $"[CsszSubmit]\r\nXmlFileName={formName}.xml\r\nVarSymbol=1234567890\r\nClassName=PVPOJ\r\nEType=PVPOJ\r\n" +
        $"Email=ucetni@example.cz\r\nCsszCertificateFileName={CsszCertificate}\r\nSignCertificateThumbprint={SIGNER_THUMBPRINT}\r\n";
    }
  }
}

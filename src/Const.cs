/*
 * Central names shared by the sender: two text-encoding names, a code page number, operation
 * identifiers, fixed message file names, and the keys under which settings are looked up in the
 * configuration dictionary.
 */
using WelreNex.Government.Sender.Cssz;

namespace WelreNex.Government.Sender
{
    internal static class Const
    {
        /// <summary>
        /// Encoding names are held as plain strings rather than Encoding objects, so whoever uses
        /// them resolves them.
        /// </summary>
        public const string WIN1250 = "windows-1250";

        public const string UTF8 = "utf-8";

        public const int LATIN2_CODEPAGE = 852;

        // Operations
        public const string OPERATION_CSSZ_SUBMIT = "CsszSubmit";
        /// <summary>
        /// Operation identifiers; CsszSubmitApplicationConfiguration stores OPERATION_CSSZ_SUBMIT
        /// as its Operation value.
        /// </summary>
        public const string OPERATION_CSSZ_POLL = "CsszPoll";
        public const string OPERATION_EPO_SUBMIT = "EpoSubmit";
        public const string OPERATION_EPO_STATE = "EpoState";
        public const string OPERATION_EPO_OFFLINE_STATE = "EpoOfflineState";
        public const string OPERATION_UNRELIABLE_PAYER_STATUS = "UnreliablePayerStatus";
        public const string OPERATION_UNRELIABLE_PAYER_LIST = "UnreliablePayerList";
        public const string OPERATION_ISIR_FIND = "IsirFind";
        public const string OPERATION_ISIR_MULTIPLE_FIND = "IsirMultipleFind";

        // Files
        public const string FILE_DETAIL_SHORT = "ST_SHORT.MSG";
        /// <summary>
        /// Fixed file names for the short detail, full detail and exception messages.
        /// </summary>
        public const string FILE_DETAIL_FULL = "ST_FULL.MSG";
        public const string EXCEPTION_MESSAGE_FILE_NAME = "EXCEPT.MSG";

        // Variables
        public const string TEST_ENVIRONMENT = "TestEnvironment";
        public const string SHOW_ERRORS = "ShowErrors";
        /// <summary>
        /// The key text differs from the constant name; its entry holds the path that
        /// CsszSubmitApplicationConfiguration passes to SenderHelper.LoadXmlDocument.
        /// </summary>
        public const string XML_DOCUMENT = "XmlFileName";
        public const string XML_DOCUMENT_NAME = "XmlDocumentName";
        public const string VAR_SYMBOL = "VarSymbol";
        public const string CLASS_NAME = "ClassName";
        public const string ETYPE = "EType";
        public const string EMAIL = "Email";
        public const string CORRELATION_ID = "CorrelationId";
        public const string CSSZ_CERTIFICATE_FILE_NAME = "CsszCertificateFileName";
        public const string CSSZ_MESSAGE_ENVELOPE = "CsszMessageEnvelope";
        public const string GOV_TALK_MESSAGE_ENVELOPE_WIN1250 = "GovTalkMessageEnvelopeWin1250";
        public const string GOV_TALK_MESSAGE_ENVELOPE_UTF8 = "GovTalkMessageEnvelopeUtf8";
        public const string DOCUMENT_ID = "DocumentId";
        public const string NUMBER = "Number";
        public const string PASSWORD = "Password";
        public const string ONLY_TEST_DOCUMENT = "OnlyTestDocument";
        public const string VAT_NUMBERS_COUNT = "VatNumbersCount";
        public const string VAT_NUMBER = "VatNumber";
        /// <summary>
        /// The key text, SignCertificateThumbprint, is longer than the constant name; the submit
        /// configuration copies this entry into SignCertificateThumbprint.
        /// </summary>
        public const string SIGN_CERTIFICATE = "SignCertificateThumbprint";
        public const string REQUEST_COUNT = "RequestCount";
        public const string ICO = "Ico";
        public const string RC = "Rc";
        public const string NAME = "Name";
        public const string FIRST_NAME = "FirstName";
        public const string DATE_OF_BIRTH = "DateOfBirth";
        public const string ONLY_ACTUAL = "OnlyActual";
        public const string STREET = "Street";
        public const string STREET_NUMBER = "StreetNumber";
        public const string CITY = "City";
    }
}

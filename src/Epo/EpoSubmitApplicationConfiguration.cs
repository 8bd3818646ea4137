/*
 * Reads the settings for an Epo submission from a key/value dictionary. The constructor sets the
 * operation name and flags, then has Configure fill the submit request. Configure loads the XML
 * document named by the "XmlFileName" key and sets the document name, signing-certificate
 * thumbprint, email and test-document flag. OutputFileName is not assigned here.
 */
using System.Collections.Generic;

using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoSubmitApplicationConfiguration : IApplicationConfiguration
    {
        #region Public properties

        public string OutputFileName { get; set; }

        public string Operation { get; set; }

        public bool IsTestEnvironment { get; set; }

        public bool ShowErrors { get; set; }

        public EpoServiceSubmitRequest SubmitRequest { get; }

        #endregion

        #region Public methods

        public EpoSubmitApplicationConfiguration(IDictionary<string, string> configuration)
        {
            Operation = "EpoSubmit";
            IsTestEnvironment = SenderHelper.GetBoolValue(configuration, "TestEnvironment", true);
            ShowErrors = SenderHelper.GetBoolValue(configuration, "ShowErrors", false);

            SubmitRequest = new EpoServiceSubmitRequest();
            Configure(configuration);
        }

        #endregion

        #region Private methods

        private void Configure(IDictionary<string, string> configuration)
        {
            // The XML file is loaded here in the constructor, before CheckConfiguration can
            // validate anything. The path passed to LoadXmlDocument comes from the "XmlFileName"
            // key.
            SubmitRequest.Document = SenderHelper.LoadXmlDocument(SenderHelper.GetStringValue(configuration, "XmlFileName"));
            SubmitRequest.DocumentName = SenderHelper.GetStringValue(configuration, "XmlDocumentName");
            SubmitRequest.SignCertificateThumbprint = SenderHelper.GetStringValue(configuration, "SignCertificateThumbprint");
            SubmitRequest.Email = SenderHelper.GetStringValue(configuration, "Email");
            // The call passes false as the default for "OnlyTestDocument".
            SubmitRequest.IsOnlyTestDocument = SenderHelper.GetBoolValue(configuration, "OnlyTestDocument", false);
        }

        #endregion
    }
}

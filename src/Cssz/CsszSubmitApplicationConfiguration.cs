/*
 * Turns a flat string dictionary into a ready CSSZ submit request while the object is being built.
 * The constructor fixes the operation name, creates the request, reads the two flags and then
 * calls Configure. Configure loads the XML document, copies the string settings into the request
 * and attaches a template provider chosen by the document's encoding. OutputFileName is never
 * assigned here and stays null until it is set from outside.
 */
using System.Collections.Generic;
using WelreNex.Gov;
using WelreNex.Gov.Cssz;

namespace WelreNex.Government.Sender.Cssz
{
    internal class CsszSubmitApplicationConfiguration : IApplicationConfiguration
    {
        public CsszSubmitApplicationConfiguration(IDictionary<string, string> configuration)
        {
            Operation = Const.OPERATION_CSSZ_SUBMIT;
            SubmitRequest = new CsszServiceSubmitRequest();

            IsTestEnvironment = SenderHelper.GetBoolValue(configuration, Const.TEST_ENVIRONMENT, true);
            ShowErrors = SenderHelper.GetBoolValue(configuration, Const.SHOW_ERRORS, false);

            // Configure writes into SubmitRequest, which is get-only, so the request has to exist
            // before this call.
            Configure(configuration);
        }

        public string OutputFileName { get; set; }
        public string Operation { get; set; }
        public bool IsTestEnvironment { get; set; }
        public bool ShowErrors { get; set; }
        public CsszServiceSubmitRequest SubmitRequest { get; }

        private void Configure(IDictionary<string, string> configuration)
        {
            // General input parameters
            SubmitRequest.XmlDocument = SenderHelper.LoadXmlDocument(SenderHelper.GetStringValue(configuration, Const.XML_DOCUMENT));
            SubmitRequest.VariableSymbol = SenderHelper.GetStringValue(configuration, Const.VAR_SYMBOL);
            SubmitRequest.ClassName = SenderHelper.GetStringValue(configuration, Const.CLASS_NAME);
            SubmitRequest.EType = SenderHelper.GetStringValue(configuration, Const.ETYPE);
            SubmitRequest.Email = SenderHelper.GetStringValue(configuration, Const.EMAIL);
            SubmitRequest.CsszCertificateFileName = SenderHelper.GetStringValue(configuration, Const.CSSZ_CERTIFICATE_FILE_NAME);
            SubmitRequest.SignCertificateThumbprint = SenderHelper.GetStringValue(configuration, Const.SIGN_CERTIFICATE);
            // This reads the loaded document, so the XML must be loaded first. Only the template
            // provider's constructor receives the flag, while all three template names are still
            // set.
            var isWin1250 = EncodingHelper.IsXmlWin1250(SubmitRequest.XmlDocument);
            SubmitRequest.TemplateProvider = new FileSystemTemplateProvider(isWin1250)
            {
                CsszMessageTemplateName = SenderHelper.GetStringValue(configuration, Const.CSSZ_MESSAGE_ENVELOPE),
                GovTalkMessageWin1250TemplateName = SenderHelper.GetStringValue(configuration, Const.GOV_TALK_MESSAGE_ENVELOPE_WIN1250),
                GovTalkMessageUtf8TemplateName = SenderHelper.GetStringValue(configuration, Const.GOV_TALK_MESSAGE_ENVELOPE_UTF8)
            };
        }
    }
}

/*
 * Turns an Epo service response into output files: an XML data file, two state-detail files, an
 * optional PKCS#7 file, and a main key=value file that is added last. BuildMainFileOutputContent
 * writes the header lines and always adds the UTF-8 XML file. Next come the state-detail files,
 * then the acknowledgement lines chosen by InternalState, then the P7S line. Only after all of
 * these is the shared text builder turned into the main file.
 */
using System.Collections.Generic;
using System.Text;
using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoOutputFilesContentBuilder
    {
        private readonly EpoServiceResponse m_response;
        private readonly string m_outputFileName;
        private readonly string m_title;
        private readonly List<OutputFileInfo> m_outputFiles;
        /// <summary>
        /// Appended to by BuildMainFileOutputContent, FillAcknowledgeInfo,
        /// FillOfflineAcknowledgeInfo and FillPkcs7Info, in that order, and read only once, in
        /// FillResultFromServiceResponse.
        /// </summary>
        private readonly StringBuilder m_mainFileContentBuilder;

        private EpoOutputFilesContentBuilder(EpoServiceResponse response, string title, string outputFileName)
        {
            m_mainFileContentBuilder = new StringBuilder();
            m_outputFiles = new List<OutputFileInfo>();
            m_response = response;
            m_outputFileName = outputFileName;
            m_title = title;
        }

        public static IEnumerable<OutputFileInfo> Build(EpoServiceResponse serviceResponse, string title, string outputFileName)
        {
            var builder = new EpoOutputFilesContentBuilder(serviceResponse, title, outputFileName);

            return builder.Build();
        }

        private IEnumerable<OutputFileInfo> Build()
        {
            FillResultFromServiceResponse();
            return m_outputFiles;
        }

        private void FillResultFromServiceResponse()
        {
            BuildMainFileOutputContent();
            FillStateDetailShort();
            FillStateDetailFull();
            // FillAcknowledgeInfo checks for OK and FillOfflineAcknowledgeInfo checks for
            // NEED_OFFLINE_SIGNATURE, so only one of them writes lines for a given state, and both
            // write nothing for any other state.
            FillAcknowledgeInfo();
            FillOfflineAcknowledgeInfo();
            FillPkcs7Info();

            // Added last so the content includes the acknowledgement and P7SFile lines written by
            // the steps above.
            m_outputFiles.Add(new OutputFileInfo(m_outputFileName, m_mainFileContentBuilder.ToString()));
        }

        private void BuildMainFileOutputContent()
        {
            // The same derived name is used both for the XmlFile line and for the XML output file,
            // which keeps the two consistent.
            var xmlDocumentFileName = SenderHelper.BuildXmlDocumentFileName(m_outputFileName);

            m_mainFileContentBuilder
                .AppendLine("[" + m_title + "]")
                .AppendLine("State=" + m_response.State)
                .AppendLine($"NextQuestionDate={m_response.NextQuestionDate:dd.MM.yyyy HH:mm:ss}")
                .AppendLine("XmlFile=" + xmlDocumentFileName)
                .AppendLine("XmlEncoding=utf-8");

            // The XML file is added whatever the state is, and its UTF-8 encoding matches the
            // fixed "XmlEncoding=utf-8" line written above.
            var xmlInfo = new OutputFileInfo(xmlDocumentFileName, m_response.Data)
            {
                Encoding = Encoding.UTF8
            };

            m_outputFiles.Add(xmlInfo);
        }

        private void FillAcknowledgeInfo()
        {
            if (m_response.InternalState != EpoState.OK)
            {
                return;
            }

            // Acknowledge is read only when the state is OK. Its date is written under the
            // GatewayTimestamp key.
            m_mainFileContentBuilder
                .AppendLine("Number=" + m_response.Acknowledge.Number)
                .AppendLine("Password=" + m_response.Acknowledge.Password)
                .AppendLine($"GatewayTimestamp={m_response.Acknowledge.Date:dd.MM.yyyy HH:mm:ss}")
                .AppendLine("CertThumbprint=" + m_response.CertThumbprint)
                .AppendLine("CertName=" + m_response.CertName);
        }

        private void FillOfflineAcknowledgeInfo()
        {
            if (EpoState.NEED_OFFLINE_SIGNATURE != m_response.InternalState)
            {
                return;
            }

            // The offline branch reuses the Password key, but here it carries
            // OfflineAcknowledge.Password.
            m_mainFileContentBuilder
                .AppendLine("DocumentId=" + m_response.OfflineAcknowledge.DocumentId)
                .AppendLine("Password=" + m_response.OfflineAcknowledge.Password)
                .AppendLine("CertThumbprint=" + m_response.CertThumbprint)
                .AppendLine("CertName=" + m_response.CertName);
        }

        private void FillStateDetailShort()
        {
            m_outputFiles.Add(new OutputFileInfo("ST_SHORT.MSG", m_response.StateDetailShort));
        }

        private void FillStateDetailFull()
        {
            m_outputFiles.Add(new OutputFileInfo("ST_FULL.MSG", m_response.StateDetailFull));
        }

        private void FillPkcs7Info()
        {
            // A P7S file and its P7SFile line are produced only when Pkcs7Data is non-null. The
            // line follows any acknowledgement lines.
            if (m_response.Pkcs7Data == null)
            {
                return;
            }

            var pkcs7FileName = SenderHelper.BuildPkcs7FileName(m_outputFileName);
            m_outputFiles.Add(new OutputFileInfo(pkcs7FileName, m_response.Pkcs7Data));
            m_mainFileContentBuilder.AppendLine("P7SFile=" + pkcs7FileName);
        }
    }
}

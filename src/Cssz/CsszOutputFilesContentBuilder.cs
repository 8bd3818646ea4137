/*
 * Turns a Cssz service response into a list of output files: two state-detail message files, an
 * XML file when the response carries XML text, and a main key=value file headed by the title. The
 * static Build creates a one-use instance, and FillResultFromResponseData then runs the steps in a
 * fixed order. BuildMainOutputFileContent writes the header lines into the shared StringBuilder,
 * and FillXmlDocumentInfo may append more lines to it. Only after that is the main file created
 * from the builder, so it is always the last entry in the returned list.
 */
using System.Collections.Generic;
using System.Text;

using WelreNex.Gov.Cssz;

namespace WelreNex.Government.Sender.Cssz
{
    internal class CsszOutputFilesContentBuilder
    {
        private readonly CsszServiceResponse m_csszResponse;
        private readonly string m_title;
        private readonly string m_outputFileName;
        private readonly List<OutputFileInfo> m_outputFiles;
        /// <summary>
        /// Shared by BuildMainOutputFileContent and FillXmlDocumentInfo, and turned into text only
        /// once at the end, so every line must be appended before the final Add.
        /// </summary>
        private readonly StringBuilder m_mainOutputFileContent;

        private CsszOutputFilesContentBuilder(CsszServiceResponse csszResponse, string title, string outputFileName)
        {
            m_outputFiles = new List<OutputFileInfo>();
            m_mainOutputFileContent = new StringBuilder();
            m_csszResponse = csszResponse;
            m_title = title;
            m_outputFileName = outputFileName;
        }

        /// <summary>
        /// Each call gets a fresh instance, so the file list and text builder never carry over from
        /// an earlier response.
        /// </summary>
        public static IEnumerable<OutputFileInfo> Build(CsszServiceResponse csszServiceResult, string title, string outputFileName)
        {
            var builder = new CsszOutputFilesContentBuilder(csszServiceResult, title, outputFileName);

            return builder.Build();
        }

        private IEnumerable<OutputFileInfo> Build()
        {
            FillResultFromResponseData();

            return m_outputFiles;
        }

        private void FillResultFromResponseData()
        {
            BuildMainOutputFileContent();
            FillStateDetailShort();
            FillStateDetailFull();
            FillXmlDocumentInfo();

            // Done after FillXmlDocumentInfo so that the XmlFile and XmlEncoding lines are already
            // in the main content.
            m_outputFiles.Add(new OutputFileInfo(m_outputFileName, m_mainOutputFileContent.ToString()));
        }

        private void FillStateDetailShort()
        {
            m_outputFiles.Add(new OutputFileInfo("ST_SHORT.MSG", m_csszResponse.StateDetailShort));
        }

        private void FillStateDetailFull()
        {
            m_outputFiles.Add(new OutputFileInfo("ST_FULL.MSG", m_csszResponse.StateDetailFull));
        }

        private void FillXmlDocumentInfo()
        {
            // With null or empty XML text, no XML file is produced and the main file gets no
            // XmlFile or XmlEncoding lines.
            if (string.IsNullOrEmpty(m_csszResponse.XmlDocument))
            {
                return;
            }

            var xmlDocumentFileName = SenderHelper.BuildXmlDocumentFileName(m_outputFileName);
            // The file encoding and the name written on the XmlEncoding line both depend on
            // InternalState: windows-1250 when it is OK, UTF-8 otherwise. The two choices are made
            // separately, so they must be changed together.
            var xmlInfo = new OutputFileInfo(xmlDocumentFileName, m_csszResponse.XmlDocument)
            {
                Encoding = m_csszResponse.InternalState == CsszState.OK ? Encoding.GetEncoding("windows-1250") : Encoding.UTF8
            };
            var encoding = m_csszResponse.InternalState == CsszState.OK ? "windows-1250" : "utf-8";
            m_mainOutputFileContent
                .AppendLine("XmlFile=" + xmlDocumentFileName)
                .AppendLine("XmlEncoding=" + encoding);

            m_outputFiles.Add(xmlInfo);
        }

        private void BuildMainOutputFileContent()
        {
            // Date values use a two-digit day and month, a four-digit year and 24-hour time.
            m_mainOutputFileContent
                .AppendLine("[" + m_title + "]")
                .AppendLine("CorrelationId=" + m_csszResponse.CorrelationId)
                .AppendLine($"GatewayTimestamp={m_csszResponse.GatewayTimestamp:dd.MM.yyyy HH:mm:ss}")
                .AppendLine("State=" + m_csszResponse.State)
                .AppendLine($"NextQuestionDate={m_csszResponse.NextQuestionDate:dd.MM.yyyy HH:mm:ss}")
                .AppendLine($"IsCanceled={m_csszResponse.IsCanceled}")
                .AppendLine("CertThumbprint=" + m_csszResponse.CertThumbprint)
                .AppendLine("CertName=" + m_csszResponse.CertName);
        }
    }
}

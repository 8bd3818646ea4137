/*
 * Turns a single Isir find response into output files. The main key=value file is written in
 * windows-1250 and lists the response status fields, followed by each found item added through
 * AddIsirData. The main file is added first. After it come ST_SHORT.MSG and ST_FULL.MSG, each only
 * when the matching error text is non-empty and also in windows-1250.
 */
using System.Collections.Generic;
using System.Text;

using WelreNex.Gov.Isir;

namespace WelreNex.Government.Sender.Isir
{
    internal class IsirFindOutputFilesContentBuilder
    {
        private readonly IsirFindResponse m_isirResponse;
        private readonly string m_title;
        private readonly string m_outputFileName;
        private readonly List<OutputFileInfo> m_outputFiles;
        private readonly StringBuilder m_mainOutputFileContent;

        private IsirFindOutputFilesContentBuilder(IsirFindResponse isirResponse, string title, string outputFileName)
        {
            m_outputFiles = new List<OutputFileInfo>();
            m_mainOutputFileContent = new StringBuilder();
            m_isirResponse = isirResponse;
            m_title = title;
            m_outputFileName = outputFileName;
        }

        public static IEnumerable<OutputFileInfo> Build(IsirFindResponse isirResponse, string title, string outputFileName)
        {
            var builder = new IsirFindOutputFilesContentBuilder(isirResponse, title, outputFileName);

            return builder.Build();
        }

        private IEnumerable<OutputFileInfo> Build()
        {
            FillResultFromResponseData();

            return m_outputFiles;
        }

        private void FillResultFromResponseData()
        {
            // BuildMainOutputFileContent adds the main file right away, so it is first in the
            // returned list and comes before any error files.
            BuildMainOutputFileContent();
            FillErrorMessage();
            FillErrorDescription();
        }

        private void BuildMainOutputFileContent()
        {
            m_mainOutputFileContent
                .AppendLine("[" + m_title + "]")
                .AppendLine($"IsSuccess={m_isirResponse.IsSuccess}")
                .AppendLine($"RecordsCount={m_isirResponse.RecordsCount}")
                .AppendLine($"IsRecordsCountSpecified={m_isirResponse.IsRecordsCountSpecified}")
                .AppendLine("ErrorCode=" + m_isirResponse.ErrorCode)
                .AppendLine($"IsErrorCodeSpecified={m_isirResponse.IsErrorCodeSpecified}")
                .AppendLine("InputRelevationResult=" + m_isirResponse.InputRelevationResult)
                .AppendLine("OutputRelevationResult=" + m_isirResponse.OutputRelevationResult)
                .AppendLine($"IsOutputRelevationResultSpecified={m_isirResponse.IsOutputRelevationResultSpecified}")
                .AppendLine($"SynchronizationDate={m_isirResponse.SynchronizationDate}")
                .AppendLine($"IsSynchronizationDateSpecified={m_isirResponse.IsSynchronizationDateSpecified}");

            // The counter is captured by the lambda and incremented after each use, so the items
            // get zero-based positions 0, 1, 2 in Data order.
            var index = 0;
            // Data is copied into a List so ForEach can be used. If Data is null, the List
            // constructor throws ArgumentNullException.
            var items = new List<IsirFindResponseItem>(m_isirResponse.Data);
            items.ForEach(item => 
            {
                // Items are written with an empty prefix because a single find has no per-request
                // numbering.
                m_mainOutputFileContent.AddIsirData(item, "", index++);
            });

            m_outputFiles.Add(new OutputFileInfo(m_outputFileName, m_mainOutputFileContent.ToString())
            {
                Encoding = Encoding.GetEncoding("windows-1250")
            });
        }

        private void FillErrorMessage()
        {
            // When the message is null or empty, no ST_SHORT.MSG file is produced at all, rather
            // than an empty one.
            if (string.IsNullOrEmpty(m_isirResponse.ErrorMessage))
            {
                return;
            }

            var errorMessageOutputFile = new OutputFileInfo("ST_SHORT.MSG", m_isirResponse.ErrorMessage)
            {
                Encoding = Encoding.GetEncoding("windows-1250")
            };
            m_outputFiles.Add(errorMessageOutputFile);
        }

        private void FillErrorDescription()
        {
            // As with the short message, a null or empty description means no ST_FULL.MSG file is
            // produced.
            if (string.IsNullOrEmpty(m_isirResponse.ErrorDescription))
            {
                return;
            }

            var errorDescriptionOutputFile = new OutputFileInfo("ST_FULL.MSG", m_isirResponse.ErrorDescription)
            {
                Encoding = Encoding.GetEncoding("windows-1250")
            };
            m_outputFiles.Add(errorDescriptionOutputFile);
        }
    }
}

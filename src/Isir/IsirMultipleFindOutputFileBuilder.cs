/*
 * Turns a multiple-find Isir response into output files. The main windows-1250 file has overall
 * status lines followed by one block per response, with every line prefixed "Request.N.". The
 * overall error text and each response's error text are collected into two separate builders.
 * Build adds an ST_SHORT.MSG or ST_FULL.MSG file only when its builder received text, so the
 * returned order is main file, then short messages, then full descriptions.
 */
using System.Collections.Generic;
using System.Text;

using WelreNex.Gov.Isir;

namespace WelreNex.Government.Sender.Isir
{
    internal class IsirMultipleFindOutputFileBuilder
    {
        private readonly IsirMultipleFindResponse m_isirResponse;
        private readonly string m_title;
        private readonly string m_outputFileName;
        private readonly List<OutputFileInfo> m_outputFiles;
        private readonly StringBuilder m_mainOutputFileContent;
        /// <summary>
        /// These two builders collect text across the overall response and every per-request
        /// response. They are read only after BuildMainOutputFileContent has finished.
        /// </summary>
        private readonly StringBuilder m_errorMessageFileContent;
        private readonly StringBuilder m_errorDescriptionFileContent;

        private IsirMultipleFindOutputFileBuilder(IsirMultipleFindResponse isirResponse, string title, string outputFileName)
        {
            m_outputFiles = new List<OutputFileInfo>();
            m_mainOutputFileContent = new StringBuilder();
            m_errorMessageFileContent = new StringBuilder();
            m_errorDescriptionFileContent = new StringBuilder();
            m_isirResponse = isirResponse;
            m_title = title;
            m_outputFileName = outputFileName;
        }

        public static IEnumerable<OutputFileInfo> Build(IsirMultipleFindResponse isirResponse, string title, string outputFileName)
        {
            var builder = new IsirMultipleFindOutputFileBuilder(isirResponse, title, outputFileName);

            return builder.Build();
        }

        private IEnumerable<OutputFileInfo> Build()
        {
            BuildMainOutputFileContent();

            // A zero length means no error message was appended anywhere, so no ST_SHORT.MSG file
            // is created.
            if (m_errorMessageFileContent.Length != 0)
            {
                var errorMessageOutputFile = new OutputFileInfo("ST_SHORT.MSG", m_errorMessageFileContent.ToString())
                {
                    Encoding = Encoding.GetEncoding("windows-1250")
                };
                m_outputFiles.Add(errorMessageOutputFile);
            }

            if (m_errorDescriptionFileContent.Length != 0)
            {
                var errorDescriptionOutputFile = new OutputFileInfo("ST_FULL.MSG", m_errorDescriptionFileContent.ToString())
                {
                    Encoding = Encoding.GetEncoding("windows-1250")
                };
                m_outputFiles.Add(errorDescriptionOutputFile);
            }

            return m_outputFiles;
        }

        private void BuildMainOutputFileContent()
        {

            m_mainOutputFileContent
                .AppendLine("[" + m_title + "]")
                .AppendLine($"IsSuccess={m_isirResponse.IsSuccess}")
                .AppendLine($"IsAllRequestSuccess={m_isirResponse.IsAllRequestSuccess}")
                .AppendLine($"RequestCount={m_isirResponse.RequestCount}");

            // The overall error texts are written with an empty prefix, so they get no header line
            // and come before any per-request errors.
            FillErrorMessage(m_isirResponse.ErrorMessage, "");
            FillErrorDescription(m_isirResponse.ErrorDescription, "");

            // ResultData is copied into a List so ForEach can be used. A null ResultData makes the
            // List constructor throw ArgumentNullException.
            var itemResponses = new List<IsirFindResponse>(m_isirResponse.ResultData);
            var requestIndex = 0;

            itemResponses.ForEach(item =>
            {
                // Responses are numbered by their position in ResultData. For the second response
                // the prefix is "Request.1.", giving lines such as "Request.1.IsSuccess=True".
                var prefix = "Request." + requestIndex + ".";
                m_mainOutputFileContent
                    .AppendLine($"{prefix}IsSuccess={item.IsSuccess}")
                    .AppendLine($"{prefix}RecordsCount={item.RecordsCount}")
                    .AppendLine($"{prefix}IsRecordsCountSpecified={item.IsRecordsCountSpecified}")
                    .AppendLine(prefix+"ErrorCode=" + item.ErrorCode)
                    .AppendLine($"{prefix}IsErrorCodeSpecified={item.IsErrorCodeSpecified}")
                    .AppendLine(prefix+"InputRelevationResult=" + item.InputRelevationResult)
                    .AppendLine(prefix+"OutputRelevationResult=" + item.OutputRelevationResult)
                    .AppendLine($"{prefix}IsOutputRelevationResultSpecified={item.IsOutputRelevationResultSpecified}")
                    .AppendLine($"{prefix}SynchronizationDate={item.SynchronizationDate}")
                    .AppendLine($"{prefix}IsSynchronizationDateSpecified={item.IsSynchronizationDateSpecified}");

                FillErrorMessage(item.ErrorMessage, prefix);
                FillErrorDescription(item.ErrorDescription, prefix);

                // The item counter restarts for each response, so the data items of every request
                // are numbered from 0.
                var dataIndex = 0;
                var dataItems = new List<IsirFindResponseItem>(item.Data);
                dataItems.ForEach(dataItem =>
                {
                    m_mainOutputFileContent.AddIsirData(dataItem, prefix, dataIndex++);
                });

                // This is incremented only after the data items are written, so all lines of one
                // response share the same prefix.
                requestIndex++;
            });

            m_outputFiles.Add(new OutputFileInfo(m_outputFileName, m_mainOutputFileContent.ToString())
            {
                Encoding = Encoding.GetEncoding("windows-1250")
            });
        }

        private void FillErrorMessage(string message, string prefix)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // A non-empty prefix is written on its own line above the message. For example,
            // "Request.1." followed by its text shows which request the error belongs to.
            if (!string.IsNullOrEmpty(prefix))
            {
                m_errorMessageFileContent.AppendLine(prefix);
            }

            m_errorMessageFileContent.AppendLine(message);
        }

        private void FillErrorDescription(string message, string prefix)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // The same header rule as in FillErrorMessage applies, but the text goes to the
            // ST_FULL.MSG builder.
            if (!string.IsNullOrEmpty(prefix))
            {
                m_errorDescriptionFileContent.AppendLine(prefix);
            }

            m_errorDescriptionFileContent.AppendLine(message);
        }
    }
}

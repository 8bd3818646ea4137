/*
 * Converts an unreliable payer service response into one text output file laid out as a single
 * INI-style section. The static Build creates a fresh instance per call, so the content buffer and
 * file list never carry over between responses. Both the status runner and the list runner use it,
 * each with its own title.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;

using WelreNex.Gov.UnreliablePayer;

namespace WelreNex.Government.Sender.UnreliablePayer
{
  internal class UnreliablePayerOutputFilesContentBuilder
  {
    #region Construction

    private UnreliablePayerOutputFilesContentBuilder(UnreliablePayerServiceResponse response, string title, string outputFileName)
    {
      m_outputFileName = outputFileName;
      m_title = title;
      m_response = response;

      m_outputFiles = new List<OutputFileInfo>();
      m_mainOutputFileContent = new StringBuilder();
    }

    #endregion

    /// <summary>
    /// Генерирует все выходные файлы.
    /// </summary>
    public static IEnumerable<OutputFileInfo> Build(UnreliablePayerServiceResponse response, string title, string outputFileName)
    {
      UnreliablePayerOutputFilesContentBuilder builder = new UnreliablePayerOutputFilesContentBuilder(response, title, outputFileName);
      return builder.Build();
    }

    #region Private methods

    private IEnumerable<OutputFileInfo> Build()
    {
      BuildMainOutputFileContent();
      return m_outputFiles;
    }
    
    private void BuildMainOutputFileContent()
    {
      // количество компаний
      List<VatPayerInfo> vatPayerInfoList = new List<VatPayerInfo>(m_response.VatPayersInfo);

      // With title "UnreliablePayersStatus" the first line is "[UnreliablePayersStatus]". It is
      // followed by the answer time, the status code and text, and the payer count.
      m_mainOutputFileContent.AppendFormat("[{0}]", m_title).AppendLine()
        .AppendFormat("AnswerDate={0}", m_response.AnswerGeneratedAt).AppendLine()
        .AppendFormat("StatusCode={0}", m_response.StatusCode).AppendLine()
        .AppendFormat("StatusText={0}", m_response.StatusText).AppendLine()
        .AppendFormat("VatPayerInfoCount={0}", vatPayerInfoList.Count).AppendLine();

      // Payers are numbered from zero, so three payers produce keys under VatPayerInfo.0,
      // VatPayerInfo.1 and VatPayerInfo.2.
      int index = 0;
      vatPayerInfoList.ForEach(delegate (VatPayerInfo item)
      {
        m_mainOutputFileContent.AppendVatPayerInfo(item, index++);
      });

      m_outputFiles.Add(new OutputFileInfo(m_outputFileName, m_mainOutputFileContent.ToString()));
    }

    #endregion
    #region Private fields

    private readonly UnreliablePayerServiceResponse m_response;
    private readonly string m_title;
    private readonly string m_outputFileName;

    private readonly List<OutputFileInfo> m_outputFiles;
    private readonly StringBuilder m_mainOutputFileContent;

    #endregion
  }
}

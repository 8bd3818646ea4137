/*
 * Runs a single ISIR search. CheckConfiguration imposes no checks, and Run sends the configured
 * request to IsirService, then passes the response to the output builder under the title
 * "IsirFindResult" with the configured output file name.
 */
using WelreNex.Gov.Isir;
using System.Collections.Generic;

namespace WelreNex.Government.Sender.Isir
{
  internal class IsirFindRunner : IApplicationRunner
  {
    #region Construction

    public IsirFindRunner(IsirFindApplicationConfiguration configuration)
    {
      m_configuration = configuration;
    }

    #endregion

    #region IApplicationRunner implementation

    public IEnumerable<string> CheckConfiguration()
    {
      return new List<string>();
    }

    public IEnumerable<OutputFileInfo> Run()
    {
      IsirService service = new IsirService();
      IsirFindResponse response = service.Find(m_configuration.FindRequest);

      return IsirFindOutputFilesContentBuilder.Build(response, "IsirFindResult", m_configuration.OutputFileName);
    }
    
    #endregion

    #region Private fields

    private readonly IsirFindApplicationConfiguration m_configuration;

    #endregion
  }
}

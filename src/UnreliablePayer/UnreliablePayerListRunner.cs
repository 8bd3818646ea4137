/*
 * Fetches the complete unreliable payer list without a request object and turns the response into
 * output titled "UnreliablePayersList". CheckConfiguration returns no errors because the operation
 * has nothing to validate.
 */
using System.Collections.Generic;

using WelreNex.Gov.UnreliablePayer;

namespace WelreNex.Government.Sender.UnreliablePayer
{
  internal sealed class UnreliablePayerListRunner : IApplicationRunner
  {
    #region Construction

    public UnreliablePayerListRunner(UnreliablePayerListApplicationConfiguration configuration)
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
      UnreliablePayerService service = new UnreliablePayerService();
      UnreliablePayerServiceResponse response = service.UnreliablePayers();
      
      // The output goes to the configured output file name, which Program sets from the command
      // line.
      return UnreliablePayerOutputFilesContentBuilder.Build(response, "UnreliablePayersList", m_configuration.OutputFileName);
    }
    
    #endregion

    #region Private fields

    private readonly UnreliablePayerListApplicationConfiguration m_configuration;
    #endregion
  }
}

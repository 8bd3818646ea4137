/*
 * Queries the status of the configured VAT numbers. Run wraps them in a request, calls the Status
 * service, and builds output titled "UnreliablePayersStatus" at the configured output file name.
 */
using System.Collections.Generic;

using WelreNex.Gov.UnreliablePayer;

namespace WelreNex.Government.Sender.UnreliablePayer
{
  internal sealed class UnreliablePayerStatusRunner : IApplicationRunner
  {
    #region Construction

    public UnreliablePayerStatusRunner(UnreliablePayerStatusApplicationConfiguration configuration)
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
      // The request receives the configuration's own list through VatNumbers, so any null entries
      // from missing keys are passed on as they are.
      UnreliablePayerServiceRequest request = new UnreliablePayerServiceRequest
      {
        VatNumbers = m_configuration.VatNumbers
      };

      UnreliablePayerService service = new UnreliablePayerService();
      UnreliablePayerServiceResponse response = service.Status(request);

      return UnreliablePayerOutputFilesContentBuilder.Build(response, "UnreliablePayersStatus", m_configuration.OutputFileName);
    }

    #endregion

    #region Private fields

    private readonly UnreliablePayerStatusApplicationConfiguration m_configuration;

    #endregion
  }
}

/*
 * Reads the list of VAT numbers to query from a section. VatNumbersCount gives how many there are,
 * and VatNumber.0 to VatNumber.{n-1} hold them.
 */
using System.Collections.Generic;

namespace WelreNex.Government.Sender.UnreliablePayer
{
  internal sealed class UnreliablePayerStatusApplicationConfiguration : IApplicationConfiguration
  {
    #region Construction

    public UnreliablePayerStatusApplicationConfiguration(Dictionary<string, string> configuration)
    {
      Operation = "UnreliablePayerStatus";
      ShowErrors = configuration.GetBoolValue("ShowErrors", false);
      
      m_vatNumbers = new List<string>();

      Configure(configuration);
    }

    #endregion

    #region IApplicationConfiguration implementation

    public string OutputFileName { get; set; }
    
    public string Operation { get; set; }
    
    public bool IsTestEnvironment { get; set; }

    public bool ShowErrors { get; set; }
    
    #endregion

    #region Public properties

    public IEnumerable<string> VatNumbers => m_vatNumbers;

    #endregion

    #region Private methods

    private void Configure(Dictionary<string, string> configuration)
    {
      // A missing, unparsable, zero or negative count leaves the list empty. With
      // VatNumbersCount=2 the keys read are VatNumber.0 and VatNumber.1, and a missing key adds
      // null to the list.
      int numbersCount = configuration.GetIntValue("VatNumbersCount", 0);
      for (int i = 0; i < numbersCount; i++)
      {
        string key = "VatNumber." + i;
        m_vatNumbers.Add(configuration.GetStringValue(key));
      }
    }

    #endregion

    #region Private fields

    private readonly List<string> m_vatNumbers;

    #endregion
  }
}

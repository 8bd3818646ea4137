/*
 * Configuration for fetching the whole unreliable payer list. The operation takes no query
 * parameters, so only ShowErrors is read from the section, and Program assigns OutputFileName
 * later.
 */
using System.Collections.Generic;

namespace WelreNex.Government.Sender.UnreliablePayer
{
  internal sealed class UnreliablePayerListApplicationConfiguration : IApplicationConfiguration
  {
    #region Construction

    public UnreliablePayerListApplicationConfiguration(Dictionary<string, string> configuration)
    {
      Operation = "UnreliablePayerList";
      ShowErrors = configuration.GetBoolValue("ShowErrors", false);
    }

    #endregion

    #region IApplicationConfiguration implementation

    public string OutputFileName { get; set; }

    public string Operation { get; set; }

    public bool IsTestEnvironment { get; set; }

    public bool ShowErrors { get; set; }
    
    #endregion
  }
}

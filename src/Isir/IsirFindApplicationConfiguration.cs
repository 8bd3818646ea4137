/*
 * Builds the ISIR find request from one configuration section. The constructor creates an empty
 * request, reads ShowErrors, then copies each search field from its own key.
 */
using System;
using System.Collections.Generic;

using WelreNex.Gov.Isir;

namespace WelreNex.Government.Sender.Isir
{
  internal class IsirFindApplicationConfiguration : IApplicationConfiguration
  {
    public IsirFindApplicationConfiguration(Dictionary<string, string> configuration)
    {
      Operation = "IsirFind";
      FindRequest = new IsirFindRequest();

      ShowErrors = configuration.GetBoolValue("ShowErrors", false);

      Configure(configuration);
    }

    #region IApplicationConfiguration implementation

    public string OutputFileName { get; set; }

    public string Operation { get; set;}

    public bool IsTestEnvironment { get; set; }

    public bool ShowErrors { get; set; }
    
    #endregion

    #region Public properties

    public IsirFindRequest FindRequest { get; }
    
    #endregion

    #region Private methods

    private void Configure(Dictionary<string, string> configuration)
    {
      // An absent key leaves its field null. A present value is trimmed and has any surrounding
      // single quotes removed.
      FindRequest.Ico = configuration.GetStringValue("Ico");
      FindRequest.Rc = configuration.GetStringValue("Rc");
      FindRequest.Name = configuration.GetStringValue("Name");
      FindRequest.FirstName = configuration.GetStringValue("FirstName");
      // DateOfBirth is set only when the key has a non-empty value. A value that fails to parse
      // falls back to today's date rather than leaving the field unset.
      if (!string.IsNullOrEmpty(configuration.GetStringValue("DateOfBirth")))
      {
        FindRequest.DateOfBirth = configuration.GetDateTimeValue("DateOfBirth", DateTime.Today);
      }
      FindRequest.FindOnlyActual = configuration.GetBoolValue("OnlyActual", false);
      FindRequest.Street = configuration.GetStringValue("Street");
      FindRequest.StreetNumber = configuration.GetStringValue("StreetNumber");
      FindRequest.City = configuration.GetStringValue("City");
    }
    #endregion
  }
}

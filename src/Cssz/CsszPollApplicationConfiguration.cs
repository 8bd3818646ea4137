/*
 * Reads the settings for a Cssz poll from a key/value dictionary. The constructor sets the
 * operation name and the environment and error flags, creates an empty poll request, and then has
 * Configure fill it, so PollRequest is set once construction completes. OutputFileName is not
 * assigned here.
 */
using System.Collections.Generic;

using WelreNex.Gov.Cssz;

namespace WelreNex.Government.Sender.Cssz
{
    internal class CsszPollApplicationConfiguration : IApplicationConfiguration
    {
        #region Public properties

        public string OutputFileName { get; set; }

        public string Operation { get; set; }

        public bool IsTestEnvironment { get; set; }

        public bool ShowErrors { get; set; }

        public CsszServicePollRequest PollRequest { get; }

        #endregion

        #region Public methods

        public CsszPollApplicationConfiguration(Dictionary<string, string> configuration)
        {
            Operation = "CsszPoll";
            PollRequest = new CsszServicePollRequest();
            // The calls pass true as the default for TestEnvironment and false as the default for
            // ShowErrors.
            IsTestEnvironment = SenderHelper.GetBoolValue(configuration, "TestEnvironment", true);
            ShowErrors = SenderHelper.GetBoolValue(configuration, "ShowErrors", false);

            Configure(configuration);
        }

        #endregion

        #region Private methods

        private void Configure(Dictionary<string, string> configuration)
        {
            // The variable symbol comes from the "VarSymbol" key and the correlation id from the
            // "CorrelationId" key.
            PollRequest.VariableSymbol = SenderHelper.GetStringValue(configuration, "VarSymbol");
            PollRequest.CorrelationId = SenderHelper.GetStringValue(configuration, "CorrelationId");
        }

        #endregion
    }
}

/*
 * Reads the settings for an Epo state query from a key/value dictionary. The constructor sets the
 * operation name and flags, creates an empty state request, and then has Configure fill in its
 * number and password. OutputFileName is not assigned here.
 */
using System.Collections.Generic;

using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoStateApplicationConfiguration : IApplicationConfiguration
    {
        #region Public properties

        public string OutputFileName { get; set; }

        public string Operation { get; set; }

        public bool IsTestEnvironment { get; set; }

        public bool ShowErrors { get; set; }

        public EpoServiceStateRequest StateRequest { get; }

        #endregion

        #region Public methods

        public EpoStateApplicationConfiguration(IDictionary<string, string> configuration)
        {
            Operation = "EpoState";
            // The calls pass true as the default for TestEnvironment and false as the default for
            // ShowErrors.
            IsTestEnvironment = SenderHelper.GetBoolValue(configuration, "TestEnvironment", true);
            ShowErrors = SenderHelper.GetBoolValue(configuration, "ShowErrors", false);

            StateRequest = new EpoServiceStateRequest();

            Configure(configuration);
        }

        #endregion

        #region Private methods

        private void Configure(IDictionary<string, string> configuration)
        {
            // Unlike the offline-state configuration, these values go through
            // SenderHelper.GetStringValue instead of the dictionary indexer.
            StateRequest.Number = SenderHelper.GetStringValue(configuration, "Number");
            StateRequest.Password = SenderHelper.GetStringValue(configuration, "Password");
        }

        #endregion
    }
}

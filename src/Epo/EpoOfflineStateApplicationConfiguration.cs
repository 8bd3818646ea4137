/*
 * Reads the settings for an Epo offline-state query from a key/value dictionary. The constructor
 * sets the operation name and flags, then builds the request from the DocumentId and Password
 * entries. OutputFileName is not assigned here.
 */
using System.Collections.Generic;

using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoOfflineStateApplicationConfiguration : IApplicationConfiguration
    {
        #region Public properties

        public string OutputFileName { get; set; }

        public string Operation { get; set; }

        public bool IsTestEnvironment { get; set; }

        public bool ShowErrors { get; set; }

        public EpoServiceOfflineStateRequest Request { get; }

        #endregion

        #region Public methods

        public EpoOfflineStateApplicationConfiguration(IDictionary<string, string> configuration)
        {
            Operation = "EpoOfflineState";
            IsTestEnvironment = SenderHelper.GetBoolValue(configuration, "TestEnvironment", true);
            ShowErrors = SenderHelper.GetBoolValue(configuration, "ShowErrors", false);

            // These entries are read through the dictionary indexer rather than SenderHelper, so a
            // missing DocumentId or Password key throws KeyNotFoundException while the object is
            // being built.
            Request = new EpoServiceOfflineStateRequest
            {
                DocumentId = configuration["DocumentId"],
                Password = configuration["Password"]
            };
        }

        #endregion
    }
}

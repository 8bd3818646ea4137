/*
 * Runs an Epo state query. CheckConfiguration turns the validator's errors for the state request
 * into text lines. Run calls EpoService.State and builds the output files under the title
 * "EpoStateResult".
 */
using System.Collections.Generic;

using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoStateRunner : IApplicationRunner
    {
        private readonly EpoStateApplicationConfiguration m_configuration;

        public EpoStateRunner(EpoStateApplicationConfiguration configuration)
        {
            m_configuration = configuration;
        }

        #region Public methods

        public IEnumerable<string> CheckConfiguration()
        {
            var result = new List<string>();

            var validator = new EpoRequestValidator();
            // If the configuration is null, a null request is passed to the validator. Each error
            // pair becomes one "key: message" line.
            var validationErrors = validator.ValidateStateRequest(m_configuration?.StateRequest);

            foreach (string key in validationErrors.Keys)
            {
                result.Add(key + ": " + validationErrors[key]);
            }

            return result;
        }

        public IEnumerable<OutputFileInfo> Run()
        {
            // Run does not call CheckConfiguration itself.
            var service = new EpoService(m_configuration.IsTestEnvironment);
            var result = service.State(m_configuration.StateRequest);

            return EpoOutputFilesContentBuilder.Build(result, "EpoStateResult", m_configuration.OutputFileName);
        }

        #endregion
    }
}

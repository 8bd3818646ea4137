/*
 * Runs an Epo offline-state query. CheckConfiguration validates the request with
 * EpoRequestValidator. Run calls EpoService.OfflineState and passes the response to
 * EpoOutputFilesContentBuilder under the title "EpoOfflineStateResponse".
 */
using System.Collections.Generic;

using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoOfflineStateRunner : IApplicationRunner
    {
        private readonly EpoOfflineStateApplicationConfiguration m_configuration;

        public EpoOfflineStateRunner(EpoOfflineStateApplicationConfiguration configuration)
        {
            m_configuration = configuration;
        }

        #region Public methods

        public IEnumerable<string> CheckConfiguration()
        {
            var result = new List<string>();

            var validator = new EpoRequestValidator();
            // Each key/value pair in the returned errors becomes one "key: message" line, and an
            // empty list means validation found nothing to report.
            var validationErrors = validator.ValidateOfflineStateRequest(m_configuration?.Request);

            foreach (string key in validationErrors.Keys)
            {
                result.Add(key + ": " + validationErrors[key]);
            }

            return result;
        }

        public IEnumerable<OutputFileInfo> Run()
        {
            // Run does not call CheckConfiguration itself, so any validation has to happen before
            // Run is called.
            var service = new EpoService(m_configuration.IsTestEnvironment);
            var result = service.OfflineState(m_configuration.Request);

            return EpoOutputFilesContentBuilder.Build(result, "EpoOfflineStateResponse", m_configuration.OutputFileName);
        }

        #endregion
    }
}

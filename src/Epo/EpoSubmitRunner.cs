/*
 * Runs an Epo submission. CheckConfiguration reports the validator's errors for the submit request
 * as "key: message" lines. Run submits the request through EpoService and builds the output files
 * under the title "EpoSubmitResult".
 */
using System.Collections.Generic;

using WelreNex.Gov.Epo;

namespace WelreNex.Government.Sender.Epo
{
    internal class EpoSubmitRunner : IApplicationRunner
    {
        private readonly EpoSubmitApplicationConfiguration m_configuration;

        public EpoSubmitRunner(EpoSubmitApplicationConfiguration configuration)
        {
            m_configuration = configuration;
        }

        #region Public methods

        public IEnumerable<string> CheckConfiguration()
        {
            var result = new List<string>();

            var validator = new EpoRequestValidator();
            // Unlike the state and offline-state runners, there is no null-conditional here, so a
            // null configuration throws NullReferenceException at this point.
            var validationErrors = validator.ValidateSubmitRequest(m_configuration.SubmitRequest);

            foreach (string key in validationErrors.Keys)
            {
                result.Add(key + ": " + validationErrors[key]);
            }

            return result;
        }

        public IEnumerable<OutputFileInfo> Run()
        {
            // Run does not call CheckConfiguration itself, so validation must be done by the
            // caller beforehand.
            var service = new EpoService(m_configuration.IsTestEnvironment);
            var result = service.Submit(m_configuration.SubmitRequest);

            return EpoOutputFilesContentBuilder.Build(result, "EpoSubmitResult", m_configuration.OutputFileName);
        }

        #endregion
    }
}

/*
 * Runs a Cssz poll. Run creates a CsszService for the configured environment, sends the configured
 * poll request, and hands the response to CsszOutputFilesContentBuilder under the title
 * "CsszPollResult".
 */
using System.Collections.Generic;

using WelreNex.Gov.Cssz;

namespace WelreNex.Government.Sender.Cssz
{
    internal class CsszPollRunner : IApplicationRunner
    {
        private readonly CsszPollApplicationConfiguration m_configuration;

        public CsszPollRunner(CsszPollApplicationConfiguration configuration)
        {
            m_configuration = configuration;
        }

        #region Public methods

        /// <summary>
        /// Performs no checks and returns an empty list every time, so this runner never rejects
        /// its configuration.
        /// </summary>
        public IEnumerable<string> CheckConfiguration()
        {
            return new List<string>();
        }

        public IEnumerable<OutputFileInfo> Run()
        {
            var service = new CsszService(m_configuration.IsTestEnvironment);
            var result = service.SendPoll(m_configuration.PollRequest);

            return CsszOutputFilesContentBuilder.Build(result, "CsszPollResult", m_configuration.OutputFileName);
        }

        #endregion
    }
}

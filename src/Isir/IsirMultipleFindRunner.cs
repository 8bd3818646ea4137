/*
 * Runs a multiple Isir find. Run passes every configured find request to IsirService.MultipleFind
 * in one call and builds the output files under the title "IsirMultipleFind".
 */
using System.Collections.Generic;

using WelreNex.Gov.Isir;

namespace WelreNex.Government.Sender.Isir
{
    internal class IsirMultipleFindRunner : IApplicationRunner
    {
        private readonly IsirMultipleFindApplicationConfiguration m_configuration;

        public IsirMultipleFindRunner(IsirMultipleFindApplicationConfiguration configuration)
        {
            m_configuration = configuration;
        }

        #region Public methods

        /// <summary>
        /// Performs no checks and returns an empty list every time.
        /// </summary>
        public IEnumerable<string> CheckConfiguration()
        {
            return new List<string>();
        }

        public IEnumerable<OutputFileInfo> Run()
        {
            // IsirService is created without an environment flag, so IsTestEnvironment plays no
            // part in this operation.
            var service = new IsirService();
            var response = service.MultipleFind(m_configuration.FindRequests);

            return IsirMultipleFindOutputFileBuilder.Build(response, "IsirMultipleFind", m_configuration.OutputFileName);
        }

        #endregion
    }
}

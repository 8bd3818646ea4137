/*
 * Validates and sends a CSSZ submit request held by a shared configuration object. Run never calls
 * CheckConfiguration, so the caller decides the order. Run sends through a CsszService built with
 * the test-environment flag and builds the output files under the name CsszSubmitResult.
 */
using System.Collections.Generic;
using WelreNex.Gov.Cssz;

namespace WelreNex.Government.Sender.Cssz
{
    internal class CsszSubmitRunner : IApplicationRunner
    {
        private readonly CsszSubmitApplicationConfiguration m_configuration;

        public CsszSubmitRunner(CsszSubmitApplicationConfiguration configuration)
        {
            m_configuration = configuration;
        }

        public IEnumerable<string> CheckConfiguration()
        {
            var errors = new List<string>();

            var validator = new CsszRequestValidator();
            var validationErrors = validator.ValidateSubmitRequest(m_configuration.SubmitRequest);
            foreach (var key in validationErrors.Keys)
            {
                // Each entry becomes key, colon, message, so the key Email with the message X
                // yields "Email: X". With no entries the list is returned empty.
                errors.Add($"{key}: {validationErrors[key]}");
            }

            return errors;
        }

        public IEnumerable<OutputFileInfo> Run()
        {
            var service = new CsszService(m_configuration.IsTestEnvironment);
            var response = service.SendSubmit(m_configuration.SubmitRequest);

            return CsszOutputFilesContentBuilder.Build(response, "CsszSubmitResult", m_configuration.OutputFileName);
        }
    }
}

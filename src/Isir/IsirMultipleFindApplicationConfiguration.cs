/*
 * Builds a list of Isir find requests from dictionary keys of the form "Request.N.Field", with N
 * running from 0 to RequestCount minus 1. The constructor sets the operation name and ShowErrors,
 * then Configure reads RequestCount and has ConfigureRequest build and append one request per
 * index. IsTestEnvironment and OutputFileName are not assigned here.
 */
using System;
using System.Collections.Generic;

using WelreNex.Gov.Isir;

namespace WelreNex.Government.Sender.Isir
{
    internal class IsirMultipleFindApplicationConfiguration : IApplicationConfiguration
    {
        #region Public properties

        public string OutputFileName { get; set; }

        public string Operation { get; set; }

        public bool IsTestEnvironment { get; set; }

        public bool ShowErrors { get; set; }

        public List<IsirFindRequest> FindRequests { get; }

        #endregion

        #region Public methods

        public IsirMultipleFindApplicationConfiguration(Dictionary<string, string> configuration)
        {
            Operation = "IsirMultipleFind";
            FindRequests = new List<IsirFindRequest>();
            ShowErrors = SenderHelper.GetBoolValue(configuration, "ShowErrors", false);

            Configure(configuration);
        }

        #endregion

        #region Private methods

        private void Configure(Dictionary<string, string> configuration)
        {
            // The call passes 0 as the default for RequestCount. With zero or a negative count the
            // loop does not run and FindRequests stays empty.
            var requestCount = SenderHelper.GetIntValue(configuration, "RequestCount", 0);
            for (var i = 0; i < requestCount; i++)
            {
                ConfigureRequest(configuration, i);
            }
        }

        private void ConfigureRequest(Dictionary<string, string> configuration, int index)
        {
            // For index 2 the prefix is "Request.2", so the fields are read from keys such as
            // "Request.2.Ico" and "Request.2.City".
            var requestPrefix = $"Request.{index}";

            var request = new IsirFindRequest
            {
                Ico = SenderHelper.GetStringValue(configuration, requestPrefix + ".Ico"),
                Rc = SenderHelper.GetStringValue(configuration, requestPrefix + ".Rc"),
                Name = SenderHelper.GetStringValue(configuration, requestPrefix + ".Name"),
                FirstName = SenderHelper.GetStringValue(configuration, requestPrefix + ".FirstName"),
                FindOnlyActual = SenderHelper.GetBoolValue(configuration, requestPrefix + ".OnlyActual", false),
                Street = SenderHelper.GetStringValue(configuration, requestPrefix + ".Street"),
                StreetNumber = SenderHelper.GetStringValue(configuration, requestPrefix + ".StreetNumber"),
                City = SenderHelper.GetStringValue(configuration, requestPrefix + ".City"),
            };

            // DateOfBirth is set only when its key holds non-empty text. Otherwise the request
            // keeps its default value, and the DateTime.Today fallback is never reached for an
            // absent key.
            if (!string.IsNullOrEmpty(SenderHelper.GetStringValue(configuration, requestPrefix + ".DateOfBirth")))
            {
                request.DateOfBirth = SenderHelper.GetDateTimeValue(configuration, requestPrefix + ".DateOfBirth", DateTime.Today);
            }

            // Requests are appended in index order, so position N in FindRequests matches the
            // "Request.N" keys.
            FindRequests.Add(request);
        }

        #endregion
    }
}

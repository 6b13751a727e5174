// Stands in for the cloud service's check of the apps that call the program's local API (port 8990).
using System;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// A key of the library's list is known and allowed or not; any other key fails.
        /// </summary>
        public CheckThirdPartyResult On(CheckThirdPartyRequest request)
        {
            var party = this.library.ThirdParties.FirstOrDefault(p => p.Key == request.ThirdPartyApiKey);
            if (party == null)
            {
                return new CheckThirdPartyResult { ErrorCode = ErrorCode.Failed };
            }
            return new CheckThirdPartyResult { IsAllowed = party.Allowed };
        }
    }

    internal class ThirdParty
    {
        public string Name { get; set; }
        public Guid Key { get; set; }
        public bool Allowed { get; set; }
    }
}

/*
 * Request body holding one email address, which the data contract serializer writes as a single
 * member named "email".
 */
using System.Runtime.Serialization;

namespace Vpn.Client.Services.Api.IdentityGuard.Requests
{
    [DataContract]
    internal class QueryRequest
    {
        #region Constructor

        public QueryRequest(string email)
        {
            Email = email;
        }

        #endregion

        #region  Public properties

        [DataMember(Name = "email")]
        public string Email { get; }

        #endregion
    }
}

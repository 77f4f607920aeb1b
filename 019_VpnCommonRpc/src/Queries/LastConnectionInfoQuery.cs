/*
 * Declares a parameterless RPC query and its response, which returns the last connection details
 * as one LastConnectionInfo data member.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;
using Foundation.Vpn;

namespace Vpn.Common.Rpc.Queries
{
    [DataContract]
    public sealed class LastConnectionInfoQuery : Query
    {
        public LastConnectionInfoQuery ( ) { }
    }

    [DataContract]
    public sealed class LastConnectionInfoResponse : Response
    {
        /// <summary>
        /// Backing field for LastConnectionInfo; it stays null until set.
        /// </summary>
        private LastConnectionInfo info;

        /// <summary>
        /// Информация о последнем подключении
        /// </summary>
        [DataMember]
        public LastConnectionInfo LastConnectionInfo { get => info; set => info = value; }
    }
}

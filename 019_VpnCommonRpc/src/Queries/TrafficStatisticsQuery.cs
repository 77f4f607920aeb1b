/*
 * Declares a parameterless RPC query and a response that returns per-user traffic statistics as a
 * read-only list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Foundation.Common.Rpc;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries
{
    [DataContract]
    public sealed class TrafficStatisticsQuery : Query
    {
        public TrafficStatisticsQuery ( ) { }
    }

    /// <summary>
    /// Registers the array type, so an array held in the interface-typed Statistics property can be
    /// serialized and read back.
    /// </summary>
    [DataContract]
    [KnownType (
        typeof ( UserTrafficStatistics[] )
    )]
    public sealed class TrafficStatisticsResponse : Response
    {
        private IReadOnlyList<UserTrafficStatistics> stats;

        [DataMember]
        public IReadOnlyList<UserTrafficStatistics> Statistics { get => stats; set => stats = value; }
    }

}

/*
 * Data contract for the Kochava reply, whose integer "success" field is read after a post.
 */
using System.Runtime.Serialization;

namespace Vpn.Client.Services.Tracking.Kochava
{
    [DataContract]
    internal sealed class KochavaResponse
    {
        /// <summary>
        /// KochavaService treats only the value 1 as success.
        /// </summary>
        [DataMember(Name = "success")]
        public int Success { get; set; }
    }
}

using System.Runtime.Serialization;

namespace Foundation.Rpc.Communication
{
    /// <summary>
    /// Asks which command-query components the server has registered.
    /// </summary>
    [DataContract]
    public sealed class RegisteredCommandQueryComponentsQuery : Query
    {
    }

    [DataContract]
    public sealed class RegisteredCommandQueryComponentsResponse : Response
    {
        [DataMember]
        public string[] RegisteredComponents { get; set; }
    }

    /// <summary>
    /// Sent to every client when a component is registered or unregistered; it holds the full list.
    /// </summary>
    [DataContract]
    public sealed class RegisteredCommandQueryComponentsChangedCallback : Callback
    {
        [DataMember]
        public string[] RegisteredComponents { get; set; }
    }
}

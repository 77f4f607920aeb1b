namespace Foundation.Rpc.Server
{
    /// <summary>
    /// Log messages of the server's callback channel handling.
    /// </summary>
    internal static class ServerStatusCodes
    {
        public const string EventBroadcastingError = "Broadcasting a callback to a client failed.";
        public const string EventClosingCalled = "Callback channel is closing; the client is unsubscribed.";
        public const string EventFaultedCalled = "Callback channel faulted; the client is unsubscribed.";
    }
}

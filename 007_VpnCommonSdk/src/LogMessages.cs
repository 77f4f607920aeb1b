namespace Vpn.Common.Sdk
{
    /// <summary>
    /// Log message formats of the kit.
    /// </summary>
    internal static class LogMessages
    {
        /// <summary>{0}: the operation that failed.</summary>
        public const string AnalyticsOperationError = "Analytics operation '{0}' failed.";

        /// <summary>{0}: the error's message; {1}: its stack trace.</summary>
        public const string TrackingError = "Failed to track the app error '{0}'. {1}";
    }
}

namespace Vpn.Client.Sdk
{
    /// <summary>
    /// Log texts of the SDK; {0} is the name of the finalizer.
    /// </summary>
    internal static class Resources
    {
        public const string ExecutingFinalizerTrc = "Executing finalizer {0}.";

        public const string FinalizationSucceededInf = "Finalizer {0} disposed the service registry.";

        public const string FinalizationFailedWrn = "Finalizer {0} failed to dispose the service registry.";
    }
}

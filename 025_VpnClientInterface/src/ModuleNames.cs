namespace Vpn.Client.Interface
{
    /// <summary>
    /// Names of the modules that other modules name as their dependencies.
    /// </summary>
    public static class ModuleNames
    {
        /// <summary>
        /// The product's module that registers the alert, error and confirmation services the view
        /// models use; the client interface module starts after it.
        /// </summary>
        public const string ViewModels = "NotificationModule";
    }
}

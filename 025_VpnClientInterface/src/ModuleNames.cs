namespace Vpn.Client.Interface
{
    /// <summary>
    /// Names of the modules that other modules name as their dependencies.
    /// </summary>
    public static class ModuleNames
    {
        /// <summary>
        /// The product's interface module, which registers the views and view models for navigation.
        /// </summary>
        public const string ViewModels = "InterfaceModule";
    }
}

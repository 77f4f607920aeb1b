namespace ZenneBex.Executable.Navigation
{
    /// <summary>
    /// Names the views are registered under for navigation (their short type names, as
    /// NavigateTo&lt;T&gt; and the dialog service ask for them); the same names serve as tracking
    /// placements.
    /// </summary>
    internal static class ViewNames
    {
        public const string MainView = nameof(Views.MainView);

        public const string UpdateWall = nameof(Views.UpdateWallView);

        public const string SignIn = nameof(Views.Auth.SignInView);

        public const string Paywall = "PaywallView";

        public const string PrivacyPolicyUpdate = nameof(Views.PrivacyPolicyUpdateView);
    }
}

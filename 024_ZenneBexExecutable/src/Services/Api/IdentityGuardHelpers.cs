namespace ZenneBex.Executable.Services.Api
{
    /// <summary>
    /// Helpers of the IdentityGuard screens; the account view imports it and calls no member of it.
    /// </summary>
    internal static class IdentityGuardHelpers
    {
    }
}

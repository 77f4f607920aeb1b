namespace ZenneBex.Executable
{
    /// <summary>
    /// The placements the split-tunnelling selection hands its alerts, named by how long the message
    /// matters: a rejected entry (long) or a removal (short).
    /// </summary>
    internal static class AlertMessageLifetime
    {
        public const string Long = "alert_long";

        public const string Short = "alert_short";
    }
}

namespace ObtaRix
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// One progress report of the native removal routine: the step (see BackendCommunicatorConstants)
    /// and the percentage done.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UninstallProcessStatus
    {
        public int iMessageId;
        public int iPercentage;
    }
}

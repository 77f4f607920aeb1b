// Stands in for the names of the debugging quirks that Foundation.Common.Debugging.Quirks holds
// in the maker's SDK, which is not available; the Quirks stand-in of Foundation.Sdk lacks them and
// is not partial, so they are given to it here as static extension properties.
namespace Foundation.Common.Debugging
{
    public static class QuirkNames
    {
        extension(Quirks)
        {
            /// <summary>Set to true, a background exception does not kill the process it came from.</summary>
            public static string CrashExceptionOnStartup => "crashExceptionOnStartup";

            /// <summary>Set to true, every log rule logs from Trace up and nothing is encrypted.</summary>
            public static string PerformanceLogging => "performanceLogging";
        }
    }
}

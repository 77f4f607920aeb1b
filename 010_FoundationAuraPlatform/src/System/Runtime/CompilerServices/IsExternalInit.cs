namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Lets the compiler emit init-only setters (records) for .NET Framework, which lacks this type.
    /// </summary>
    internal static class IsExternalInit
    {
    }
}

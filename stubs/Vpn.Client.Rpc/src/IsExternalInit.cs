namespace System.Runtime.CompilerServices;

/// <summary>
/// Lets init-only setters and records compile for .NET Framework 4.8, which lacks this type.
/// </summary>
internal static class IsExternalInit
{
}

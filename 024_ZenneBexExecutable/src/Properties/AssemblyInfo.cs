using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZenneBex.Executable.Tests")]

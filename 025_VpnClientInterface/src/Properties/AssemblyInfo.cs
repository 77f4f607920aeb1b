using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Vpn.Client.Interface.Tests")]

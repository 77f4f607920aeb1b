using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Vpn.Client.Sdk.Tests")]

/*
 * Holds the parsed command-line values; Reason defaults to "auto" and CustomUri to null until the
 * parser sets them.
 */
using System;

namespace Vpn.Client.Interface.CommandLine
{
    public sealed class CommandLineOptions
    {
        public string Reason { get; set; }

        public Uri CustomUri { get; set; }

        public CommandLineOptions()
        {
            Reason = "auto";
        }
    }
}

/*
 * Turns the argument list into CommandLineOptions by walking it with one enumerator, so that a
 * switch can consume the next item as its value. Switch names are compared case-insensitively, and
 * unrecognized items are skipped. A switch in last position has no value and leaves its default in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Foundation.Annotations;
using NLog;
using Vpn.Client.Interface.Common;

namespace Vpn.Client.Interface.CommandLine
{
    public static class CommandLineParser
    {
        private static readonly ILogger Log;

        static CommandLineParser()
        {
            Log = LogManager.GetCurrentClassLogger();
        }

        public static CommandLineOptions Parse([NotNull] ICollection<string> args)
        {
            Check.NotNull(args, nameof(args));

            var options = new CommandLineOptions();

            using (var enumerator = args.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var argument = enumerator.Current;

                    // A null item ends parsing and returns the options gathered so far, so any
                    // later arguments are ignored.
                    if (argument == null)
                    {
                        Log.Error("Found in command line arguments null item in collection.");
                        return options;
                    }

                    var arg = argument.ToLowerInvariant();

                    switch (arg)
                    {
                        // The value is taken verbatim, not lowercased. For example, "-Engine
                        // Manual" sets Reason to "Manual".
                        case "-engine":
                            if (enumerator.MoveNext())
                            {
                                options.Reason = enumerator.Current;
                            }
                            break;
                        case "-customuri":
                            // The value item is consumed even when rejected, so it is never reread
                            // as a switch.
                            if (enumerator.MoveNext())
                            {
                                // Only absolute URIs are accepted; a relative value such as
                                // "page/1" is logged, and CustomUri stays null.
                                if (Uri.TryCreate(enumerator.Current, UriKind.Absolute, out var uri))
                                {
                                    options.CustomUri = uri;
                                }
                                else
                                {
                                    Log.Warn(CultureInfo.InvariantCulture, LocalizedResources.CommandLineParser_IncorrectUri, enumerator.Current);
                                }
                            }
                            break;
                    }
                }
            }

            return options;
        }
    }
}

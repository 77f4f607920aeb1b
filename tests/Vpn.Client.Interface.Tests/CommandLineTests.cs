/*
 * Checks CommandLineParser.Parse on three argument arrays. Option names match in any case, and
 * each value follows its option. A missing value or a malformed URI leaves the defaults, Reason
 * "auto" and a null CustomUri, and a null item ends parsing.
 */
using System;
using Vpn.Client.Interface.CommandLine;
using Xunit;

namespace Vpn.Client.Interface.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void Parse_ReadsEngineAndCustomUri()
        {
            var options = CommandLineParser.Parse(new[] { "-Engine", "scheduled", "-customuri", "zennebex://sso?token=abc" });

            Assert.Equal("scheduled", options.Reason);
            Assert.Equal(new Uri("zennebex://sso?token=abc"), options.CustomUri);
        }

        [Fact]
        public void Parse_KeepsDefaultsForMalformedUriAndMissingValue()
        {
            // "not a uri" does not parse as a Uri, and "-engine" comes last with no value after
            // it.
            var options = CommandLineParser.Parse(new[] { "-customuri", "not a uri", "-engine" });

            Assert.Null(options.CustomUri);
            Assert.Equal("auto", options.Reason);
        }

        [Fact]
        public void Parse_StopsAtNullItem()
        {
            // Everything after the null is ignored, so the valid https URI never reaches
            // CustomUri.
            var options = CommandLineParser.Parse(new[] { "-engine", "manual", null, "-customuri", "https://example.com/" });

            Assert.Equal("manual", options.Reason);
            Assert.Null(options.CustomUri);
        }
    }
}

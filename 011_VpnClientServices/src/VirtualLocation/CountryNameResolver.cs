/*
 * Turns a location code into an English country name, choosing the lookup by the code's length.
 * Two characters go through a two-letter table and then RegionInfo. Five characters use characters
 * 2–4 as a three-digit key. Six characters use characters 2–5, whose first three pick an entry
 * from MapSpecialCodes. The class keeps only static tables, and a failed lookup is logged through
 * NLog and returns the inspected code instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NLog;

namespace Vpn.Client.Services.VirtualLocation
{
    /// <summary>
    /// Holds no instance state; every path reads the static tables below.
    /// </summary>
    public sealed class CountryNameResolver : ICountryNameResolver
    {
        /// <summary>
        /// Shared by all lookup paths to record codes that could not be turned into a name.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// ResolveMnc looks up the first three characters of its four-character string in this table.
        /// </summary>
        private static readonly Dictionary<string, string> MapSpecialCodes = new Dictionary<string, string>
        {
            { "357", "Cyprus" },
            { "381", "Serbia and Montenegro" },
            { "999", "United Kingdom of Great Britain and Northern Ireland" }
        };

        /// <summary>
        /// Keys are the three-digit strings that ResolveMcc receives, and several keys share one
        /// name: "234" and "235" both give "United Kingdom".
        /// </summary>
        private static readonly Dictionary<string, string> MapMccCountryName = new Dictionary<string, string>
        {
            { "201", "Albania" },
            { "202", "Greece" },
            { "204", "Netherlands" },
            { "206", "Belgium" },
            { "208", "France" },
            { "212", "Monaco" },
            { "213", "Andorra" },
            { "214", "Spain" },
            { "216", "Hungary" },
            { "218", "Bosnia and Herzegovina" },
            { "219", "Croatia" },
            { "220", "Serbia" },
            { "222", "Italy" },
            { "226", "Romania" },
            { "228", "Switzerland" },
            { "230", "Czech Republic" },
            { "231", "Slovakia" },
            { "232", "Austria" },
            { "234", "United Kingdom" },
            { "235", "United Kingdom" },
            { "238", "Denmark" },
            { "240", "Sweden" },
            { "242", "Norway" },
            { "244", "Finland" },
            { "246", "Lithuania" },
            { "247", "Latvia" },
            { "248", "Estonia" },
            { "250", "Russia" },
            { "255", "Ukraine" },
            { "259", "Moldova" },
            { "260", "Poland" },
            { "262", "Germany" },
            { "266", "Gibraltar" },
            { "268", "Portugal" },
            { "270", "Luxembourg" },
            { "272", "Ireland" },
            { "274", "Iceland" },
            { "276", "Albania" },
            { "278", "Malta" },
            { "280", "Cyprus" },
            { "282", "Georgia" },
            { "283", "Armenia" },
            { "284", "Bulgaria" },
            { "286", "Turkey" }
        };

        /// <summary>
        /// Keys are two letters stored in lowercase, including "xx" mapped to "Global".
        /// </summary>
        private static readonly Dictionary<string, string> MapCountryCodeCountryName = new Dictionary<string, string>
        {
            { "xx", "Global" },
            { "ac", "Ascension Island (U.K.)" },
            { "ad", "Andorra" },
            { "ae", "United Arab Emirates" },
            { "af", "Afghanistan" },
            { "ag", "Antigua and Barbuda" },
            { "ai", "Anguilla" },
            { "al", "Albania" },
            { "am", "Armenia" },
            { "an", "Netherlands Antilles (Netherlands)" },
            { "ao", "Angola" },
            { "aq", "Antarctica" },
            { "ar", "Argentina" },
            { "as", "American Samoa (U.S.)" },
            { "at", "Austria" },
            { "au", "Australia" },
            { "aw", "Aruba (Netherlands)" },
            { "ax", "Åland Islands" },
            { "az", "Azerbaijan" },
            { "ba", "Bosnia and Herzegovina" },
            { "bb", "Barbados" },
            { "bd", "Bangladesh" },
            { "be", "Belgium" },
            { "bf", "Burkina Faso" },
            { "bg", "Bulgaria" },
            { "bh", "Bahrain" },
            { "bi", "Burundi" },
            { "bj", "Benin" },
            { "bl", "Saint Barthélemy (France)" },
            { "bm", "Bermuda" },
            { "bn", "Brunei" },
            { "bo", "Bolivia" },
            { "bq", "British Antarctic Territory" },
            { "br", "Brazil" },
            { "bs", "The Bahamas" },
            { "bt", "Bhutan" },
            { "bv", "Bouvet Island" },
            { "bw", "Botswana" },
            { "by", "Belarus" },
            { "bz", "Belize" },
            { "ca", "Canada" },
            { "cc", "Cocos Islands" },
            { "cd", "Democratic Republic of the Congo" },
            { "cf", "Central African Republic" },
            { "cg", "Republic of the Congo" },
            { "ch", "Switzerland" },
            { "ci", "Ivory Coast" },
            { "ck", "Cook Islands" },
            { "cl", "Chile" },
            { "cm", "Cameroon" },
            { "cn", "China" },
            { "co", "Colombia" },
            { "cp", "Clipperton Island (France)" },
            { "cr", "Costa Rica" },
            { "cs", "Serbia and Montenegro" },
            { "cu", "Cuba" },
            { "cv", "Cape Verde" },
            { "cw", "Curaçao" },
            { "cx", "Christmas Island" },
            { "cy", "Cyprus" },
            { "cz", "Czech Republic" },
            { "de", "Germany" },
            { "dg", "Diego Garcia (U.K.)" },
            { "dj", "Djibouti" },
            { "dk", "Denmark" },
            { "dm", "Dominica" },
            { "do", "Dominican Republic" },
            { "dz", "Algeria" },
            { "ea", "Ceuta and Melilla (Spain)" },
            { "ec", "Ecuador" },
            { "ee", "Estonia" },
            { "eg", "Egypt" },
            { "eh", "Western Sahara" }
        };

        /// <summary>
        /// Picks the path only from Length; for the five- and six-character forms the first two
        /// characters are skipped and never inspected.
        /// </summary>
        public string Resolve(string code)
        {
            // Null, empty or whitespace-only input yields an empty string rather than a logged
            // failure.
            if (string.IsNullOrWhiteSpace(code)) return string.Empty;

            if (code.Length == 2)
            {
                return ResolveIso3166(code);
            }
            if (code.Length == 5)
            {
                // Example: "ab208" gives Substring(2, 3) = "208", which the table maps to
                // "France".
                return ResolveMcc(code.Substring(2, 3));
            }
            if (code.Length == 6)
            {
                // Example: "ab3571" gives "3571"; its prefix "357" maps to "Cyprus".
                return ResolveMnc(code.Substring(2, 4));
            }

            // Any other length, such as 3 or 4, is logged and the raw input is returned unchanged,
            // so callers get the code back in place of a name.
            Logger.Error(CultureInfo.InvariantCulture, "Unable to get country name for {0}", code);
            return code;
        }

        private static string ResolveIso3166(string e)
        {
            // Uppercasing with the invariant culture lets "zz" and "ZZ" both reach the "Global"
            // check without culture-specific casing changing the letters.
            e = e.ToUpperInvariant();
            if (e == "ZZ") return "Global";

            string v;
            // The lookup uses the uppercased code; when the table has no entry, RegionInfo is
            // asked for the English name.
            if (MapCountryCodeCountryName.TryGetValue(e, out v))
            {
                return v;
            }

            try
            {
                // RegionInfo throws ArgumentException for a name it does not recognise; that
                // exception is caught, logged, and the uppercased code is returned.
                return new RegionInfo(e).EnglishName;
            }
            catch (ArgumentException exception)
            {
                Logger.Error(exception, CultureInfo.InvariantCulture, "Unable to get country name for {0}", e);

                return e;
            }
        }

        private static string ResolveMcc(string e)
        {
            e = e.ToUpperInvariant();
            // "999" becomes "Global" before the table is consulted, while the same three digits on
            // the six-character path map to the United Kingdom entry in MapSpecialCodes.
            if (e == "999") return "Global";

            string v;
            if (MapMccCountryName.TryGetValue(e, out v))
            {
                return v;
            }

            // On a miss the three-character key is returned, not the full five-character input.
            Logger.Error(CultureInfo.InvariantCulture, "Unable to get country name for {0}", e);
            return e;
        }

        private static string ResolveMnc(string e)
        {
            // Resolve, the only caller, passes Substring(2, 4) of a six-character code, so e has
            // four characters and Substring(0, 3) stays in range. The fourth character never
            // changes the result.
            e = e.ToUpperInvariant();
            string v;
            if (MapSpecialCodes.TryGetValue(e.Substring(0, 3), out v))
            {
                return v;
            }

            // On a miss the uppercased four-character string is returned, fourth character
            // included.
            Logger.Error(CultureInfo.InvariantCulture, "Unable to get country name for {0}", e);
            return e;
        }
    }
}

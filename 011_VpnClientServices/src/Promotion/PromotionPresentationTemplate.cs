/*
 * Holds promotion presentation template identifiers as compile-time string constants.
 */
namespace Vpn.Client.Services.Promotion
{
    public static class PromotionPresentationTemplate
    {
        public const string Full = "full.default";

        public const string Banner = "banner.default";

        /// <summary>
        /// Aliases Full, so Default and Full always compare equal.
        /// </summary>
        public const string Default = Full;
    }
}

/*
 * Decides whether Kochava tracking is on, based on whether it holds an app id. Instances come only
 * from the two factory methods. NoKochavaTracking stores an empty id, so IsEnabled is false.
 * Create rejects an empty id, so every instance it makes is enabled.
 */
using Foundation.Annotations;

namespace Vpn.Client.Services.Tracking.Kochava
{
    public sealed class KochavaInfo
    {
        private KochavaInfo(string kochavaAppId)
        {
            KochavaAppId = kochavaAppId;
        }

        internal string KochavaAppId { get; }

        /// <summary>
        /// This is the only gate KochavaService checks before building a request. It also ensures
        /// the non-empty id that KochavaRequest requires.
        /// </summary>
        internal bool IsEnabled => !string.IsNullOrEmpty(KochavaAppId);

        public static KochavaInfo NoKochavaTracking()
        {
            return new KochavaInfo(string.Empty);
        }

        public static KochavaInfo Create(string kochavaAppId)
        {
            Check.NotEmpty(kochavaAppId, nameof(kochavaAppId));

            return new KochavaInfo(kochavaAppId);
        }
    }
}

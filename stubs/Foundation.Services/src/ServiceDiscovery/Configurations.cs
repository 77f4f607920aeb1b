// Stands in for the configuration contracts of Foundation.ServiceDiscovery in the maker's SDK,
// which are not available: the sections that service discovery hands out (virtual locations,
// survey, promotions, update wall, privacy policy, Aura and IdentityGuard domains, Google sign-in,
// Google Analytics). Members as the parts read them.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.Common.Rpc.Update;

namespace Foundation.ServiceDiscovery.Configuration.VirtualLocations
{
    /// <summary>A virtual location and the locations inside it.</summary>
    public sealed class VirtualLocation
    {
        public string Code { get; set; } = string.Empty;

        public bool IsFree { get; set; }

        public VirtualLocation[] Children { get; set; } = Array.Empty<VirtualLocation>();
    }

    public sealed class VirtualLocationsSettings
    {
        public static readonly VirtualLocationsSettings Default = new VirtualLocationsSettings();

        public VirtualLocation[] Locations { get; set; } = Array.Empty<VirtualLocation>();
    }
}

namespace Foundation.ServiceDiscovery.Configuration.Survey
{
    public enum QuestionType
    {
        Category,
        Option,
        TextBox
    }

    public sealed class Question
    {
        public string Code { get; set; } = string.Empty;

        public QuestionType Type { get; set; }

        public string Message { get; set; } = string.Empty;

        public IReadOnlyCollection<Question> Children { get; set; } = Array.Empty<Question>();
    }

    /// <summary>The questions asked after a bad connection rating.</summary>
    public sealed class ConnectionRating : IEquatable<ConnectionRating>
    {
        public static readonly ConnectionRating Empty = new ConnectionRating();

        private static readonly Random Random = new Random();

        public string Id { get; set; } = string.Empty;

        public Question Question { get; set; }

        /// <summary>Puts the answers of each question in a new random order, the last one (the free text) staying last.</summary>
        public void ShuffleQuestions()
        {
            Shuffle(Question);
        }

        private static void Shuffle(Question question)
        {
            if (question?.Children == null || question.Children.Count < 2)
            {
                return;
            }

            var children = question.Children.ToList();
            var last = children.Last();
            var rest = children.Take(children.Count - 1);
            lock (Random)
            {
                rest = rest.OrderBy(_ => Random.Next()).ToList();
            }

            question.Children = rest.Concat(new[] { last }).ToArray();
            foreach (var child in question.Children)
            {
                Shuffle(child);
            }
        }

        public bool Equals(ConnectionRating other) =>
            other != null && string.Equals(Id, other.Id, StringComparison.Ordinal) && ReferenceEquals(Question, other.Question);

        public override bool Equals(object obj) => obj is ConnectionRating other && Equals(other);

        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }

    public sealed class SurveyConfig
    {
        public static readonly SurveyConfig Empty = new SurveyConfig();

        public ConnectionRating ConnectionRating { get; set; } = ConnectionRating.Empty;
    }
}

namespace Foundation.ServiceDiscovery.Configuration.PrivacyPolicyUpdate
{
    /// <summary>When the privacy policy popup may show, and when the new policy takes effect (Unix seconds).</summary>
    public sealed class PrivacyPolicyUpdateInfoRaw
    {
        public static readonly PrivacyPolicyUpdateInfoRaw Default = new PrivacyPolicyUpdateInfoRaw();

        public long EnablePopupTimestamp { get; set; }

        public long PolicyEffectiveTimestamp { get; set; }
    }
}

namespace Foundation.ServiceDiscovery.Configuration.AuraPlatform
{
    /// <summary>The Aura auth API and the IdentityGuard API addresses.</summary>
    public sealed class AuraPlatformConfig
    {
        public Uri[] Domains { get; set; } = Array.Empty<Uri>();

        public string[] IdentityGuardDomains { get; set; } = Array.Empty<string>();
    }
}

namespace Foundation.ServiceDiscovery.Configuration.GoogleSignIn
{
    public sealed class GoogleSignInConfig
    {
        public string ClientId { get; set; } = string.Empty;

        public string ClientSecret { get; set; } = string.Empty;
    }
}

namespace Foundation.ServiceDiscovery.Configuration.GoogleAnalytics
{
    public sealed class GoogleAnalyticsSettings
    {
        public string TrackingId { get; set; } = string.Empty;
    }
}

namespace Foundation.Promotions.Configuration.ServiceDiscovery.Promotions
{
    using Foundation.Common.Rpc.Promotions;

    /// <summary>The campaigns and the update wall that service discovery hands out.</summary>
    public sealed class PromotionsConfig
    {
        public List<Promotion> Promotions { get; set; } = new List<Promotion>();

        public UpdateWall UpdateWall { get; set; }
    }
}

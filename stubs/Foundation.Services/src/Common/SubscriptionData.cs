// Stands in for the subscription, purchase and sign-in data types of Foundation.Common.Rpc in the
// maker's SDK, which are not available: what the backend answers about an account and what the
// client sends it. Members as the parts read them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Foundation.Common.Rpc.Subscription
{
    [Flags]
    public enum SubscriptionFlags
    {
        None = 0,
        TrialExpired = 1
    }

    /// <summary>A period of time; <see cref="Unspecified"/> when the backend gave none.</summary>
    [DataContract]
    public sealed class SubscriptionPeriod
    {
        public static readonly SubscriptionPeriod Unspecified = new SubscriptionPeriod(DateTime.MinValue, DateTime.MinValue);

        public static readonly IEqualityComparer<SubscriptionPeriod> DefaultComparer = new PeriodComparer();

        public SubscriptionPeriod(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        [DataMember]
        public DateTime Start { get; private set; }

        [DataMember]
        public DateTime End { get; private set; }

        public bool Contains(DateTime time) => Start <= time && time < End;

        private sealed class PeriodComparer : IEqualityComparer<SubscriptionPeriod>
        {
            public bool Equals(SubscriptionPeriod x, SubscriptionPeriod y) =>
                ReferenceEquals(x, y) || (x != null && y != null && x.Start == y.Start && x.End == y.End);

            public int GetHashCode(SubscriptionPeriod obj) => obj == null ? 0 : obj.Start.GetHashCode() ^ obj.End.GetHashCode();
        }
    }

    /// <summary>One purchased package of an account.</summary>
    [DataContract]
    public sealed class SubscriptionPackage
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public DateTime ExpirationDate { get; set; }

        public bool HasExpired => ExpirationDate <= DateTime.UtcNow;
    }

    /// <summary>An application that comes with the subscription's bundle.</summary>
    [DataContract]
    public sealed class BundleApplication
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public bool IsRedeemed { get; set; }
    }

    [DataContract]
    public sealed class BundleConfig
    {
        [DataMember]
        public BundleApplication[] Applications { get; set; }
    }

    /// <summary>The state of the account that this device is linked to.</summary>
    [DataContract]
    public sealed class SubscriptionStatus
    {
        /// <summary>No account known yet: anonymous and free.</summary>
        public static readonly SubscriptionStatus Undefined = new SubscriptionStatus();

        public static readonly IEqualityComparer<SubscriptionStatus> DataContractComparer = new StatusComparer();

        [DataMember]
        public bool IsAnonymous { get; set; } = true;

        [DataMember]
        public string Login { get; set; } = string.Empty;

        [DataMember]
        public SubscriptionPackage[] Packages { get; set; } = Array.Empty<SubscriptionPackage>();

        [DataMember]
        public int DevicesUsed { get; set; }

        [DataMember]
        public int DevicesMax { get; set; } = 1;

        [DataMember]
        public SubscriptionFlags Flags { get; set; }

        [DataMember]
        public SubscriptionPeriod TrialPeriod { get; set; }

        [DataMember]
        public BundleConfig BundleConfig { get; set; }

        [DataMember]
        public string JWTToken { get; set; }

        [DataMember]
        public string JWTRefreshToken { get; set; }

        private sealed class StatusComparer : IEqualityComparer<SubscriptionStatus>
        {
            public bool Equals(SubscriptionStatus x, SubscriptionStatus y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (x == null || y == null) return false;
                return x.IsAnonymous == y.IsAnonymous
                    && string.Equals(x.Login, y.Login, StringComparison.OrdinalIgnoreCase)
                    && x.DevicesUsed == y.DevicesUsed && x.DevicesMax == y.DevicesMax && x.Flags == y.Flags
                    && (x.Packages ?? Array.Empty<SubscriptionPackage>()).Select(p => p.ExpirationDate)
                        .SequenceEqual((y.Packages ?? Array.Empty<SubscriptionPackage>()).Select(p => p.ExpirationDate));
            }

            public int GetHashCode(SubscriptionStatus obj) => obj?.Login?.ToUpperInvariant().GetHashCode() ?? 0;
        }
    }

    [DataContract]
    public sealed class ProductDuration
    {
        [DataMember]
        public int Months { get; set; }
    }

    [DataContract]
    public sealed class OptinTrialDuration
    {
        [DataMember]
        public int DurationInDays { get; set; }
    }

    [DataContract]
    public sealed class ProductPrice
    {
        [DataMember]
        public string PerMonth { get; set; } = string.Empty;

        [DataMember]
        public string Total { get; set; } = string.Empty;
    }

    /// <summary>A plan that can be bought.</summary>
    [DataContract]
    public sealed class Product
    {
        [DataMember]
        public string Id { get; set; } = string.Empty;

        [DataMember]
        public int BatchId { get; set; }

        [DataMember]
        public bool IsOptinTrial { get; set; }

        [DataMember]
        public ProductDuration Duration { get; set; } = new ProductDuration();

        [DataMember]
        public OptinTrialDuration OptinTrialDuration { get; set; }

        [DataMember]
        public ProductPrice Price { get; set; } = new ProductPrice();

        [DataMember]
        public string SavePercent { get; set; } = string.Empty;

        [DataMember]
        public Uri LinkToWeb { get; set; }
    }

    /// <summary>The plans the backend offers.</summary>
    [DataContract]
    public sealed class SubscriptionConfiguration
    {
        public static readonly SubscriptionConfiguration Undefined = new SubscriptionConfiguration();

        [DataMember]
        public Product[] Products { get; set; } = Array.Empty<Product>();
    }

    public enum PurchaseError
    {
        None = 0,
        PaymentDeclined = 1,
        NotAvailable = 2
    }

    /// <summary>The backend's answer to a purchase.</summary>
    [DataContract]
    public sealed class PurchaseReceipt
    {
        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public PurchaseError Error { get; set; }
    }

    [DataContract]
    public sealed class BillingAddress
    {
        [DataMember] public string Address { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string State { get; set; }
        [DataMember] public string Zip { get; set; }
        [DataMember] public string Country { get; set; }
    }

    [DataContract]
    public sealed class PaymentCard
    {
        [DataMember] public string CardHolderName { get; set; }
        [DataMember] public string Number { get; set; }
        [DataMember] public string Csc { get; set; }
        [DataMember] public BillingAddress BillingAddress { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string StripeToken { get; set; }
        [DataMember] public string Bin { get; set; }
    }

    /// <summary>How a purchase is paid.</summary>
    [DataContract]
    public sealed class PaymentDetails
    {
    }

    [DataContract]
    public sealed class SignInInfo
    {
        [DataMember] public string Login { get; set; }
        [DataMember] public string Password { get; set; }
    }

    /// <summary>Sign-in with the token the antivirus program hands over.</summary>
    [DataContract]
    public sealed class AVUserSignInInfo
    {
        [DataMember] public string DeviceHash { get; set; }
        [DataMember] public string Token { get; set; }
    }

    [DataContract]
    public sealed class GoogleSigninInfo
    {
        [DataMember] public string IdToken { get; set; }
    }

    [DataContract]
    public sealed class GoogleSigninStatus
    {
        [DataMember] public bool Success { get; set; }
    }

    /// <summary>The backend's answer to a device linking request.</summary>
    public enum DeviceLinkStatus
    {
        Unknown,
        WaitingForEmailConfirmation,
        Linked,
        LinkLimitReached,
        LinkingLimitExceeded,
        LinkingFailed
    }
}

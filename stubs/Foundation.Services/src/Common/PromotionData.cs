// Stands in for the promotion and update wall data types of Foundation.Common.Rpc in the maker's
// SDK, which are not available: what service discovery hands out about campaigns and update walls.
using System;
using System.Runtime.Serialization;

namespace Foundation.Common.Rpc.Promotions
{
    public enum PromotionConditionType
    {
        None,
        SubscriptionStatus
    }

    public enum PromotionConditionModifier
    {
        Is,
        IsNot
    }

    [DataContract]
    public sealed class PromotionCondition
    {
        [DataMember] public PromotionConditionType Type { get; set; }
        [DataMember] public PromotionConditionModifier Modifier { get; set; }
        [DataMember] public string Value { get; set; }
    }

    /// <summary>What a button of a promotion does ("purchase", "open-url", "refresh-campaign", "interval-screen").</summary>
    [DataContract]
    public sealed class PromotionAction
    {
        [DataMember] public string Type { get; set; }
        [DataMember] public Uri BrowseToUrl { get; set; }
        [DataMember] public string NavigationTarget { get; set; }
        [DataMember] public int PurchaseProductBatchId { get; set; }
        [DataMember] public string PurchaseProductSku { get; set; }
        [DataMember] public string UcrAction { get; set; }
    }

    /// <summary>A campaign: shown full screen or as a banner between its dates.</summary>
    [DataContract]
    public sealed class Promotion
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public int Priority { get; set; }
        [DataMember] public string TemplateId { get; set; }
        [DataMember] public long EffectiveUnixDate { get; set; }
        [DataMember] public long ExpirationUnixDate { get; set; }
        [DataMember] public long[] TriggerUnixDates { get; set; } = Array.Empty<long>();
        [DataMember] public long RecurrentDelay { get; set; }
        [DataMember] public PromotionCondition Condition { get; set; }
        [DataMember] public PromotionContent Content { get; set; }
    }

    /// <summary>What a full-screen promotion shows; the screen only hands it on to its view.</summary>
    [DataContract]
    public sealed class PromotionContent
    {
    }

    /// <summary>
    /// A promotion to show now, with the trigger date that asked for it, if any (no screen here
    /// listens, so neither is kept).
    /// </summary>
    public sealed class PromotionRequestedEventArgs : EventArgs
    {
        public PromotionRequestedEventArgs(Promotion promotion, long? triggerUnixDate)
        {
        }
    }
}

namespace Foundation.Common.Rpc.Update
{
    using System.Collections.Generic;
    using Foundation.Common.Rpc.Promotions;

    [DataContract]
    public sealed class UpdateWallContent
    {
        [DataMember] public string Title { get; set; }
        [DataMember] public string Subtitle { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Footer { get; set; }
        [DataMember] public byte[] Image { get; set; }
        [DataMember] public IEnumerable<PromotionAction> Actions { get; set; } = Array.Empty<PromotionAction>();
    }

    /// <summary>Asks the user to update; a blocker one stops the VPN until then.</summary>
    [DataContract]
    public sealed class UpdateWall
    {
        [DataMember] public bool IsBlocker { get; set; }
        [DataMember] public UpdateWallContent Content { get; set; } = new UpdateWallContent();
    }
}

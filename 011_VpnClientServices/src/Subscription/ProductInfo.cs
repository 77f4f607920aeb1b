/*
 * Holds a display-ready snapshot of one subscription product. It is either built empty or copied
 * field by field from an RPC Product. ToString wraps the output of PrintMembers in braces, so each
 * property is written as "Name = value" in declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Foundation.Annotations;
using Foundation.Common.Extensions;
using Foundation.Common.Rpc.Subscription;

namespace Vpn.Client.Services.Subscription
{
    public sealed record ProductInfo
    {
        /// <summary>
        /// Empty product: strings are empty rather than null and LinkToWeb is a blank Uri, so every
        /// reference property can be read without a null check. The numeric and boolean members
        /// keep their defaults of 0 and false.
        /// </summary>
        public ProductInfo()
        {
            Id = string.Empty;
            PricePerMonth = string.Empty;
            PriceTotal = string.Empty;
            SavePercent = string.Empty;
            LinkToWeb = UriExtensions.BlankUri;
        }

        public ProductInfo([NotNull] Product product)
        {
            // The argument is checked before any member of product is read.
            Check.NotNull(product);

            Id = product.Id;
            BatchId = product.BatchId;
            IsOptionTrial = product.IsOptinTrial;
            DurationMonths = product.Duration.Months;
            // When OptinTrialDuration is null the day count falls back to 0 instead of staying
            // unset.
            OptionTrialDurationDays = product.OptinTrialDuration?.DurationInDays ?? 0;
            PricePerMonth = product.Price.PerMonth;
            PriceTotal = product.Price.Total;
            SavePercent = product.SavePercent;
            LinkToWeb = product.LinkToWeb;
        }

        public string Id { get; init; }
        public int BatchId { get; init; }
        public int DurationMonths { get; init; }
        public string PriceTotal { get; init; }
        public string PricePerMonth { get; init; }
        public bool IsOptionTrial { get; init; }
        public int OptionTrialDurationDays { get; init; }
        public string SavePercent { get; init; }
        public Uri LinkToWeb { get; init; }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append("ProductInfo { ");
            // PrintMembers always returns true, so the space before the closing brace is always
            // written, giving text such as "ProductInfo { Id = x, BatchId = 3, ... }".
            if (PrintMembers(result))
            {
                result.Append(' ');
            }

            result.Append('}');
            return result.ToString();
        }

        private bool PrintMembers(StringBuilder result)
        {
            // Throws InsufficientExecutionStackException rather than overflowing the stack when
            // printing is entered too deeply.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            result.Append(nameof(Id));
            result.Append(" = ");
            result.Append(Id);

            result.Append(", ");
            result.Append(nameof(BatchId));
            result.Append(" = ");
            result.Append(BatchId.ToString());

            result.Append(", ");
            result.Append(nameof(DurationMonths));
            result.Append(" = ");
            result.Append(DurationMonths.ToString());

            result.Append(", ");
            result.Append(nameof(PriceTotal));
            result.Append(" = ");
            result.Append(PriceTotal);

            result.Append(", ");
            result.Append(nameof(PricePerMonth));
            result.Append(" = ");
            result.Append(PricePerMonth);

            result.Append(", ");
            result.Append(nameof(IsOptionTrial));
            result.Append(" = ");
            result.Append(IsOptionTrial.ToString());

            result.Append(", ");
            result.Append(nameof(OptionTrialDurationDays));
            result.Append(" = ");
            result.Append(OptionTrialDurationDays.ToString());

            result.Append(", ");
            result.Append(nameof(SavePercent));
            result.Append(" = ");
            result.Append(SavePercent);

            result.Append(", ");
            result.Append(nameof(LinkToWeb));
            result.Append(" = ");
            // The Uri goes through the object overload of Append, so its ToString text is written.
            result.Append(LinkToWeb);

            return true;
        }
    }
}

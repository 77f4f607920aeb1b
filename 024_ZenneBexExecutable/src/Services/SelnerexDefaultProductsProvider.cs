/*
 * Supplies a fixed list of three subscription products through IDefaultProductsProvider. The list
 * is built once in the constructor and returned unchanged by every read of DefaultProducts. Prices
 * and savings are held as preformatted display strings rather than numbers.
 */
using System.Collections.Generic;
using Vpn.Client.Services.Subscription;

namespace ZenneBex.Executable.Services
{
    /// <summary>
    /// Selnerex-branded default product providers.
    /// </summary>
    internal class SelnerexDefaultProductsProvider : IDefaultProductsProvider
    {
        /// <summary>
        /// Assigned only in the constructor, so every caller receives the same array instance,
        /// exposed through the read-only collection interface.
        /// </summary>
        private readonly IReadOnlyCollection<ProductInfo> DefaultProducts_value;

        public IReadOnlyCollection<ProductInfo> DefaultProducts => DefaultProducts_value;

        public SelnerexDefaultProductsProvider()
        {
            // Entries are ordered by plan length: 1, 6 and 12 months. PriceTotal is stored next to
            // PricePerMonth rather than computed from it. For the semiannual plan the two agree: 6
            // × $4.44 = $26.64.
            DefaultProducts_value = new ProductInfo[]
            {
                // Monthly Plan - "ultramonthly" product
                new ProductInfo
                {
                    Id = "ultramonthly",
                    BatchId = -1,
                    DurationMonths = 1,
                    PricePerMonth = "$8.89",
                    PriceTotal = "$8.89",
                    IsOptionTrial = false,
                    SavePercent = string.Empty
                },
                // Semiannual Plan - "ultrasemiannual" product
                new ProductInfo
                {
                    Id = "ultrasemiannual",
                    BatchId = -2,
                    DurationMonths = 6,
                    PricePerMonth = "$4.44",
                    PriceTotal = "$26.64",
                    IsOptionTrial = false,
                    SavePercent = "50%"
                },
                // Annual Plan - "ultraannual" product
                new ProductInfo
                {
                    Id = "ultraannual",
                    BatchId = -3,
                    DurationMonths = 12,
                    PricePerMonth = "$2.50",
                    PriceTotal = "$29.99",
                    IsOptionTrial = false,
                    SavePercent = "72%"
                }
            };
        }
    }
}

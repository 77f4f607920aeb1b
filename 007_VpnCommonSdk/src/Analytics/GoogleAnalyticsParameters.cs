/*
 * Supplies the Google Analytics tracking id and client identification. The constructor settles the
 * tracking id, building a persisted client id provider from the data container and the device
 * hash, then wrapping it in an identification. Failures while creating the id are logged and
 * replaced by fallbacks rather than thrown.
 */
using Foundation.Analytics.GA.Parameters;
using Foundation.Analytics.Identification;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Debugging;
using Foundation.Common.Extensions;
using Foundation.Common.Security;
using Foundation.Sdk;
using NLog;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Vpn.Common.Sdk;

namespace Vpn.Common.Sdk.Analytics
{
    internal sealed class GoogleAnalyticsParameters : BaseGoogleAnalyticsParameters
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private static readonly QuirkContainer ApkQuirks = Quirks.Instance["apk-quirks"];

        private readonly string _trackingId;
        private readonly IAnalyticsIdentification _analyticsIdentification;

        public GoogleAnalyticsParameters([NotNull] IDataContainer dataContainer,
                                         [NotNull] IProductInstance productInstance,
                                         [NotNull] IAnalyticsIdentificationFactory analyticsIdentificationFactory,
                                         [NotNull] IAnalyticsInfo analyticsInfo)
        {
            Check.NotNull(dataContainer, nameof(dataContainer));
            Check.NotNull(productInstance, nameof(productInstance));
            Check.NotNull(analyticsIdentificationFactory, nameof(analyticsIdentificationFactory));
            Check.NotNull(analyticsInfo, nameof(analyticsInfo));

            // A non-null "tracking-id" quirk takes precedence, and only when it is null does the
            // id come from the analytics info.
            _trackingId = ApkQuirks.Get<string>("tracking-id").Value ?? analyticsInfo.TrackingId;

            var clientIdProvider = CreateClientIdProvider(dataContainer, productInstance.DeviceHash);
            _analyticsIdentification = analyticsIdentificationFactory.Client(clientIdProvider);
        }

        /// <summary>
        /// Returns a persisted secure value holding the client id, seeding it from the device hash
        /// the first time it is read as empty.
        /// </summary>
        private static IValueProvider<Guid> CreateClientIdProvider([NotNull] IDataContainer container, [NotNull] IValueProvider<string> hashProvider)
        {
            try
            {
                var valuable = container.CreateSecureValuable(Keys.ClientId, Guid.Empty);

                // Guid.Empty marks a value that was never stored, so the id is computed once and
                // then reused from storage on later runs.
                if (valuable.Value == Guid.Empty)
                {
                    valuable.Value = ComputeGuidFromString();
                }

                return valuable;
            }
            catch (Exception exception)
            {
                Logger.Error(exception,
                    CultureInfo.InvariantCulture,
                    LogMessages.AnalyticsOperationError,
                    nameof(CreateClientIdProvider));
            }

            // Reached only when creating or seeding the secure value throws; the fixed Guid.Empty
            // provider is not persisted.
            return ValueProvider.Create(Guid.Empty);

            Guid ComputeGuidFromString()
            {
                try
                {
                    // MD5 produces exactly 16 bytes, which is the length the Guid byte-array
                    // constructor requires, so equal device hashes always map to the same client
                    // id.
                    return new Guid(HashAlgorithmExtensions.ComputeHash<MD5Cng>(Encoding.UTF8.GetBytes(hashProvider.Value)));
                }
                catch (Exception exception)
                {
                    Logger.Error(exception,
                        CultureInfo.InvariantCulture,
                        LogMessages.AnalyticsOperationError,
                        nameof(ComputeGuidFromString));
                }

                // When hashing fails, the machine guid is used as the client id instead.
                return MachineGuid.Value;
            }
        }

        public override string TrackingId => _trackingId;

        public override IAnalyticsIdentification Identification => _analyticsIdentification;
    }
}

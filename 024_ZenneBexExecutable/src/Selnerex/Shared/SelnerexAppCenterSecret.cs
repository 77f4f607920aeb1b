/*
 * Supplies the App Center application secret as a Guid, built once in the constructor and returned
 * unchanged by the property on every read.
 */
using System;

using Foundation.AppCenter;

namespace Selnerex.Shared
{
    internal class SelnerexAppCenterSecret : IAppCenterSecret
    {
        private readonly Guid       iks_;

        public Guid AppSecret {
            get {
                return iks_;
            }
        }

        public SelnerexAppCenterSecret()
        {
            // The Guid is assembled from its int, two short and eight byte components rather than
            // parsed from a string.
            iks_   = new Guid(0x00000000,
                              0x0000,
                              0x0000,
                              0x00,
                              0x00,
                              0x00,
                              0x00,
                              0x00,
                              0x00,
                              0x00,
                              0x00);
        }
    }
}

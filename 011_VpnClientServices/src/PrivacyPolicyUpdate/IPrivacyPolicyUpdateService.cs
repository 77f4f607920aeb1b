/*
 * Puts a settable active flag for the privacy-policy screen next to a plain change event, a call
 * that marks the popup as shown, and a synchronous query that returns PrivacyPolicyUpdateInfo.
 */
using System;
using Foundation.Common;

namespace Vpn.Client.Services.PrivacyPolicyUpdate
{
    public interface IPrivacyPolicyUpdateService
    {
        event EventHandler PrivacyPolicyScreenStateChanged;

        bool IsPrivacyPolicyScreenActive { get; set; }

        void SetPrivacyPolicyPopupShown();

        PrivacyPolicyUpdateInfo QueryPrivacyPolicyUpdateInfo();
    }
}

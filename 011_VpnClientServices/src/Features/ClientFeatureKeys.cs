/*
 * Declares two feature keys, each converted from its own field name, so each key's text equals
 * that field's name.
 */
using Foundation.Sdk.Features;

namespace Vpn.Client.Services.Features; 

public static class ClientFeatureKeys {
    
    public static readonly FeatureKey UnifiedAuthenticationInClientProcess = (FeatureKey)nameof(UnifiedAuthenticationInClientProcess);
    public static readonly FeatureKey UnifiedAuthenticationInServiceProcess = (FeatureKey)nameof(UnifiedAuthenticationInServiceProcess);
}

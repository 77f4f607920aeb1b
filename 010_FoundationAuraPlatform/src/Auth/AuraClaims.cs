namespace Foundation.AuraPlatform.Auth;

/// <summary>
/// Names of the JWT claims that the Aura auth API puts into its tokens.
/// </summary>
public static class AuraJwtRegisteredClaimNames {
	public const string Aud = "aud";

	public const string Scopes = "scopes";
}

/// <summary>
/// Value types of the claims, as the JWT reader reports them.
/// </summary>
public static class AuraClaimValueTypes {
	public const string Json = "JSON";
}

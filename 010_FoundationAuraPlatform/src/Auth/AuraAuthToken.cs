using Foundation.Annotations;
using Foundation.Auth;

namespace Foundation.AuraPlatform.Auth;

/// <summary>
/// A token of the Aura auth API: the encoded JWT as the API hands it out.
/// </summary>
public sealed class AuraAuthToken : IAuthToken {
	public AuraAuthToken(string value) {
		Value = Check.NotNull(value, nameof(value));
	}

	public string Value { get; }

	public override string ToString() => Value;
}

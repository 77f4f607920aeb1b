using System.Runtime.Serialization;

namespace Foundation.AuraPlatform.Auth.Dto;

/// <summary>
/// The provider-specific part of a begin sign-in request.
/// </summary>
[DataContract]
internal sealed record BeginSignInRequestPayload;

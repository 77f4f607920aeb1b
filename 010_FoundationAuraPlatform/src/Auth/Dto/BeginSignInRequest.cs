/*
 * Sign-in request body, serialized with the JSON member names auth_provider and payload.
 */
using System.Runtime.Serialization;

namespace Foundation.AuraPlatform.Auth.Dto;

[DataContract]
internal sealed record BeginSignInRequest([property: DataMember(Name = "auth_provider")] string AuthProvider, [property: DataMember(Name = "payload")] BeginSignInRequestPayload Payload);

/*
 * Identifies a caller by a string Id, and identities can be compared for equality.
 */
using System;

namespace Foundation.Rpc.Server
{
	public interface ICallerIdentity : IEquatable<ICallerIdentity>
	{
		string Id { get; }
	}
}

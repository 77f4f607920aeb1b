/*
 * Wraps a WCF service security context as a caller identity keyed by the Windows user's SID
 * string, with an admin flag from the built-in Administrators role. CallerIdentityRoleService
 * answers admin queries only for identities of this type and throws NotSupportedException for any
 * other.
 */
using Foundation.Annotations;
using System;
using System.Security.Principal;

namespace Foundation.Rpc.Server.Internal {
    internal sealed class CallerIdentity : ICallerIdentity, IEquatable<ICallerIdentity> {
        private readonly System.ServiceModel.ServiceSecurityContext securityContext;
        private string id;
        private bool? isAdmin;

        public CallerIdentity(System.ServiceModel.ServiceSecurityContext securityContext) {
            Check.NotNull(securityContext, nameof(securityContext));
            this.securityContext = securityContext;
        }

        /// <summary>
        /// Read from the security context on first access and cached in id; a context without a
        /// user SID gives an empty Id.
        /// </summary>
        public string Id => this.id ??= this.securityContext.WindowsIdentity.User?.Value ?? string.Empty;

        /// <summary>
        /// The role check runs once, on first access, and its result is kept in isAdmin.
        /// </summary>
        public bool IsAdmin => (bool)(this.isAdmin ??= new WindowsPrincipal(this.securityContext.WindowsIdentity).IsInRole(WindowsBuiltInRole.Administrator));

        public override int GetHashCode() {
            return this.Id.GetHashCode();
        }

        public override bool Equals(object obj) {
            return obj is ICallerIdentity other && this.Equals(other);
        }

        public bool Equals(ICallerIdentity other) {
            // Comparison is ordinal and ignores case, so any ICallerIdentity implementation with
            // the same Id counts as equal.
            return other != null && string.Equals(this.Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal sealed class CallerIdentityRoleService : ICallerIdentityRoleService {
        public bool IsAdmin(ICallerIdentity identity) {
            Check.NotNull(identity, nameof(identity));
            if (identity is CallerIdentity ci) {
                return ci.IsAdmin;
            }

            throw new NotSupportedException($"Unsupported type '{identity.GetType()}'");
        }
    }
}

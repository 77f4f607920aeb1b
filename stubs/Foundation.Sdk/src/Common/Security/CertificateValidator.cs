// Stands in for the certificate validation helpers of Foundation.Common.Security in the maker's
// SDK, which are not available.
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Foundation.Common.Security
{
    public static class CertificateValidator
    {
        /// <summary>
        /// The default check for the channels of the owner type: a certificate passes when the
        /// system finds no error in it or its chain.
        /// </summary>
        public static Func<X509Certificate, X509Chain, SslPolicyErrors, bool> CreateDefaultPredicate(Type owner)
        {
            return (certificate, chain, errors) => errors == SslPolicyErrors.None;
        }
    }
}

using System;
using System.Net.Http;

namespace Foundation.AuraPlatform {
    /// <summary>
    /// Interface to create HTTP message handlers for a specific type.
    /// </summary>
    public interface IHttpMessageHandlerFactory {
        /// <summary>Create an HTTP message handler for a specific type.</summary>
        HttpMessageHandler Create( Type owner );
    }
}

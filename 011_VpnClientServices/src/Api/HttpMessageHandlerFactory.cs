/*
 * Returns a new WebRequestHandler on every Create call; the owner type passed in is ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using Foundation.AuraPlatform;
using Foundation.AuraPlatform.Auth;

namespace Vpn.Client.Services.Api
{
    public sealed class HttpMessageHandlerFactory : IHttpMessageHandlerFactory
    {
        public HttpMessageHandler Create(Type owner)
        {
            return new System.Net.Http.WebRequestHandler();
        }
    }
}

// Stands in for the HTTP channel of Foundation.Common.Web in the maker's SDK (a client bound to one
// base address that can be moved to another), which is not available.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Foundation.Common.Web
{
    public sealed class ChannelParameters
    {
        public Func<X509Certificate, X509Chain, SslPolicyErrors, bool> CertificateValidator { get; set; }

        public TimeSpan MaxConnectionLease { get; set; } = TimeSpan.FromSeconds(60);

        public long MaxPayloadSize { get; set; } = long.MaxValue;

        public TimeSpan MaxIdleTime { get; set; } = TimeSpan.FromSeconds(100);
    }

    public interface IHttpChannelMessageHandlerFactory
    {
        HttpMessageHandler Create(ChannelParameters parameters);
    }

    public sealed class HttpChannelMessageHandlerFactory : IHttpChannelMessageHandlerFactory
    {
        public HttpMessageHandler Create(ChannelParameters parameters)
        {
            var handler = new HttpClientHandler();
            var validator = parameters?.CertificateValidator;
            if (validator != null)
            {
                handler.ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => validator(certificate, chain, errors);
            }

            return handler;
        }
    }

    public interface IHttpChannelFactory
    {
        HttpChannel Create(Uri baseAddress, ChannelParameters parameters);
    }

    public sealed class HttpChannelFactory : IHttpChannelFactory
    {
        private readonly IHttpChannelMessageHandlerFactory _handlerFactory;

        public HttpChannelFactory(IHttpChannelMessageHandlerFactory handlerFactory)
        {
            _handlerFactory = Check.NotNull(handlerFactory, nameof(handlerFactory));
        }

        public HttpChannel Create(Uri baseAddress, ChannelParameters parameters)
        {
            return new HttpChannel(baseAddress, parameters, _handlerFactory.Create(parameters));
        }
    }

    /// <summary>
    /// Posts payloads to its current base address. A payload over the size limit is refused; a
    /// transport failure throws HttpRequestException.
    /// </summary>
    public sealed class HttpChannel : IDisposable
    {
        private readonly HttpClient _client;
        private readonly ChannelParameters _parameters;
        private Uri _baseAddress;

        public HttpChannel(Uri baseAddress, ChannelParameters parameters, HttpMessageHandler handler)
        {
            _parameters = Check.NotNull(parameters, nameof(parameters));
            _client = new HttpClient(Check.NotNull(handler, nameof(handler)));
            UpdateBaseAddress(baseAddress);
        }

        public Uri BaseAddress => Volatile.Read(ref _baseAddress);

        public void UpdateBaseAddress(Uri baseAddress)
        {
            Check.NotNull(baseAddress, nameof(baseAddress));
            var servicePoint = ServicePointManager.FindServicePoint(baseAddress);
            servicePoint.ConnectionLeaseTimeout = (int)_parameters.MaxConnectionLease.TotalMilliseconds;
            servicePoint.MaxIdleTime = (int)_parameters.MaxIdleTime.TotalMilliseconds;
            Volatile.Write(ref _baseAddress, baseAddress);
        }

        public async Task<HttpResponseMessage> PostAsync(byte[] payload, string mediaType, Action<HttpRequestMessage> prepare, CancellationToken cancellationToken)
        {
            Check.NotNull(payload, nameof(payload));
            if (payload.LongLength > _parameters.MaxPayloadSize)
            {
                throw new ArgumentException("The payload is larger than the channel takes.", nameof(payload));
            }

            using var request = new HttpRequestMessage(HttpMethod.Post, BaseAddress)
            {
                Content = new ByteArrayContent(payload)
            };
            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mediaType);
            prepare?.Invoke(request);
            return await _client.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}

/*
 * Base64-encodes a fixed id:secret string once, in the constructor, and returns that same encoded
 * value as an already-completed task on every ApiKey read.
 */
using Foundation.AuraPlatform.Auth;
using System;
using System.Text;
using System.Threading.Tasks;
namespace Vpn.Client.Services.Api
{
    public class AuthApiKeyProvider : IAuthApiKeyProvider
    {
        
        private readonly string _token;

        public AuthApiKeyProvider()
        {
            const string key = "YOUR_CLIENT_ID:YOUR_CLIENT_SECRET";
            var bytes = Encoding.UTF8.GetBytes(key);
            _token = Convert.ToBase64String(bytes);
        }
        
        public Task<string> ApiKey =>Task.FromResult(_token);
    }
}

/*
 * Runs a browser-based Google sign-in with PKCE and hands the resulting ID token to the backend.
 * The constructor subscribes to configuration discovery, and HandleConfigurationChanged keeps the
 * latest config that has a client ID. HandleGoogleSignIn builds a verifier, challenge and state,
 * and listens once on a loopback port. It opens the browser, checks the redirect, then calls
 * ExchangeCodeForTokens. That method posts the code to the token endpoint, submits the returned ID
 * token through ApiClient and refreshes subscription info on success. Dispose ends the discovery
 * subscription.
 */
#define BaseClient
#define BaseMobile
#define BaseiOS
#define BaseMobileIncludingHybrid
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using NLog;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.NetworkInformation;

using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Common.Rpc.Subscription;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.GoogleSignIn;
using Foundation.Annotations;
using Foundation.Backend;

using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.GoogleSignIn;

public class GoogleSignInService
	: IGoogleSignInService,
	  IDisposable
{
	private static readonly ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

	/// <summary>
	/// Holds the discovery subscription so Dispose can end it.
	/// </summary>
	private readonly DisposableBag m_privateDisposableBag = new DisposableBag();

	public IApiClient ApiClient { get; private set; }
	public ISubscriptionService SubscriptionService { get; private set; }
	/// <summary>
	/// Starts as an empty config, so the first sign-in waits for discovery until a client ID
	/// arrives.
	/// </summary>
	private GoogleSignInConfig m_configData = new GoogleSignInConfig();
	public IServiceConfigurationDiscoverer<GoogleSignInConfig> ServiceDiscoverer { get; }

	public GoogleSignInService(
			IApiClient apiClient,
			ISubscriptionService subscriptionService,
			IServiceConfigurationDiscoverer<GoogleSignInConfig> serviceDiscoverer)
	{
		ApiClient = apiClient
			.NotNull(nameof(apiClient));
		SubscriptionService = subscriptionService
			.NotNull(nameof(subscriptionService));
		ServiceDiscoverer = serviceDiscoverer
			.NotNull(nameof(serviceDiscoverer));

		// Updates can arrive at any time, so m_configData may be replaced while a sign-in is
		// running.
		m_privateDisposableBag.Add(
			ServiceDiscoverer
				.GetObservable()
				.Subscribe(HandleConfigurationChanged));
	}

	/// <summary>
	/// Returns false when no client ID is available, the redirect fails validation or the state
	/// differs. Otherwise it returns the token exchange result.
	/// </summary>
	public async Task<bool> HandleGoogleSignIn()
	{
		if (string.IsNullOrEmpty(m_configData.ClientId))
		{
			// If doesn't exist on load, wait for discovery to trigger handler
			var configData = await ServiceDiscoverer
				.GetObservable()
				.GetNextAsync()
				.ConfigureAwait(false);
			m_configData = configData;
		}

		// A second check is needed because the awaited discovery value may also lack a client ID.
		if (string.IsNullOrEmpty(m_configData.ClientId))
		{
			_logger.Info("Error: Failed to retrieve Google Client ID from discovery.");
			return false;
		}

		string redirectURI;
		string code_verifier;
		string code_challenge;
			{
				// The verifier stays local and is sent only in the token exchange, while its
				// SHA-256 hash goes to the browser as the S256 code challenge.
				code_verifier = GoogleSignInServiceHelper.RandomDataBase64url(32);
				var state = GoogleSignInServiceHelper.RandomDataBase64url(32);
				var code_challenge_bytes = GoogleSignInServiceHelper.Sha256(code_verifier);
				code_challenge = GoogleSignInServiceHelper.Base64urlencodeNoPadding(code_challenge_bytes);

				// The address is loopback on a port picked by the helper. The trailing slash is
				// required for an HttpListener prefix.
				redirectURI = string.Format(CultureInfo.InvariantCulture, "{0}:{1}/", "http://127.0.0.1", GoogleSignInServiceHelper.GetRandomUnusedPort());
				_logger.Info("The redirect URI is " + redirectURI);

				HttpListener httpListener = new HttpListener();
				try
				{
					httpListener.Prefixes.Add(redirectURI);
					_logger.Info("Listening..");
					httpListener.Start();

				// The listener is started first, so the redirect that follows browser sign-in
				// finds it waiting.
				Process.Start(string.Format(CultureInfo.InvariantCulture, "{0}?response_type=code&client_id={1}&redirect_uri={2}&scope={3}&code_challenge={4}&code_challenge_method=S256",
					"https://accounts.google.com/o/oauth2/v2/auth",
					Uri.EscapeDataString(redirectURI),
					GoogleSignInServiceHelper.GetDecodedString(m_configData.ClientId),
					state,
					code_challenge,
					"openid%20profile%20https://www.googleapis.com/auth/userinfo.email"));

					// Waits for the first request to the prefix, taken to be the authorization
					// redirect.
					HttpListenerContext context = await httpListener.GetContextAsync();
					HttpListenerResponse response = context.Response;
					// The browser gets a short page that redirects after 10 seconds, since the app
					// receives the code here rather than through the page.
					string responseString = string.Format(CultureInfo.InvariantCulture, "<html><head><meta http-equiv=\'refresh\' content=\'10;url=https://google.com\'></head><body>Please return to the app.</body></html>");
					byte[] buffer = Encoding.UTF8.GetBytes(responseString);
					response.ContentLength64 = buffer.Length;
					System.IO.Stream output = response.OutputStream;
					await output.WriteAsync(buffer, 0, buffer.Length);
					output.Close();
					// Stopping here means only this one request is served. The context stays
					// readable for the checks below.
					httpListener.Stop();

				if(GoogleSignInServiceHelper.ValidateContext(context, LogInfo) == false)
				{
					return false;
				}
				string code = context.Request.QueryString.Get("code");
				string incoming_state = context.Request.QueryString.Get("state");

					// A state other than the one generated for this attempt ends sign-in without
					// exchanging the code.
					if (incoming_state != state)
					{
						_logger.Info(string.Format(CultureInfo.InvariantCulture, "Received request with invalid state ({0})", incoming_state));
						return false;
					}
					_logger.Info("Authorization code received.");

					return await ExchangeCodeForTokens(code, code_verifier, redirectURI);
				}
				finally
				{
					((IDisposable)httpListener).Dispose();
				}
			}
	}

	/// <summary>
	/// Null configs and configs without a client ID are ignored, so a good client ID is never
	/// overwritten by an empty one.
	/// </summary>
	private void HandleConfigurationChanged(GoogleSignInConfig config)
	{
		if (config != null && !string.IsNullOrEmpty(config.ClientId))
		{
			m_configData = config;
		}
	}

	private async Task<bool> ExchangeCodeForTokens(string code, string code_verifier, string redirectURI)
	{
		{
			{
			_logger.Info("Exchanging code for tokens...");

			//redeem the authorization code for the app for an ID token and OAuth 2.0 access token and an optional refresh token; 

			// builds the  request
			var googleURL = new Uri("https://www.googleapis.com/oauth2/v4/token");
				// Builds the form body with the same redirect URI as the authorization step, the
				// PKCE verifier and the decoded client credentials.
				string tokenRequestURI = string.Format(CultureInfo.InvariantCulture, "code={0}&redirect_uri={1}&client_id={2}&code_verifier={3}&client_secret={4}&scope=&grant_type=authorization_code",
					code,
					Uri.EscapeDataString(redirectURI),
					GoogleSignInServiceHelper.GetDecodedString(m_configData.ClientId),
					code_verifier,
					GoogleSignInServiceHelper.GetDecodedString(m_configData.ClientSecret));

			// sends the request
			HttpWebRequest tokenRequest = (HttpWebRequest)WebRequest.Create(googleURL);
			tokenRequest.Method = "POST";
			tokenRequest.ContentType = "application/x-www-form-urlencoded";
			tokenRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;";
			// The body is encoded once, so ContentLength matches the exact byte count written.
			byte[] _byteVersion = Encoding.ASCII.GetBytes(tokenRequestURI);
			tokenRequest.ContentLength = _byteVersion.Length;
			System.IO.Stream stream = tokenRequest.GetRequestStream();
			await stream.WriteAsync(_byteVersion, 0, _byteVersion.Length);
			stream.Close();
			{
				try {
					// gets the response
					WebResponse response = await tokenRequest.GetResponseAsync();
					using StreamReader reader = new StreamReader(response.GetResponseStream());
					// reads response body
					string responseText = await reader.ReadToEndAsync();
					_logger.Info("Token response received.");
                    
					var token_endpoint_decoded_JSON = responseText;
					// An empty or whitespace response counts as failure before any JSON parsing.
					if (token_endpoint_decoded_JSON == null || string.IsNullOrWhiteSpace(token_endpoint_decoded_JSON)) return false;
					var token_endpoint_décodedValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(token_endpoint_decoded_JSON);
					if (token_endpoint_décodedValues == null) return false;
					// The dictionary indexer throws if the key is absent, and that exception is
					// not a WebException, so it reaches the caller.
					string ID_token = token_endpoint_décodedValues[Constants.IdTokenKey];

					// Subscription info is refreshed only after the backend accepts the ID token.
					GoogleSigninStatus status = await ApiClient.SubmitGoogleSigninRequest(new GoogleSigninInfo { IdToken = ID_token });
					if (status.Success)
					{
						await SubscriptionService.UpdateSubscriptionInfo();
					}

					return status.Success;
				}
				catch (WebException ex)
				{
					// ProtocolError means the server answered with an error status. Its status
					// code and body are logged, and the method returns false.
					if (ex.Status == WebExceptionStatus.ProtocolError)
					{
						if (ex.Response is HttpWebResponse returnedResponse)
						{
							_logger.Info("Error: " + returnedResponse.StatusCode.ToString());
							// reads response body
							using StreamReader reader = new StreamReader(returnedResponse.GetResponseStream());
							string responseText = await reader.ReadToEndAsync();
							_logger.Info(responseText);
							return false;
						}
					}
				}
			}
			return true;
		}
	}
	}

	/// <summary>
	/// Static, so it can be passed as the logging callback to ValidateContext.
	/// </summary>
	public static void LogInfo(string info)
	{
		_logger.Info(info);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only the managed subscription bag is released. There is no finalizer work, so disposing
	/// false does nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			m_privateDisposableBag.Dispose();
		}
	}
}

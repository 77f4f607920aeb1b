/*
 * Opens a URL passed as a Uri rather than as a raw string.
 */
using System;

namespace Vpn.Client.Services.Browser
{
    public interface IBrowserService
    {
        void OpenUrl(Uri url);
    }
}

/*
 * Opens a link by passing its string form to Process.Start, after rejecting a null URI.
 */
using System;
using System.Diagnostics;
using Foundation.Annotations;
using Foundation.Sdk.Presentation.Markdown;

namespace Vpn.Client.Interface.Services
{
    public sealed class HyperlinkHandler : IHyperlinkHandler
    {
        public void Handle(Uri uri)
        {
            Check.NotNull(uri, nameof(uri));
            Process.Start(uri.ToString());
        }
    }
}

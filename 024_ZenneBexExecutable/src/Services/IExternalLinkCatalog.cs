/*
 * Declares read-only Uri properties for a set of external links. Implementations decide each
 * value, and callers can only read them.
 */
using System;

namespace ZenneBex.Executable.Services
{
	internal interface IExternalLinkCatalog
	{
		Uri ManageAccountUri { get; }

		Uri TermsOfServiceUri { get; }

		Uri RenewAnnualUri { get; }

		Uri RenewMonthlyUri { get; }

		Uri ForgotPasswordUri { get; }

		Uri CreateAccountUri { get; }

		Uri ContactSupportUri { get; }

		Uri FaqUri { get; }

		Uri PrivacyPolicyUri { get; }
	}
}

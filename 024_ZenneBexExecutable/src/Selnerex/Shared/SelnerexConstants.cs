/*
 * Holds one shared string constant, GprTopic.
 */
namespace Selnerex.Shared
{
	internal static class SelnerexConstants
	{
		public const string GprTopic = "symeto_events";
	}
}

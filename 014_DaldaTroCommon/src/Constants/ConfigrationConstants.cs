/*
 * Holds one configuration key, whose value starts lowercase, unlike its constant name.
 */
namespace DaldaTro.Common.Constants
{
    public class ConfigrationConstants
    {
        public const string MaxLimitForQuarantineData = "maxLimitForQuarantineData";
    }
}

/*
 * One unsigned Internet value, laid out with C#'s default sequential struct layout.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces


    #endregion Namespaces

    public struct LiveUpdate_Option
    {
        public uint Internet;
    }
}

/*
 * Icon kinds with explicit values 0–5; the default value, 0, is Information.
 */
namespace DaldaTro.Diagnostics.Models.Common
{
    public enum NotificationIcon
    {
        Information = 0,
        Error = 1,
        Warning = 2,
        Exclaimation = 3,
        Question = 4,
        Success = 5

    }
}

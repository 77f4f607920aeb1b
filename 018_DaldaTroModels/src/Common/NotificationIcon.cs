/*
 * Icon kinds numbered 0 (Information) to 5 (Success), in declared order.
 */
namespace DaldaTro.Models.Common
{
   public enum NotificationIcon
    {
        Information = 0,
        Error, 
        Warning,
        Exclaimation, 
        Question,
        Success
    }
}

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Message box content; InitializeData sets its title and message.
    /// </summary>
    public interface IMessageboxViewModel
    {
        void InitializeData(string msgtitle, string msg);
    }
}

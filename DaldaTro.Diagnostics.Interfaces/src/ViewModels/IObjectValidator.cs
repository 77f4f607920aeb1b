using System.Collections.Generic;
using System.ComponentModel;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Errors of a view model of type T, raised through INotifyDataErrorInfo.
    /// </summary>
    public interface IObjectValidator<in T> : INotifyDataErrorInfo
    {
        IList<string> GetAllErrors();
    }
}

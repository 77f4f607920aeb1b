/*
 * Adds object validation on top of INotifyDataErrorInfo, and the in modifier lets a validator for
 * a base type serve derived types.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DaldaTro.Interfaces.ViewModels
{
    public interface IObjectValidator<in T> : INotifyDataErrorInfo
    {
        /// <summary>
        /// The property name defaults to null, and errors come back as a string-to-string
        /// dictionary.
        /// </summary>
        IDictionary<string, string> ValidateObject(T instance, string propertyName = null);

        IList<string> GetAllErrors();
    }
}

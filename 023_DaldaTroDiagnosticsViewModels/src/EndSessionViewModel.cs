/*
 * Defines an empty class that has only a parameterless constructor and no other members.
 */
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class EndSessionViewModel
    {
        public EndSessionViewModel()
        {
        }

       
    }
}

/*
 * An action header with an error message plus close and apply commands.
 */
using System.Windows.Input;

namespace ObroMex.Core.Interfaces
{
    public interface IHandleActionHeader
    {
        string ErrorMessage { get; set; }

        ICommand CloseCommand { get; }

        ICommand ApplyCommand { get; }
    }
}

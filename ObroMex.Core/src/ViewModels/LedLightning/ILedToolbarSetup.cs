/*
 * Toolbar contract for LED screens: a title, left and right icon paths, and save and back
 * commands.
 */
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.LedLightning
{
    public interface ILedToolbarSetup
    {
        string LedTitle { get; set; }
        ICommand SaveCommand { get; }
        ICommand GoBackCommand { get; }
        string LeftIconPath { get; set; }
        string RightIconPath { get; set; }
    }
}
